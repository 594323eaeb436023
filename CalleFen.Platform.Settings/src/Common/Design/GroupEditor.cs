/*
 * Combo-box editor whose choices come from one fixed section of one fixed card type, both passed
 * to the ChooseComboEditor base.
 */
using System;

namespace CalleFen.Platform.Settings.Common.Design
{
    internal class GroupEditor : ChooseComboEditor
    {
        #region Fields.

        /// <summary>
        /// The same two ids appear in GroupTypeConverter, so the editor and that converter refer to
        /// the same rows.
        /// </summary>
        private static readonly Guid RefStaffSectionGroupsId = new Guid("5B607FFC-7EA2-47B1-90D4-BB72A0FE7280");
        private static readonly Guid RefStaffTypeId = new Guid("6710B92A-E148-4363-8A6F-1AA0EB18936C");

        #endregion

        #region Constructors.

        public GroupEditor() :
            base(RefStaffTypeId, RefStaffSectionGroupsId)
        {
        }

        #endregion
    }
}
