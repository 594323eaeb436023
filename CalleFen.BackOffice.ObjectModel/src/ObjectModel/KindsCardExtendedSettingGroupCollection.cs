/*
 * Holds sibling setting groups and finds them by name, either creating a missing one or not.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System.Linq;
    using System.ComponentModel;
    using CalleFen.Platform.ObjectModel;

    public class KindsCardExtendedSettingGroupCollection : ObjectCollection<KindsCardExtendedSettingGroup>
    {
        public KindsCardExtendedSettingGroupCollection()
            : base()
        {
        }
        [Browsable(false)]
        public KindsCardExtendedSettingGroup GetGroup(string name)
        {
            // String == compares ordinally, so names that differ in case are different groups; a
            // null name matches a group whose Name is null.
            var group = this.FirstOrDefault(g => g.Name == name);
            if (group == null)
            {
                group = new KindsCardExtendedSettingGroup { Name = name };
                this.Add(group);
            }
            return group;
        }
        [Browsable(false)]
        public KindsCardExtendedSettingGroup FindGroup(string name)
        {
            // Same match as GetGroup, but returns null when the group is absent and never adds
            // one.
            return this.FirstOrDefault(g => g.Name == name);
        }
        public KindsCardExtendedSettingGroupCollection(ObjectCollectionInitializationData initialData) : base(initialData)
        {
        }
    }
}
