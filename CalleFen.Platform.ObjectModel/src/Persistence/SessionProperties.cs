/*
 * Holds the string keys of session properties as constants, covering account name, features, admin
 * and power-user flags, locale, server time and URL, and the current user id.
 */
namespace CalleFen.Platform.ObjectModel.Persistence
{
    public class SessionProperties
    {
        public const string AccountName = "AccountName";
        public const string Features = "Features";
        public const string IsAdmin = "IsAdmin";
        public const string IsPowerUser = "IsPowerUser";
        public const string LocaleId = "LocaleID";
        public const string ServerTime = "ServerTime";
        public const string ServerUrl = "ServerUrl";
        public const string CurrentUserId = "CurrentUserID";
    }
}
