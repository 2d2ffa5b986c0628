/*
 * Encrypts text under a password and packs the result into one Base64 string that Decryptor can
 * read back. Each call applies the schema settings, draws a fresh random salt, HMAC salt and IV,
 * derives the key and encrypts with the schema's AES mode. It then appends an HMAC computed over
 * the assembled components.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CalveLix.Shared.Encryption
{
    public class Encryptor : Cryptor
    {
        /// <summary>
        /// V2 is the schema used when the caller passes none.
        /// </summary>
        private readonly Schema defaultSchemaVersion = Schema.V2;

        public string Encrypt(string plaintext, string keyPass)
        {
            return Encrypt(plaintext, keyPass, defaultSchemaVersion);
        }

        public string Encrypt(string plaintext, string keyPass, Schema schemaVersion)
        {
            // Must run first, because it sets aesMode and options, which are both read below.
            ConfigureSettings(schemaVersion);


            var plaintextBytes = TextEncoding.GetBytes(plaintext);

            PayloadComponents components = new PayloadComponents();

            components.Schema = new byte[] { (byte)schemaVersion };
            components.Options = new byte[] { (byte)options };
            // New random salts and a new IV on every call, so encrypting the same text twice gives
            // different output.
            components.Salt = GenerateRandomBytes(8);
            components.HmacSalt = GenerateRandomBytes(8);
            components.Iv = GenerateRandomBytes(16);

            var key = GenerateKey(components.Salt, keyPass);

            switch (aesMode)
            {
                case AesMode.CTR:
                    components.Ciphertext = EncryptAesCtrLittleEndianNoPadding(plaintextBytes, key, components.Iv);
                    break;
                case AesMode.CBC:
                    components.Ciphertext = EncryptAesCbcPkcs7(plaintextBytes, key, components.Iv);
                    break;
            }

            // Computed only after Ciphertext is set, since the HMAC covers it. The order of the
            // payload parts below must match Decryptor's unpacking.
            components.Hmac = GenerateHmac(components, keyPass);

            var payload = new List<byte>();
            payload.AddRange(AssembleHeader(components));
            payload.AddRange(components.Ciphertext);
            payload.AddRange(components.Hmac);

            return Convert.ToBase64String(payload.ToArray());
        }

        /// <summary>
        /// PKCS7 pads up to the next 16-byte block and always adds at least one byte, so 20 bytes
        /// give 32 and exactly 16 bytes also give 32.
        /// </summary>
        private byte[] EncryptAesCbcPkcs7(byte[] plaintext, byte[] key, byte[] iv)
        {
            using Aes aesAlg = Aes.Create();  
            aesAlg.Mode = CipherMode.CBC;
            aesAlg.Padding = PaddingMode.PKCS7;
            using ICryptoTransform encryptor = aesAlg.CreateEncryptor(key, iv);  

            byte[] encrypted;
            
            using (MemoryStream msEncrypt = new MemoryStream())  
            {  
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))  
                {  
                    csEncrypt.Write(plaintext, 0, plaintext.Length);
                }

                // Read only after the CryptoStream is disposed, because disposal flushes the final
                // padded block into the stream.
                encrypted = msEncrypt.ToArray();
            }

            return encrypted;
        }

        /// <summary>
        /// Fills the buffer from the platform's cryptographic random number generator.
        /// </summary>
        private byte[] GenerateRandomBytes(int length)
        {
            var bytes = new byte[length];
            var rng = RandomNumberGenerator.Create();
            rng.GetBytes(bytes);
            return bytes;
        }

    }
}
