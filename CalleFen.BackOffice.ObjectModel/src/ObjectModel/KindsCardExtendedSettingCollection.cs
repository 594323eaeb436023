/*
 * Collects extension settings and offers a get-or-create lookup keyed by the extension's object
 * id.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using System.Linq;
    using System.ComponentModel;
    using CalleFen.Platform.ObjectModel;
    public class KindsCardExtendedSettingCollection : ObjectCollection<KindsCardExtendedSetting>
    {
        public KindsCardExtendedSettingCollection()
            : base()
        {
        }
        
        [Browsable(false)]
        public KindsCardExtendedSetting GetExtendedSetting(KindsCardExtension extension)
        {
            if (extension == null)
                throw new ArgumentNullException(nameof(extension));
            
            var extensionRowId = extension.GetObjectId();
            // Matches on object id rather than reference. A setting with no Extension gives a null
            // id and never matches, and when there are duplicates the first one wins.
            var setting = this.FirstOrDefault(s => s.Extension?.GetObjectId() == extensionRowId);
            if (setting == null)
            {
                // The new setting is added to this collection, so a repeated call with the same
                // extension returns the same row.
                setting = new KindsCardExtendedSetting { Extension = extension };
                Add(setting);
            }
            
            return setting;
        }
        public KindsCardExtendedSettingCollection(ObjectCollectionInitializationData initialData) : base(initialData)
        {
        }
    }
}
