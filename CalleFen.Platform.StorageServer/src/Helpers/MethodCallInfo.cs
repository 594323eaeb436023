/*
 * Holds a method name, an object name and an ordered list of parameters, each created with its
 * index, built from a MethodCall object or from XML deserialized into one. Values can be read all
 * at once, in order, or one at a time by name. A name lookup that finds nothing throws
 * InternalFailure.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Schema;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.StorageServer.Helpers
{
	/// <summary>
	/// Describes called extension method name with parameters
	/// </summary>
	internal sealed class MethodCallInfo
	{
		private string m_methodName;
		private string m_objectName;
		private List<MethodParameterInfo> m_parameters;

		public MethodCallInfo(string xmlData)
			: this(XmlHelper<MethodCall>.Deserialize(xmlData))
		{
		}

		public MethodCallInfo(MethodCall methodCall)
		{
			m_methodName = methodCall.MethodName;
			m_objectName = methodCall.ObjectName;
			m_parameters = new List<MethodParameterInfo>();
			if (methodCall.Parameter != null)
			{
				for (int i = 0; i < methodCall.Parameter.Length; i++)
				{
					MethodParameterInfo param = new MethodParameterInfo(methodCall.Parameter[i], i);
					m_parameters.Add(param);
				}
			}
		}

		public string MethodName
		{
			get { return m_methodName; }
		}

		public string ObjectName
		{
			get { return m_objectName; }
		}

		public ReadOnlyCollection<MethodParameterInfo> Parameters
		{
			get { return m_parameters.AsReadOnly(); }
		}

		public object[] GetParameterValues()
		{
			object[] parmValue = new object[m_parameters.Count];
			for (int i = 0; i < m_parameters.Count; i++)
			{
				parmValue[i] = m_parameters[i].Value;
			}
			return parmValue;
		}

		public object GetParameter(string name)
		{
			MethodParameterInfo param = null;
			for (int i = 0; i < m_parameters.Count; i++)
			{
				// Case-insensitive comparison; the first parameter with a matching name wins.
				if (String.Compare(m_parameters[i].Name, name, true) == 0)
				{
					param = m_parameters[i];
					break;
				}
			}

			if (param == null)
				throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidExtensionMethodParameter, name);

			return param.Value;
		}

		public Guid GetGuidParameter(string name)
		{
			object value = GetParameter(name);
			// A null value becomes Guid.Empty; a non-null value that is not a Guid throws
			// InvalidCastException.
			return value == null ? Guid.Empty : (Guid) value;
		}

		public bool GetBoolParameter(string name)
		{
			object value = GetParameter(name);
			// A null value reads as false.
			return value != null && (bool) value;
		}

		public string GetStringParameter(string name)
		{
			return (string) GetParameter(name);
		}
	}
}
