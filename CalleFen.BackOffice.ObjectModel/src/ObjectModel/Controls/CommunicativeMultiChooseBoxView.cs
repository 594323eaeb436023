/*
 * Multi-select over employee rows: each bare Guid becomes an item in the staff card's Employees
 * section. A row's own DisplayString field is shown when the section defines that field and its
 * value is not empty; otherwise the base class display text is used.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using System;
using System.Linq;
using System.Text;
using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    public class CommunicativeMultiChooseBoxView : RowMultiChooseBoxView
    {
        protected override MultiChooseBoxItemData ConvertIdToMultiChooseBoxItemData(Guid id)
        {
            return new MultiChooseBoxItemData
            {
                InstanceId = RefStaff.ID,
                SectionTypeId = RefStaff.Employees.ID,
                ObjectId = id
            };
        }

        public override string GetDisplayString(RowData rowData)
        {
            if (rowData != null && rowData.Section != null && rowData.Section.Type != null && rowData.Section.Type.Fields.Contains("DisplayString"))
            {
                var displayString = rowData.GetString("DisplayString");
                if (!String.IsNullOrEmpty(displayString))
                    return displayString;
            }

            return base.GetDisplayString(rowData);
        }
    }
}
