using System;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	#region Entities

	/// <summary>
	/// Сущность "Пользовательские параметры".
	/// </summary>
	public class RoleModelCustomParameter : ObjectBase, ICloneable
	{
		#region Fields

		/// <summary>
		/// Type selects which of the other fields applies: Script for the script kind, AssemblyName
		/// and ClassName for the other kind, as the property comments state.
		/// </summary>
		static RoleModelCustomParameter()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(RoleModelCustomParameter));
			TypeProperty = ObjectProperty.Register("Type", typeof(RoleModelCustomParameterType), typeof(RoleModelCustomParameter));
			ScriptProperty = ObjectProperty.Register("Script", typeof(ScriptingScript), typeof(RoleModelCustomParameter));
			AssemblyNameProperty = ObjectProperty.Register("AssemblyName", typeof(string), typeof(RoleModelCustomParameter));
			ClassNameProperty = ObjectProperty.Register("ClassName", typeof(string), typeof(RoleModelCustomParameter));
		}
		
		/// <summary>
		/// Имя пользовательского параметра.
		/// </summary>
		public static ObjectProperty NameProperty;
		/// <summary>
		/// Тип пользовательского параметра.
		/// </summary>
		public static ObjectProperty TypeProperty;
		/// <summary>
		/// Код скриптлета для типа пользовательского параметра Скрипт.
		/// </summary>
		public static ObjectProperty ScriptProperty;
		/// <summary>
		/// Имя сборки для типа пользовательского параметра Другое.
		/// </summary>
		public static ObjectProperty AssemblyNameProperty;
		/// <summary>
		/// Имя класса для типа пользовательского параметра Другое.
		/// </summary>
		public static ObjectProperty ClassNameProperty;
		#endregion

		#region Constructors

		internal RoleModelCustomParameter()
		{
		}

		internal RoleModelCustomParameter(ObjectInitializationData data)
			: base(data)
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Имя пользовательского параметра.
		/// </summary>
		public string Name
		{
			get { return (string) this.GetValue(NameProperty); }
			set { this.SetValue(NameProperty, value); }
		}

		/// <summary>
		/// Тип пользовательского параметра.
		/// </summary>
		public RoleModelCustomParameterType Type
		{
			get { return (RoleModelCustomParameterType) this.GetValue(TypeProperty); }
			set { this.SetValue(TypeProperty, value); }
		}

		/// <summary>
		/// Код скриптлета для типа пользовательского параметра Скрипт.
		/// </summary>
		public ScriptingScript Script
		{
			get { return (ScriptingScript) this.GetValue(ScriptProperty); }
			set { this.SetValue(ScriptProperty, value); }
		}

		/// <summary>
		/// Имя сборки для типа пользовательского параметра Другое.
		/// </summary>
		public string AssemblyName
		{
			get { return (string) this.GetValue(AssemblyNameProperty); }
			set { this.SetValue(AssemblyNameProperty, value); }
		}

		/// <summary>
		/// Имя класса для типа пользовательского параметра Другое.
		/// </summary>
		public string ClassName
		{
			get { return (string) this.GetValue(ClassNameProperty); }
			set { this.SetValue(ClassNameProperty, value); }
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Клонирует сущность, с определением нового идентификатора автоматически.
		/// </summary>
		/// <returns>Клонированный объект.</returns>
		object ICloneable.Clone()
		{
			return this.Clone();
		}

		/// <summary>
		/// Клонирует сущность, с определением нового идентификатора автоматически.
		/// </summary>
		/// <returns>Клонированный объект.</returns>
		public RoleModelCustomParameter Clone()
		{
			// The copy starts from the parameterless constructor, and every field is copied except
			// Script, which is cloned deeply.
			RoleModelCustomParameter clone = new RoleModelCustomParameter();
			clone.Name = this.Name;
			clone.Type = this.Type;
			// A null Script stays unset on the clone instead of being copied as a shared
			// reference.
			if (this.Script != null)
			{
				clone.Script = this.Script.Clone();
			}
			clone.AssemblyName = this.AssemblyName;
			clone.ClassName = this.ClassName;

			return clone;
		}

		#endregion
	}
	#endregion
}
