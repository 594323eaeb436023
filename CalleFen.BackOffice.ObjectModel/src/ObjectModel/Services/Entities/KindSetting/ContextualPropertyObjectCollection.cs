/*
 * Builds settings items that need an ObjectContext, one per subgroup of a setting group
 * collection, and hands the same context to each item it creates. CreateInstance and AddNew both
 * build items by reflection through a constructor taking (KindsCardExtendedSettingGroup,
 * ObjectContext), so element types can keep that constructor internal, as the settings types in
 * this namespace do.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Коллекция объектов с контекстом.
	/// </summary>
	/// <typeparam name="T">Тип объекта.</typeparam>
	public class ContextualPropertyObjectCollection<T> : PropertyObjectCollection<T> where T : ContextualPropertyObject
	{
		/// <summary>
		/// Shared by every item this collection creates; set once in the constructor and not
		/// reassigned afterwards.
		/// </summary>
		private ObjectContext context;

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="ContextualPropertyObjectCollection{T}" /> с указанными параметрами.
		/// </summary>
		/// <param name="groups">Группы прикладных настроек.</param> 
		/// <param name="context">Контекст значений элементов коллекции.</param>
		public ContextualPropertyObjectCollection(KindsCardExtendedSettingGroupCollection groups, ObjectContext context)
			: base(groups)
		{
			// A null context is rejected here, before the base collection is used, since every
			// item built later receives this same reference.
			if (context == null)
				throw CalleFen.Platform.Error.ArgumentNull("context");
			this.context = context;
		}

		/// <summary>
		/// Контекст значений элементов коллекции.
		/// </summary>
		protected ObjectContext Context { get { return this.context; } }

		/// <summary>
		/// Overrides the base factory so the extra context argument reaches the item constructor; a
		/// null group throws ArgumentNullException before any reflection runs.
		/// </summary>
		protected override T CreateInstance(KindsCardExtendedSettingGroup group)
		{
			if (group == null)
				throw new ArgumentNullException("group");
			// NonPublic is in the flags because the element types declare their (group, context)
			// constructors internal; a type without such a constructor makes Activator throw at
			// run time.
			return (T)Activator.CreateInstance(typeof(T),
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.CreateInstance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public,
				null,
				new Object[] { group, this.context },
				System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Creates a new empty subgroup and a matching item, registers both, and returns the item.
		/// </summary>
		public override T AddNew()
		{
			// The group is named with a fresh Guid in braced B format, so its name does not clash
			// with existing subgroup names.
			var group = new KindsCardExtendedSettingGroup { Name = Guid.NewGuid().ToString("B") };
			this.EnsureInitialized();
			this.Groups.Add(group);
			var item = (T)Activator.CreateInstance(typeof(T),
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.CreateInstance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public,
				null,
				new Object[] { group, this.context }, 
				System.Globalization.CultureInfo.InvariantCulture);
			// The item joins this collection after its group has joined Groups, so both hold the
			// new entry when AddNew returns.
			this.Add(item);
			return item;
		}
	}
}
