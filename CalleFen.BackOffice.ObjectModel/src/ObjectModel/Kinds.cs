using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Содержит определение стандартных видов и их расширений.
	/// </summary>
	public class Kinds : BaseDictionaryCard
	{
		/// <summary>
		/// Определяет свойство CardTypes.
		/// </summary>
		public static readonly ObjectProperty CardTypesProperty =
			ObjectProperty.Register(
				"CardTypes", typeof(ObjectCollection<KindsCardType>), typeof(Kinds));

		/// <summary>
		/// Определяет свойство Extensions.
		/// </summary>
		public static readonly ObjectProperty ExtensionsProperty =
			ObjectProperty.Register(
				"Extensions", typeof(ObjectCollection<KindsCardExtension>), typeof(Kinds));

		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
		internal Kinds()
		{
		}

		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
		/// <param name="data">Данные для инциализации.</param>
		internal Kinds(ObjectInitializationData data)
			: base(data)
		{
		}

		/// <summary>
		/// Возвращает коллекцию стандартных видов документов.
		/// </summary>
		public ObjectCollection<KindsCardType> CardTypes
		{
			get { return (ObjectCollection<KindsCardType>)GetValue(CardTypesProperty); }
		}

		/// <summary>
		/// Возвращает коллекцию расширений стандартных видов документов.
		/// </summary>
		public ObjectCollection<KindsCardExtension> Extensions
		{
			get { return (ObjectCollection<KindsCardExtension>)GetValue(ExtensionsProperty); }
		}
	}
}
