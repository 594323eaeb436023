using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.ObjectModel.Mapping;

using CalleFen.Platform.Tracing;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;

using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	/// <summary>
	/// Проекция одной карточки (объекта) на описывающий объект (карточку).
	/// </summary>
	internal class BaseCardMapper : CalleFen.BackOffice.ObjectModel.Mapping.BaseCardMapper<CalleFen.BackOffice.ObjectModel.BaseCard>
	{
		/// <summary>
		/// Keeps one custom section list per card type, so card types with different sections do
		/// not share entries.
		/// </summary>
		private Dictionary<Guid, List<Guid>> customSections = new Dictionary<Guid, List<Guid>>();

		/// <summary>
		/// Создает экземпляр маппера.
		/// </summary>
		/// <param name="context">Контекст объектов, в котором работает маппер.</param>
		public BaseCardMapper(ObjectContext context) : base(context)
		{
		}

		/// <summary>
		/// Создает экземпляр объекта.
		/// </summary>
		/// <param name="data">См. <see cref="ObjectInitializationData"/>.</param>
		/// <returns>См. <see cref="CalleFen.BackOffice.ObjectModel.BaseCard"/>.</returns>
		protected override BaseCard CreateObject(ObjectInitializationData data)
		{
			return new BaseCard(data);
		}

		/// <summary>
		/// Возвращает описание отображения объекта.
		/// </summary>
		/// <returns>См. <see cref="ObjectMap"/>.</returns>
		protected override CalleFen.Platform.ObjectModel.Mapping.ObjectMap GetObjectMap()
		{
			// A new empty map each time; all content comes from the base CreateMapping and the
			// custom sections.
			return new ObjectMap();
		}

		/// <summary>
		/// Возвращает расширенный набор секций для определенного типа объекта.
		/// </summary>
		/// <param name="objectTypeId">Идентификатор типа объекта.</param>
		/// <returns>Набор секций.</returns>
		protected override List<Guid> CustomSections(Guid objectTypeId)
		{
			List<Guid> sections = null;
			// Creates and stores the list on first request, so callers can add to the returned
			// list and the additions persist. The dictionary is not locked here.
			if (!customSections.TryGetValue(objectTypeId, out sections))
			{
				sections = new List<Guid>();
				customSections.Add(objectTypeId, sections);
			}
			return sections;
		}

		/// <summary>
		/// Удаляет из схемы отображения данные секций.
		/// </summary>
		/// <param name="mapping">См. <see cref="ObjectMap"/>.</param>
		protected override void ResetMapping(ObjectMap mapping)
		{
			lock (mapping)
			{
				// Drops every collection, including System, Numbers and Processes, not only the
				// custom ones.
				mapping.Collections.Clear();
			}
		}
	}
}
