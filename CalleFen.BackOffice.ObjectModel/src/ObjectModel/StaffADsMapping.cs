/*
 * StaffADsMapping pairs a FieldName string with an ADsName string, one pair per entry in
 * Staff.ADsMapping. Both values are stored through properties registered in its static
 * constructor.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class StaffADsMapping : ObjectBase
	{
		public static ObjectProperty FieldNameProperty;
		public static ObjectProperty ADsNameProperty;
		
		/// <summary>
		/// Both keys are registered with the string type against this class, matching the casts in
		/// the accessors.
		/// </summary>
		static StaffADsMapping()
		{
			FieldNameProperty = ObjectProperty.Register("FieldName", typeof(string), typeof(StaffADsMapping));
			ADsNameProperty = ObjectProperty.Register("ADsName", typeof(string), typeof(StaffADsMapping));
		}

		internal StaffADsMapping()
		{
		}
		
		internal StaffADsMapping(ObjectInitializationData data)
			:base(data)
		{
		}

		public string FieldName
		{
			get { return (string)GetValue(FieldNameProperty); }
			set { SetValue(FieldNameProperty, value); }
		}

		public string ADsName
		{
			get { return (string)GetValue(ADsNameProperty); }
			set { SetValue(ADsNameProperty, value); }
		}
	}
}
