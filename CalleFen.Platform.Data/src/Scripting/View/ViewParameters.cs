using System.Collections.Generic;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.ViewModel;

namespace CalleFen.Platform.Data.Scripting.View
{
	/// <summary>
	/// Collection of view parameters.
	/// </summary>
	internal sealed class ViewParameters
	{
		private List<ViewParameterBase> parameters;
		private Dictionary<string, ViewParameterBase> dict;

		/// <summary>
		/// Create new instance of <see cref="ViewParameters"/> class.
		/// </summary>
		public ViewParameters()
		{
			parameters = new List<ViewParameterBase>();
			dict = new Dictionary<string, ViewParameterBase>();
		}

		/// <summary>
		/// Get parameteres list.
		/// </summary>
		public List<ViewParameterBase> Parameters
		{
			get { return parameters; }
		}

		/// <summary>
		/// Add parameter.
		/// </summary>
		public void Add(ViewParameter parameter)
		{
			// The list keeps insertion order for output while the dictionary gives lookup by name;
			// both must change together.
			ViewParameterBase newParam = ViewParameterBase.CreateParameter(parameter);
			parameters.Add(newParam);
			// A duplicate name throws here, but only after the list has already taken the new
			// parameter.
			dict.Add(parameter.Name, newParam);
		}

		/// <summary>
		/// Get parameter by name.
		/// </summary>
		public ViewParameterBase GetParamByName(string name)
		{
			// An unknown name throws KeyNotFoundException rather than returning null.
			return dict[name];
		}

		/// <summary>
		/// Clear parameters collection.
		/// </summary>
		public void Clear()
		{
			parameters.Clear();
			dict.Clear();
		}
	}
}
