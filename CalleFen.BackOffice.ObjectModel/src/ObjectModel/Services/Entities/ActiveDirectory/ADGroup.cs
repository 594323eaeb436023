/*
 * Wraps a directory group and exposes its name, type, account names and description, plus its
 * members split by object class. Members are resolved on the first read of Users, Groups or Units.
 * Each DN in the group's member attribute is bound, and only the entries of the matching schema
 * class are kept. Each list is then cached for the life of the object.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.DirectoryServices;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
	public sealed class ADGroup : ADEntryBase
	{
		private readonly Lazy<IList<ADUser>> _users;
		private readonly Lazy<IList<ADGroup>> _groups;
		private readonly Lazy<IList<ADUnit>> _units;

		public ADGroup(Func<DirectoryEntry> entryFunc)
			: base(entryFunc)
		{
			_users = new Lazy<IList<ADUser>>(() => GetMembers<ADUser>(ADConstants.User));
			_groups = new Lazy<IList<ADGroup>>(() => GetMembers<ADGroup>(ADConstants.Group));
			_units = new Lazy<IList<ADUnit>>(() => GetMembers<ADUnit>(ADConstants.OrganizationUnit));
		}

		public ADGroup(DirectoryEntry directoryEntry)
			: this(() => directoryEntry)
		{
		}

		public string GroupName
		{
			get
			{
				// The setter renames the RDN to CN=<value> without escaping, so the value must
				// already be a valid RDN value; empty input is ignored.
				return GetString("CN");
			}
			set
			{
                if (!String.IsNullOrEmpty(value))
                {
                    DirectoryEntry.Rename("CN=" + value);
                }
			}
		}

		public int GroupType
		{
			get
			{
				// Unboxes directly, so the attribute must come back as a boxed int.
				return GetValue<int>("groupType");
			}
			set
			{
				SetValue("groupType", value);
			}
		}

		public string SAMAccountName
		{
			get
			{
				return GetString("sAMAccountName"); 
			}
			set
			{
				SetValue("sAMAccountName", value);
			}
		}

        public string AccountName
        {
            get
            {
                return ADHelper.GetADGroupNT4AccountName(this);
            }
        }

		public string Description
		{
			get
			{
				return GetValue<string>(ADConstants.Description);
			}
			set
			{
				SetString(ADConstants.Description, value);
			}
		}

		public IEnumerable<ADUser> Users
		{
			get
			{
				return _users.Value;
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

		private IList<T> GetMembers<T>(string schemaClassName)
		{
			return DirectoryEntry.Properties[ADConstants.Member]
				.Cast<object>()
				.Select(member => new DirectoryEntry(LdapPrefix + member))
				.Where(entry => entry.SchemaClassName == schemaClassName)
				.Select(entry => (T) Activator.CreateInstance(typeof (T), entry))
				.ToList();
		}
	}
}
