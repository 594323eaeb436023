using System;
using System.Linq;
using System.DirectoryServices;
using System.Collections.Generic;


namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
    public sealed class ADUnit : ADEntryBase
    {
        private readonly Lazy<IList<ADGroup>> _groups;
        private readonly Lazy<IList<ADUnit>> _units;
        private readonly Lazy<IList<ADUser>> _users;

        public ADUnit(string adPath)
            : this(() => new DirectoryEntry(GetPath(adPath)))
        {
            // The check runs after the chained constructor, but the factory only runs on first
            // use, so an empty path is still rejected before any bind.
            if (string.IsNullOrEmpty(adPath))
            {
                throw new ArgumentNullException("adPath");
            }
        }

        public ADUnit(DirectoryEntry directoryEntry)
            : this(() => directoryEntry)
        {
        }

        public ADUnit(Func<DirectoryEntry> entryFunc)
            : base(entryFunc)
        {
            _groups = new Lazy<IList<ADGroup>>(() => GetChildrens<ADGroup>(ADConstants.Group));
            _units = new Lazy<IList<ADUnit>>(() => GetChildrens<ADUnit>(ADConstants.OrganizationUnit));
            _users = new Lazy<IList<ADUser>>(() => GetChildrens<ADUser>(ADConstants.User));
        }

        public string UnitName
        {
            get
            {
                // The getter returns the 'name' attribute. The setter renames the RDN to
                // OU=<value>, with commas and other reserved characters escaped by EscapeRdnValue,
                // and ignores empty input.
                return base.Name;
            }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    this.DirectoryEntry.Rename("OU=" + StaffUnitADSaver.EscapeRdnValue(value));
                }
            }
        }

        public string Description
        {
            get
            {
                // Like the other getters here, returns null when the attribute is unset; the
                // setters skip null or empty values, so they never clear an attribute.
                return GetValue<string>(ADConstants.Description);
            }
            set
            {
                SetString(ADConstants.Description, value);
            }
        }

        public string EMail
        {
            get
            {
                return GetValue<string>(ADConstants.Mail);
            }
            set
            {
                SetString(ADConstants.Mail, value);
            }
        }

        public string Phone
        {
            get
            {
                return GetValue<string>(ADConstants.Phone);
            }
            set
            {
                SetString(ADConstants.Phone, value);
            }
        }

        public string Fax
        {
            get
            {
                return GetValue<string>(ADConstants.Fax);
            }
            set
            {
                SetString(ADConstants.Fax, value);
            }
        }

        public string PostalAddress
        {
            get
            {
                return GetValue<string>(ADConstants.PostalAddress);
            }
            set
            {
                SetString(ADConstants.PostalAddress, value);
            }
        }

        public IEnumerable<ADGroup> Groups
        {
            get
            {
                return _groups.Value;
            }
        }

        public IEnumerable<ADUnit> Units
        {
            get
            {
                return _units.Value;
            }
        }

        public IEnumerable<ADUser> Users
        {
            get
            {
                return _users.Value;
            }
        }

        private IList<T> GetChildrens<T>(string schemaClassName)
        {
            // Lists direct children only, and builds each T through its DirectoryEntry
            // constructor.
            return this.DirectoryEntry.Children.Cast<DirectoryEntry>()
                .Where(entry => entry.SchemaClassName == schemaClassName)
                .Select(entry => (T)Activator.CreateInstance(typeof(T), entry))
                .ToList();
        }

        private static string GetPath(string path)
        {
            if (path.StartsWith(LdapPrefix))
            {
                return path;
            }
            return LdapPrefix + path;
        }
    }
}
