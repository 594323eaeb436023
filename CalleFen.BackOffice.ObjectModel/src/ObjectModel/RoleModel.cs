using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{


	/// <summary>
	/// Карточка "Роль маршрута".
	/// </summary>
	public class RoleModel : BaseDictionaryCard
	{
		#region Fields

		/// <summary>
		/// Таблица "Набор типовых КУ для каждого вида карточки".
		/// </summary>
		public static ObjectProperty CardKindRoleSettingsProperty;
		/// <summary>
		/// Таблица "Пользовательские параметры".
		/// </summary>
		public static ObjectProperty CustomParametersProperty;
		/// <summary>
		/// Таблица "Пользовательские типовые КУ".
		/// </summary>
		public static ObjectProperty CustomOperationsProperty;

		#endregion

		#region Constructors

		/// <summary>
		/// Both constructors are internal, so outside this assembly route role cards come only
		/// through the object manager.
		/// </summary>
		internal RoleModel()
		{
		}

		internal RoleModel(ObjectInitializationData data)
			: base(data)
		{
		}

		/// <summary>
		/// All three tables are registered as ObjectCollection types, so the getters below cast
		/// straight to those collection types.
		/// </summary>
		static RoleModel()
		{
			CardKindRoleSettingsProperty =
				ObjectProperty.Register("CardKindRoleSettings", typeof(ObjectCollection<RoleModelCardKindRoleSetting>), typeof(RoleModel));
			CustomParametersProperty =
				ObjectProperty.Register("CustomParameters", typeof(ObjectCollection<RoleModelCustomParameter>), typeof(RoleModel));
			CustomOperationsProperty =
				ObjectProperty.Register("CustomOperations", typeof(ObjectCollection<RoleModelCustomOperation>), typeof(RoleModel));
		}
		#endregion

		#region Properties

		/// <summary>
		/// Таблица "Набор типовых КУ для каждого вида карточки".
		/// </summary>
		public ObjectCollection<RoleModelCardKindRoleSetting> CardKindRoleSettings
		{
			// The getter returns whatever the store holds; nothing here creates an empty
			// collection when none is stored.
			get { return (ObjectCollection<RoleModelCardKindRoleSetting>) this.GetValue(CardKindRoleSettingsProperty); }
			set { this.SetValue(CardKindRoleSettingsProperty, value); }
		}

		/// <summary>
		/// Таблица "Пользовательские параметры".
		/// </summary>
		public ObjectCollection<RoleModelCustomParameter> CustomParameters
		{
			get { return (ObjectCollection<RoleModelCustomParameter>) this.GetValue(CustomParametersProperty); }
			set { this.SetValue(CustomParametersProperty, value); }
		}
		
		/// <summary>
		/// Таблица "Пользовательские типовые КУ".
		/// </summary>
		public ObjectCollection<RoleModelCustomOperation> CustomOperations
		{
			get { return (ObjectCollection<RoleModelCustomOperation>) this.GetValue(CustomOperationsProperty); }
			set { this.SetValue(CustomOperationsProperty, value); }
		}
		#endregion
	}
}
