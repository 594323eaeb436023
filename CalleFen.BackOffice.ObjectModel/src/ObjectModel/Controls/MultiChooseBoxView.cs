using System;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    /// <summary>
    /// Базовый класс для представлений элемента множественный выбор.
    /// </summary>
    public abstract partial class MultiChooseBoxView : BaseControlView
    {
        public abstract void ComputeDisplayValues(MultiChooseBoxItemDataCollection selectedItems);

        /// <summary>
        /// Uses the object info service when there is a context; an InvalidOperationException from
        /// it falls back to the row's own display string or its id.
        /// </summary>
        public virtual string GetDisplayString(RowData rowData)
        {
            try
            {
                if (this.ObjectContext != null)
                {
                    var helper = ObjectContext.GetService<IObjectInfoHelperService>();
                    if (helper != null)
                    {
                        return helper.GetDisplayString(new object[] { rowData });
                    }
                }
            }
            catch (InvalidOperationException)
            {
            }

            return GetRowDisplayStringPrivate(rowData);
        }

        private string GetRowDisplayStringPrivate(RowData rowData)
        {
            if (!string.IsNullOrEmpty(rowData.DisplayString))
            {
                return rowData.DisplayString;
            }
            return GuidToString(rowData.Id);
        }

        /// <summary>
        /// Example: a Guid is written as "{1A2B...}" — braces and upper case.
        /// </summary>
        protected static string GuidToString(Guid value)
        {
            // Именно в таком формате строка представляющая Guid хранится в базе данных.
            return value.ToString("B").ToUpperInvariant();
        }

        #region Реализация интерфейса IControlView

        /// <summary>
        /// Empty data yields an empty collection, not null, so GetViewData always has a collection
        /// to fill.
        /// </summary>
        public override object DeserializeData(string data)
        {
            if (String.IsNullOrEmpty(data))
            {
                return new MultiChooseBoxItemDataCollection();
            }
            return MultiChooseBoxItemDataCollection.Deserialize(data);
        }

        /// <summary>
        /// Round trip: parse, compute display values in place, serialize back.
        /// </summary>
        public override string GetViewData(string controlValue)
        {
            var selectedItems = (MultiChooseBoxItemDataCollection)this.DeserializeData(controlValue);
            this.ComputeDisplayValues(selectedItems);
            return this.SerializeData(selectedItems);
        }

        /// <summary>
        /// Приводит данные, переданные подсистемой представлений, к строковому виду.
        /// </summary>
        /// <remarks>
        /// Можно сохранять одиночные Guid (и в таком же формате получать их назад в DeserializeData).
        /// Но если нужно сохранить информацию об экземплярах карточек из которых выбраны элементы, то удобнее сериализовать коллекцию MultiChooseBoxItemDataCollection.
        /// </remarks>
        /// <exception cref="System.InvalidCastException">Значение параметра <paramref name="data" /> не содержит MultiChooseBoxItemDataCollection или Guid[] или нулевую ссылку.</exception>
        public override string SerializeData(object data)
        {
            if (data == null)
            {
                return null;
            }

            var items = data as MultiChooseBoxItemDataCollection;

            // A Guid array is converted through ConvertIdToMultiChooseBoxItemData, so the derived
            // view decides which card and section each id belongs to.
            if (items == null)
            {
                var ids = data as System.Guid[];
                if (ids != null)
                {
                    items = new MultiChooseBoxItemDataCollection();
                    foreach (var id in ids)
                    {
                        items.Add(this.ConvertIdToMultiChooseBoxItemData(id));
                    }
                }
            }

            if (items == null)
                throw new InvalidCastException("data is not MultiChooseBoxItemDataCollection");

            return MultiChooseBoxItemDataCollection.Serialize(items);
        }

        #endregion
    }
}
