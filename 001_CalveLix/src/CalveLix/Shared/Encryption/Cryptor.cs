/*
 * Base of Encryptor and Decryptor: schema settings, PBKDF2 key derivation, AES-CTR, header assembly and HMAC.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace CalveLix.Shared.Encryption
{
    /// <summary>
    /// aesMode and options stay unset until ConfigureSettings runs, so it has to come before
    /// anything reads them.
    /// </summary>
    public abstract class Cryptor
    {
        private const int Pbkdf2Iterations = 10000;

        protected AesMode aesMode;
        protected Options options;

        protected Encoding TextEncoding => Encoding.UTF8;

        /// <summary>
        /// Schema.V0 picks CTR mode and Options.V0; every other schema value picks CBC and
        /// Options.V1.
        /// </summary>
        protected void ConfigureSettings(Schema schemaVersion)
        {
            aesMode = schemaVersion == Schema.V0 ? AesMode.CTR : AesMode.CBC;
            options = schemaVersion == Schema.V0 ? Options.V0 : Options.V1;
        }

        /// <summary>
        /// PBKDF2 with the constructor's default HMAC-SHA1 and 10,000 iterations gives a 32-byte
        /// key. The same salt and password always give the same key, which is how the other side
        /// rebuilds it.
        /// </summary>
        protected byte[] GenerateKey(byte[] salt, string password)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, Pbkdf2Iterations))
            {
                return pbkdf2.GetBytes(32);
            }
        }

        /// <summary>
        /// Counter mode built from single-block ECB encryptions. The output is the input XORed with
        /// the keystream, so the same call also decrypts, and the output is exactly as long as the
        /// input, with no padding.
        /// </summary>
        protected byte[] EncryptAesCtrLittleEndianNoPadding(byte[] input, byte[] key, byte[] iv)
        {
            var output = new byte[input.Length];
            // Cloned so that stepping the counter leaves the caller's iv unchanged.
            var counter = (byte[])iv.Clone();
            var stream = new byte[16];
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                // The zero IV is ignored in ECB mode; each TransformBlock encrypts only the
                // current counter block.
                using (var ecb = aes.CreateEncryptor(key, new byte[16]))
                {
                    for (int i = 0; i < input.Length; i++)
                    {
                        // A new keystream block is made every 16 bytes. A 20-byte input takes
                        // blocks at i = 0 and i = 16 and uses only 4 bytes of the second.
                        if (i % 16 == 0)
                        {
                            ecb.TransformBlock(counter, 0, 16, stream, 0);
                            // Little-endian increment: byte 0 goes up first, and only a wrap to 0
                            // carries into the next byte, so FF 00 becomes 00 01.
                            for (int j = 0; j < 16 && ++counter[j] == 0; j++) { }
                        }
                        output[i] = (byte)(input[i] ^ stream[i % 16]);
                    }
                }
            }
            return output;
        }

        /// <summary>
        /// Field order is schema, options, salt, HMAC salt, IV; the HMAC input depends on this
        /// exact order.
        /// </summary>
        protected byte[] AssembleHeader(PayloadComponents components)
        {
            var header = new List<byte>();
            header.AddRange(components.Schema);
            header.AddRange(components.Options);
            header.AddRange(components.Salt);
            header.AddRange(components.HmacSalt);
            header.AddRange(components.Iv);
            return header.ToArray();
        }

        protected byte[] GenerateHmac(PayloadComponents components, string password)
        {
            var data = new List<byte>(AssembleHeader(components));
            data.AddRange(components.Ciphertext);
            // HMAC-SHA256 over the header plus the ciphertext, keyed by PBKDF2 over HmacSalt and
            // the password. Changing any header or ciphertext byte changes the tag.
            using (var hmac = new HMACSHA256(GenerateKey(components.HmacSalt, password)))
            {
                return hmac.ComputeHash(data.ToArray());
            }
        }
    }
}
