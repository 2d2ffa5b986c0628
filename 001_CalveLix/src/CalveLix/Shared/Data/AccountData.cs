/*
 * Keeps the single signed-in account in the local Account table, marked by IsLocalAccount = 1, and
 * mirrors it into AppSettings.LocalUser. Loading decrypts the stored password with
 * AppSettings.SaltKey. Saving writes the row through SQL text built from the account's fields.
 */
using System.Linq;
using CalveLix.Shared.Models;
using CalveLix.Data;
using CalveLix.Shared.Encryption;
using System;

namespace CalveLix.Shared.Data
{
    public static class AccountData
    {
        public static bool HasLocalUser()
        {
            // if there is one record with IsLocalAccound = 1
            return DataService.ExecuteScalar<int>("SELECT COUNT(PersonID) FROM Account WHERE IsLocalAccount = 1") == 1;
        }

        public static void GetLocalUser()
        {
            var results = DataService.ExecuteQuery<UserAccount>(
                @"SELECT PersonID, OrgID, Email, PEncrypted, Salutation, FullName, Address, Country, Postcode, 
                JobTitle, LastSignIn, UserPermissionIDs, CompanyName, OrgAddress, OrgPostcode, OrgCountry,
                OrgPhone, OrgModuleIDs, Phone, UniqueNo, DocumentTypeId FROM Account WHERE IsLocalAccount = 1");

            // With no row, AppSettings.LocalUser is left as it was.
            if (results == null || !results.Any())
                return;

            var acc = results[0];

            // decrypt pass
            acc.Password = new Decryptor().Decrypt(acc.PEncrypted, AppSettings.SaltKey);

            AppSettings.LocalUser = acc;
        }

        /// <summary>
        /// INSERT OR REPLACE lets SQLite replace a row that clashes on a unique key instead of
        /// failing. A null DocumentTypeId is written as 0. AppSettings.LocalUser is updated only
        /// after the statement runs.
        /// </summary>
        public static void SetLocalUser(UserAccount acc)
        {
            DataService.ExecuteNonQuery($@"INSERT OR REPLACE INTO ACCOUNT (PersonID, OrgID, Email, PEncrypted, Salutation,
                FullName, Address, Country, PostCode, JobTitle, LastSignIn, UserPermissionIDs, IsLocalAccount, CompanyName, OrgAddress,
                OrgPostcode, OrgCountry, OrgPhone, OrgModuleIDs, Phone, UniqueNo, DocumentTypeId) VALUES 
                ({acc.PersonID}, {acc.OrgID}, '{acc.Email.OverrideSingleQuote()}', '{SqlText(acc.PEncrypted)}', '{acc.Salutation.OverrideSingleQuote()}', '{acc.FullName.OverrideSingleQuote()}', '{acc.Address.OverrideSingleQuote()}', '{acc.Country.OverrideSingleQuote()}',
                '{acc.PostCode.OverrideSingleQuote()}', '{acc.JobTitle.OverrideSingleQuote()}', '{SqlText(acc.LastSignIn)}', '{SqlText(acc.UserPermissionIDs)}', 1, '{acc.CompanyName.OverrideSingleQuote()}', '{acc.OrgAddress.OverrideSingleQuote()}', '{acc.OrgPostCode.OverrideSingleQuote()}', '{acc.OrgCountry.OverrideSingleQuote()}',
                '{acc.OrgPhone.OverrideSingleQuote()}', '{SqlText(acc.OrgModuleIDs)}', '{acc.Phone.OverrideSingleQuote()}', '{acc.UniqueNo.DefaultSql()}', {acc.DocumentTypeId.GetValueOrDefault()})");
            AppSettings.LocalUser = acc;
        }

        /// <summary>
        /// Doubles single quotes for SQL text, so it's becomes it''s; null becomes an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Errors from the delete are swallowed. AppSettings.LocalUser keeps whatever account it
        /// held.
        /// </summary>
        public static void RemoveLocalUser()
        {
            try
            {
                DataService.ExecuteNonQuery("DELETE FROM Account WHERE IsLocalAccount = 1");
            }
            catch (Exception)
            {
            }
        }
    }
}
