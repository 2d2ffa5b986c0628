/*
 * Produces uppercase hex strings for three purposes: the raw UTF-8 bytes of a key, a random salt,
 * and a SHA-256 hash of a value with a salt appended.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CalveLix.Shared.Encryption
{
    public class Sha256HashUtility
    {
        #region Get Key Using String

        private const int SALT_SIZE = 14;

        public static string GetKeyUsingString(string key)
        {
            // Does no hashing; "AB" becomes "4142", two hex digits per UTF-8 byte.
            return BitConverter.ToString(Encoding.UTF8.GetBytes(key)).Replace("-", string.Empty);
        }

        #endregion

        #region Get random salt

        public static string GetSalt()
        {
            //Secure random number generation
            RandomNumberGenerator rngCsp = RandomNumberGenerator.Create();
            byte[] saltGenerated = new byte[SALT_SIZE];
            rngCsp.GetBytes(saltGenerated);

            // The 14 random bytes become 28 hex characters.
            return BitConverter.ToString(saltGenerated).Replace("-", string.Empty);
        }

        #endregion

        #region Get SHA256 hash

        public static string GetHash(string value, string salt)
        {
            // The salt follows the value, so the same salt string must be supplied to reproduce a
            // hash. The output is always 64 hex characters.
            byte[] saltedvalue = Encoding.UTF8.GetBytes(value + salt);

            using (var sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(saltedvalue)).Replace("-", string.Empty);
            }
        }
        #endregion
    }
}
