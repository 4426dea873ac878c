using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace SecurityHelper {
    /// <summary>
    /// Ciphertext layout is Base64 of the 16-byte IV followed by the CBC blocks, and Decrypt
    /// depends on exactly this order.
    /// </summary>
    class Aes {
        /// <summary>
        /// Aes encrypt
        /// </summary>
        /// <param name="plainText">The text that will be encrypted</param>
        /// <param name="key">The key for encryption</param>
        /// <returns></returns>
        public static string Encrypt(string plainText, string key) {
            /* complement the key and convert it to byte */
            string complementTag = key.PadRight(16, '0');
            byte[] tempKey = System.Text.Encoding.UTF8.GetBytes(complementTag);
            /* a key that is not 16, 24 or 32 bytes long (a longer or a non-ASCII key) is filled
               with zero bytes up to the next of these sizes, or cut to 32 */
            Array.Resize(ref tempKey, tempKey.Length <= 16 ? 16 : (tempKey.Length <= 24 ? 24 : 32));

            /* new aes */
            using (RijndaelManaged rijAlg = new RijndaelManaged()) {
                /* set encrypt key and Initialization Vector */
                rijAlg.Key = tempKey;
                rijAlg.Mode = CipherMode.CBC;
                rijAlg.Padding = PaddingMode.PKCS7;
                // A new random IV on every call makes the same text encrypt to a different string
                // each time, so results can only be compared after decrypting.
                rijAlg.GenerateIV();

                /* create encryptor */
                ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);

                using (MemoryStream msEncrypt = new MemoryStream()) {
                    byte[] iv = rijAlg.IV;
                    // The IV is written before the CryptoStream is wrapped around the stream, so
                    // it stays unencrypted at the front.
                    msEncrypt.Write(iv, 0, iv.Length);
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt)) {
                            /* encrypt */
                            swEncrypt.Write(plainText);
                            swEncrypt.Flush();
                            // Without this the last PKCS7-padded block is still buffered and
                            // ToArray would return truncated ciphertext.
                            csEncrypt.FlushFinalBlock();

                            // Read here, after the final block is flushed and before the writers
                            // are disposed.
                            return Convert.ToBase64String(msEncrypt.ToArray());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Aes decrypt
        /// </summary>
        /// <param name="cipherText">The text that will be decrypted</param>
        /// <param name="key">The key for decryption</param>
        /// <returns></returns>
        public static string Decrypt(string cipherText, string key) {
            /* complement the key and convert it to byte */
            string complementTag = key.PadRight(16, '0');
            byte[] tempKey = System.Text.Encoding.UTF8.GetBytes(complementTag);
            /* a key that is not 16, 24 or 32 bytes long (a longer or a non-ASCII key) is filled
               with zero bytes up to the next of these sizes, or cut to 32 */
            Array.Resize(ref tempKey, tempKey.Length <= 16 ? 16 : (tempKey.Length <= 24 ? 24 : 32));

            // Input that is not valid Base64 throws FormatException.
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            
            /* new aes */
            using (RijndaelManaged rijAlg = new RijndaelManaged()) {
                rijAlg.Key = tempKey;
                rijAlg.Mode = CipherMode.CBC;
                rijAlg.Padding = PaddingMode.PKCS7;

                /* get Initialization Vector */
                byte[] tempIV = new byte[16];
                // Fewer than 16 decoded bytes make this copy throw, so a too-short input fails
                // here.
                Array.Copy(cipherBytes, 0, tempIV, 0, tempIV.Length);
                rijAlg.IV = tempIV;

                /* convert cipherBytes to byte without iv */
                byte[] cipherBytesWithoutIv = new byte[cipherBytes.Length - tempIV.Length];
                Array.Copy(cipherBytes, tempIV.Length, cipherBytesWithoutIv, 0, cipherBytesWithoutIv.Length);

                /* create decryptor */
                ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

                /* decrypt */
                using (MemoryStream memoryStream = new MemoryStream(cipherBytesWithoutIv)) {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read)) {
                        using (StreamReader streamReader = new StreamReader(cryptoStream)) {
                            // A wrong key or altered data usually fails the padding check and
                            // throws CryptographicException instead of returning text.
                            return streamReader.ReadToEnd();
                        }
                    }
                }
            }
        }
    }
}
