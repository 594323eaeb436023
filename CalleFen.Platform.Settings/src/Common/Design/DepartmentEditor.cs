/*
 * Fixes ChooseComboEditor to one dictionary type id and one section id, so Select picks a row from
 * that section and stores its Guid.
 */
using System;

namespace CalleFen.Platform.Settings.Common.Design
{
    internal sealed class DepartmentEditor : ChooseComboEditor
    {
        private static readonly Guid RefStaffTypeId = new Guid("6710B92A-E148-4363-8A6F-1AA0EB18936C");
        private static readonly Guid RefStaffSectionDepartmentsId = new Guid("7473F07F-11ED-4762-9F1E-7FF10808DDD1");

        public DepartmentEditor() : base(RefStaffTypeId, RefStaffSectionDepartmentsId) { }
    }
}
