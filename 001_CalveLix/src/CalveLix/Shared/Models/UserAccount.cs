/*
 * Describes a signed-in user and their organisation. It parses comma-separated permission and
 * module ID strings into integer lists on first read and chooses a sign-in name from Email or
 * UniqueNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalveLix.Shared.Models
{
    public class UserAccount
    {
        /// <summary>
        /// Filled on first read and never reset, so a later change to UserPermissionIDs or
        /// OrgModuleIDs does not reach Permissions or Modules on the same instance.
        /// </summary>
        private List<int> _perms, _mods;

        private const char DELIMITED = ',';

        public int PersonID { get; set; }

        public string Email { get; set; }

        public string FullName { get; set; }

        public int OrgID { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Encrypted password 
        /// </summary>
        public string PEncrypted { get; set; }

        public string Salutation { get; set; }

        public string Address { get; set; }

        public string Country { get; set; }

        public string JobTitle { get; set; }

        public string LastSignIn { get; set; }

        public string PostCode { get; set; }

        /// <summary>
        /// Delimited list of permission id
        /// </summary>
        public string UserPermissionIDs { get; set; }

        public int IsLocalAccount { get; set; }

        /// <summary>
        /// Falls back to UniqueNo when Email is null, empty or the literal text "null"; for
        /// example, Email "null" with UniqueNo "A12" yields "A12".
        /// </summary>
        public string Username
        {

            get
            {
                if (Email != null && Email.Length > 0 && Email != "null")
                    return Email;

                return UniqueNo;
            }
        }
        /// <summary>
        /// Returns null, not an empty list, for a null or empty string; otherwise "3,7,12" gives
        /// [3, 7, 12]. Convert.ToInt32 throws FormatException on any non-numeric part, including
        /// the empty entry a trailing comma leaves.
        /// </summary>
        public List<int> Permissions
        {
            get
            {
                if (string.IsNullOrEmpty(UserPermissionIDs))
                    return null;

                if (_perms == null)
                {
                    _perms = UserPermissionIDs.Split(DELIMITED).Select(i => Convert.ToInt32(i)).ToList();
                }

                return _perms;
            }
        }



        /// <summary>
        /// Same null rule, parsing and caching as Permissions, applied to OrgModuleIDs.
        /// </summary>
        public List<int> Modules
        {
            get
            {
                if (string.IsNullOrEmpty(OrgModuleIDs))
                    return null;

                if (_mods == null)
                {
                    _mods = OrgModuleIDs.Split(DELIMITED).Select(i => Convert.ToInt32(i)).ToList();
                }

                return _mods;
            }
        }

        public string CompanyName { get; set; }

        public string OrgAddress { get; set; }

        public string OrgPostCode { get; set; }

        public string OrgCountry { get; set; }

        public string OrgPhone { get; set; }

        public string OrgModuleIDs { get; set; }

        public string Phone { get; set; }

        public string UniqueNo { get; set; }

        public int? DocumentTypeId { get; set; }
    }
}
