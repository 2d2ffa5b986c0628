/*
 * Extends UserAccount with a lock flag, country, language and time-zone codes, job role names and
 * an optional person status.
 */
namespace CalveLix.Shared.Models
{
    public class UserLoginAccount : UserAccount
    {
        public bool AccountLocked { get; set; }

        public string CountryCode { get; set; }

        public string JobRoleNames { get; set; }

        public string LanguageCode { get; set; }

        public int? PersonStatusID { get; set; }

        public string PersonStatus { get; set; }

        public string TimeZoneCode { get; set; }
    }
}
