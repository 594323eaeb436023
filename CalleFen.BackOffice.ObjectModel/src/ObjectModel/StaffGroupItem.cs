/*
 * Records one employee's membership in a group: a reference to the group, a reference to the
 * employee, the employee's identifier, a sync tag and an optional role. Values sit in ObjectBase
 * property slots. Role is the only accessor that converts: it stores the enum as an int and maps a
 * null slot back to a null role.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
    /// Участник группы
	/// </summary>
	public class StaffGroupItem : ObjectBase
	{
		#region Регистрация свойств
		/// <summary>
    /// Ссылка на сотрудника
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty EmployeeProperty = ObjectProperty.Register ("Employee", typeof (StaffEmployee), typeof (StaffGroupItem));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
		/// Идентификатор сотрудника
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty EmployeeIdProperty = ObjectProperty.Register ("EmployeeId", typeof (Guid), typeof (StaffGroupItem));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Тег синхронизации с внешним источником
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty SyncTagProperty = ObjectProperty.Register ("SyncTag", typeof (string), typeof (StaffGroupItem));
		#pragma warning restore CS0618 // Тип или член устарел
		/// <summary>
    /// Ссылка на группу сотрудников
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty GroupProperty = ObjectProperty.Register ("Group", typeof (StaffGroup), typeof (StaffGroupItem));
		#pragma warning restore CS0618 // Тип или член устарел
		
		/// <summary>
    /// Роль пользователя
		/// </summary>
		#pragma warning disable CS0618 // Тип или член устарел
		public static ObjectProperty RoleProperty = ObjectProperty.Register ("Role", typeof (StaffGroupRole?), typeof (StaffGroupItem));
		#pragma warning restore CS0618 // Тип или член устарел
		#endregion
		
		#region Конструкторы
		internal StaffGroupItem()
		{
		}
        
		internal StaffGroupItem(ObjectInitializationData data) : base(data)
		{
		}
		#endregion

		#region Свойства
		/// <summary>
    /// Ссылка на группу сотрудников
		/// </summary>
		public StaffGroup Group
		{
			get { return (StaffGroup) GetValue (GroupProperty); }
			set { SetValue (GroupProperty, value); }
		}
		/// <summary>
    /// Ссылка на сотрудника
		/// </summary>
		public StaffEmployee Employee
		{
			// Employee and EmployeeId are separate slots, and no code in this class keeps them in
			// step; setting one leaves the other as it was.
			get { return (StaffEmployee) GetValue (EmployeeProperty); }
			set { SetValue (EmployeeProperty, value); }
		}
		/// <summary>
		/// Идентификатор сотрудника
		/// </summary>
		public Guid EmployeeId
    {
        // Unboxing to Guid needs a boxed Guid in the slot; a null there throws.
        get { return (Guid) GetValue (EmployeeIdProperty); }
        set { SetValue (EmployeeIdProperty, value); }
    }
		/// <summary>
    /// Тег синхронизации с внешним источником
		/// </summary>
		public string SyncTag
		{
			get { return (string) GetValue (SyncTagProperty); }
			set { SetValue (SyncTagProperty, value); }
		}
		
		/// <summary>
    /// Роль сотрудника
		/// </summary>
		public StaffGroupRole? Role
		{
			get
			{
				// The value is read as object first so that a null slot can be checked before any
				// unboxing.
				object value = GetValue(RoleProperty);
				// A boxed int unboxes straight to StaffGroupRole when the enum's underlying type
				// is int; for example, a stored 2 comes back as (StaffGroupRole)2.
				return value == null ? (StaffGroupRole?)null : (StaffGroupRole)value;
			}
			set
			{
				// The enum is stored as a plain int, not as the StaffGroupRole? type given at
				// registration. A null role is stored as null, so the getter returns null again.
				if (value.HasValue)
					SetValue(RoleProperty, (int)value.Value);
				else
					SetValue(RoleProperty, null);
			}
		}
		#endregion
	}
}
