/*
 * Describes a deputy entry: the deputy StaffEmployee, an order, a sync tag, a set of boolean
 * permission flags and a signature comment. Most values go through the ObjectBase keys registered
 * below. Two members work differently: Assistant is a plain auto-property, and ParentEmployee is
 * looked up from the object's parent.
 */
namespace CalleFen.BackOffice.ObjectModel
{
	using CalleFen.Platform;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.StorageServer;


	public class StaffDeputy : ObjectBase
	{
		public static readonly ObjectProperty OrderProperty = ObjectProperty.Register("Order", typeof(int), typeof(StaffDeputy));
		/// <summary>
		/// Unlike the Guid links in StaffChProperty, this key holds a StaffEmployee object, so
		/// Employee returns the object itself.
		/// </summary>
		public static readonly ObjectProperty EmployeeProperty = ObjectProperty.Register("Employee", typeof(StaffEmployee), typeof(StaffDeputy));
		public static readonly ObjectProperty SyncTagProperty = ObjectProperty.Register("SyncTag", typeof(string), typeof(StaffDeputy));
		public static readonly ObjectProperty PerformingProperty = ObjectProperty.Register("Performing", typeof(bool), typeof(StaffDeputy));
		public static readonly ObjectProperty ControlProperty = ObjectProperty.Register("Control", typeof(bool), typeof(StaffDeputy));
		public static readonly ObjectProperty SignatureProperty = ObjectProperty.Register("Signature", typeof(bool), typeof(StaffDeputy));
		public static readonly ObjectProperty SignatureCommentProperty = ObjectProperty.Register("SignatureComment", typeof(string), typeof(StaffDeputy));
		public static readonly ObjectProperty PermanentProperty = ObjectProperty.Register("Permanent", typeof(bool), typeof(StaffDeputy));
		public static readonly ObjectProperty DeputyAccessProperty = ObjectProperty.Register("DeputyAccess", typeof(bool), typeof(StaffDeputy));
		public static readonly ObjectProperty IsNotifiedProperty = ObjectProperty.Register("IsNotified", typeof(bool), typeof(StaffDeputy));

		internal StaffDeputy() {}
		internal StaffDeputy(ObjectInitializationData data) : base(data) {}

		public int Order { get { return (int) GetValue(OrderProperty); } set { SetValue(OrderProperty, value); } }
		public StaffEmployee Employee
		{
			get { return (StaffEmployee)GetValue(EmployeeProperty); }
			set { SetValue(EmployeeProperty, value); }
		}
		public string SyncTag { get { return (string) GetValue(SyncTagProperty); } set { SetValue(SyncTagProperty, value); } }
		public bool Performing { get { return (bool) GetValue(PerformingProperty); } set { SetValue(PerformingProperty, value); } }
		public bool Control { get { return (bool) GetValue(ControlProperty); } set { SetValue(ControlProperty, value); } }
		public bool Signature { get { return (bool) GetValue(SignatureProperty); } set { SetValue(SignatureProperty, value); } }
		public string SignatureComment { get { return (string) GetValue(SignatureCommentProperty); } set { SetValue(SignatureCommentProperty, value); } }
		public bool Permanent { get { return (bool) GetValue(PermanentProperty); } set { SetValue(PermanentProperty, value); } }
		public bool DeputyAccess { get { return (bool) GetValue(DeputyAccessProperty); } set { SetValue(DeputyAccessProperty, value); } }
		public bool IsNotified { get { return (bool) GetValue(IsNotifiedProperty); } set { SetValue(IsNotifiedProperty, value); } }
		/// <summary>
		/// Has no registered key, so its value is kept in an ordinary backing field of this
		/// instance and does not go through GetValue or SetValue.
		/// </summary>
		public bool Assistant { get; set; }
		/// <summary>
		/// Looked up on each read through ObjectHelper.GetParent, so it has no setter. It is
		/// separate from Employee, which holds the deputy.
		/// </summary>
		public StaffEmployee ParentEmployee { get { return ObjectHelper.GetParent<StaffEmployee>(this); } }
	}
}
