namespace CalleFen.BackOffice.ObjectModel
{
	using System;
	using CalleFen.Platform;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.StorageServer;


	/// <summary>
	/// A reference to an employee, department, group or role, stored as a type tag and an id.
	/// </summary>
	public class StaffContain : ObjectBase
	{
		public static readonly ObjectProperty RefIDProperty = ObjectProperty.Register("RefID", typeof(Guid), typeof(StaffContain));
		public static readonly ObjectProperty RefTypeProperty = ObjectProperty.Register("RefType", typeof(StaffContainRefType), typeof(StaffContain));

		internal StaffContain() {}
		internal StaffContain(ObjectInitializationData data) : base(data) {}

		public Guid RefID { get { return (Guid) GetValue(RefIDProperty); } set { SetValue(RefIDProperty, value); } }
		public StaffContainRefType RefType { get { return (StaffContainRefType) GetValue(RefTypeProperty); } set { SetValue(RefTypeProperty, value); } }

		/// <summary>
		/// Возвращает логическое значение, является ли объект внутри объекта <see cref="StaffContain"/>
		/// доступным/доступно ли содержимое этого объекта.
		/// </summary>
		/// <param name="context">Контекст объекта.</param>
		/// <param name="isSelection">Значение <see langword="true"/>, если выборка из компонента, иначе <see langword="false"/> (выборка для администрирования).</param>
		/// <param name="useNotAvailable">Значение <see langword="true"/>, если необходимо различать доступные и недоступные сотрудники; иначе <see langword="false"/>.</param>
		/// <param name="useNotSearchable">Значение <see langword="true"/>, если необходимо различать сотрудники, которые доступны для поиска; иначе <see langword="false"/>.</param>
		/// <returns>Значение <see langword="true"/>, если объект доступен, иначе <see langword="false"/>.</returns>
		public bool IsAvailable(ObjectContext context, bool isSelection, bool useNotAvailable, bool useNotSearchable)
		{
			// RefType values not handled below count as available.
			var available = true;
			switch (RefType)
			{
				case StaffContainRefType.Employee:
					var employee = context.GetObject<StaffEmployee>(RefID);
					// Outside selection mode only the existence of the employee matters, and the
					// two flags are ignored.
					if (employee == null || (isSelection && !employee.IsAvailable(useNotAvailable, useNotSearchable)))
						available = false;
					break;
				case StaffContainRefType.Department:
					var department = context.GetObject<StaffUnit>(RefID);
					// Departments marked NotAvailable are hidden only in selection mode.
					if (department == null || (isSelection && department.NotAvailable))
						available = false;
					break;
				// Groups and roles are checked only for existence, whatever isSelection is.
				case StaffContainRefType.Group:
					var group = context.GetObject<StaffGroup>(RefID);
					if (group == null)
						available = false;
					break;
				case StaffContainRefType.Role:
					var role = context.GetObject<StaffRole>(RefID);
					if (role == null)
						available = false;
					break;
			}
			return available;
		}
	}
}
