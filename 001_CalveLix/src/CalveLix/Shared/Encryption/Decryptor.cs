/*
 * Reverses Encryptor: decodes the Base64 payload, splits it into header, ciphertext and trailing
 * HMAC, and checks the HMAC against the password. Only then does it derive the key from the stored
 * salt and decrypt with the mode chosen from the schema byte. The layout read here is the one
 * Encryptor writes: schema, options, 8-byte salt, 8-byte HMAC salt, 16-byte IV, ciphertext, then a
 * 32-byte HMAC.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CalveLix.Shared.Encryption
{
    /// <summary>
    /// A field-by-field view of one payload. Encryptor fills it before assembly, and
    /// UnpackEncryptedBase64Data fills it when reading.
    /// </summary>
    public struct PayloadComponents
    {
        public byte[] Schema { get; set; }
        public byte[] Options { get; set; }
        public byte[] Salt { get; set; }
        public byte[] HmacSalt { get; set; }
        public byte[] Iv { get; set; }
        public int HeaderLength { get; set; }
        public byte[] Hmac { get; set; }
        public byte[] Ciphertext { get; set; }
    }

    public class Decryptor : Cryptor
    {
        /// <summary>
        /// Returns an empty string when the HMAC doesn't match, which callers cannot tell apart
        /// from an empty plaintext.
        /// </summary>
        public string Decrypt(string encryptedBase64, string keyPass)
        {
            var components = UnpackEncryptedBase64Data(encryptedBase64);

            if (!HmacIsValid(components, keyPass))
            {
                return string.Empty;
            }

            var key = GenerateKey(components.Salt, keyPass);
            byte[] decrypted = new byte[0];

            // The CTR branch passes the ciphertext through the same routine the encryptor uses to
            // produce it. An aesMode that matches neither case leaves the empty array, which gives
            // an empty string.
            switch (aesMode)
            {
                case AesMode.CTR:
                    decrypted = EncryptAesCtrLittleEndianNoPadding(components.Ciphertext, key, components.Iv);
                    break;
                case AesMode.CBC:
                    decrypted = DecryptAesCbcPkcs7(components.Ciphertext, key, components.Iv);
                    break;
            }

            return Encoding.UTF8.GetString(decrypted);
        }

        private byte[] DecryptAesCbcPkcs7(byte[] encrypted, byte[] key, byte[] iv)
        {
            using Aes aesAlg = Aes.Create();  
            aesAlg.Mode = CipherMode.CBC;
            aesAlg.Padding = PaddingMode.PKCS7;
            using ICryptoTransform decryptor = aesAlg.CreateDecryptor(key, iv);  

            string plaintext;  
            using (MemoryStream msDecrypt = new MemoryStream(encrypted))  
            {  
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))  
                {  
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt))  
                    {  
                        plaintext = srDecrypt.ReadToEnd();
                    }  
                }  
            }

            // StreamReader decodes the plaintext to a string, which is then re-encoded with
            // TextEncoding before Decrypt turns it back into text as UTF-8.
            return TextEncoding.GetBytes(plaintext);
        }

        private PayloadComponents UnpackEncryptedBase64Data(string encryptedBase64)
        {
            var encryptedBytes = new List<byte>();
            encryptedBytes.AddRange(Convert.FromBase64String(encryptedBase64));

            var components = new PayloadComponents();
            var componentLengths = 0;

            components.Schema = encryptedBytes.GetRange(0, 1).ToArray();
            componentLengths++;

            // The schema byte is applied before anything reads aesMode or the other settings
            // ConfigureSettings sets.
            ConfigureSettings((Schema)encryptedBytes[0]);

            components.Options = encryptedBytes.GetRange(1, 1).ToArray();
            componentLengths++;

            components.Salt = encryptedBytes.GetRange(componentLengths, 8).ToArray();
            componentLengths += components.Salt.Length;

            components.HmacSalt = encryptedBytes.GetRange(componentLengths, 8).ToArray();
            componentLengths += components.HmacSalt.Length;

            components.Iv = encryptedBytes.GetRange(componentLengths, 16).ToArray();
            componentLengths += components.Iv.Length;

            // The header is always 1+1+8+8+16 = 34 bytes.
            components.HeaderLength = componentLengths;

            // The ciphertext is whatever lies between the header and the final 32 HMAC bytes, so a
            // 98-byte payload holds 98 − 34 − 32 = 32 ciphertext bytes. Payloads under 66 bytes
            // make GetRange throw.
            components.Ciphertext = encryptedBytes.GetRange(componentLengths, encryptedBytes.Count - 32 - components.HeaderLength).ToArray();
            componentLengths += components.Ciphertext.Length;

            components.Hmac = encryptedBytes.GetRange(componentLengths, 32).ToArray();

            return components;
        }

        /// <summary>
        /// Recomputes the HMAC over the unpacked components and compares it byte by byte. It
        /// returns false on a length mismatch; otherwise every byte is compared, so the time taken
        /// does not tell how many leading bytes match.
        /// </summary>
        private bool HmacIsValid(PayloadComponents components, string keyPass)
        {
            var hmac = GenerateHmac(components, keyPass);

            if (hmac.Length != components.Hmac.Length)
            {
                return false;
            }

            var difference = 0;
            for (int i = 0; i < components.Hmac.Length; i++)
            {   
                difference |= hmac[i] ^ components.Hmac[i];
            }

            return difference == 0;
        }
    }
}
