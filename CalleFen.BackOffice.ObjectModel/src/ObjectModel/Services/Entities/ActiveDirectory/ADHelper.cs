/*
 * Builds DOMAIN\account style names for users and groups. One way uses the first DC component of
 * the distinguished name plus sAMAccountName; the other translates the user's objectSid through
 * the Windows security API.
 */
using System;
using System.Security.Principal;
using System.Text.RegularExpressions;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
    internal static class ADHelper
    {
        /// <summary>
        /// Lazily matches the text after the first 'DC=' up to the next comma. For
        /// 'CN=A,OU=B,DC=corp,DC=local' it yields 'corp', which becomes 'CORP\' plus the account
        /// name. A DN with a single DC component and no trailing comma does not match, and the
        /// methods throw.
        /// </summary>
        private static readonly Regex DistinguishedNameRegEx = new Regex("(?<=DC=).+?(?=,)");
        private const string SID_NAME = "objectsid";

        public static string GetADUserNT4AccountName(ADUser user)
        {
            Match match = DistinguishedNameRegEx.Match(user.DistinguishedName);
            if (!match.Success)
            {
                throw new InvalidOperationException("Active Directory user distinguished name doesn't correspond to the expected");
            }

            return String.Format("{0}\\{1}", match.Value.ToUpper(), user.SAMAccountName);
        }

        public static string GetADGroupNT4AccountName(ADGroup group)
        {
            Match match = DistinguishedNameRegEx.Match(group.DistinguishedName);
            if (!match.Success)
            {
                throw new InvalidOperationException("Active Directory group distinguished name doesn't correspond to the expected.");
            }

            return String.Format("{0}\\{1}", match.Value.ToUpper(), group.SAMAccountName);
        }

        public static string GetUserAccountName(ADUser user)
        {
            if (!user.DirectoryEntry.Properties.Contains(SID_NAME))
            {
                // Entries without an objectsid attribute give null instead of an account name.
                return null;
            }
            
            // Translate throws IdentityNotMappedException when the SID cannot be resolved to an
            // account.
            return new SecurityIdentifier((byte[])user.DirectoryEntry.Properties[SID_NAME].Value, 0).Translate(typeof(NTAccount)).Value;
        }        
    }
}
