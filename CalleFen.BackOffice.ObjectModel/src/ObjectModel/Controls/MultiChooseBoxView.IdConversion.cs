using System;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    public abstract partial class MultiChooseBoxView
    {
        /// <summary>
        /// Turns a bare id handed to SerializeData into an item. The base view knows neither the
        /// card nor the section of the id, so it keeps the id alone; a view that knows them
        /// (CommunicativeMultiChooseBoxView) overrides this.
        /// </summary>
        protected virtual MultiChooseBoxItemData ConvertIdToMultiChooseBoxItemData(Guid id)
        {
            return new MultiChooseBoxItemData { ObjectId = id };
        }
    }
}
