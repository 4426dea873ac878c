using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Xml;

namespace BrireVex
{
    class PPSecurity
    {
        /// <summary>
        /// RSA public key in the XML form that FromXmlString expects.
        /// </summary>
        private static string publicKey = "<RSAKeyValue><Modulus>vz61j1JpfsttDZyuqxEdSxAOdXOJT7pGGu3v7ngwq5GpBcVBv4/OGBPAHFNDSBZ6GLUFc56RSBftEhzSNow/zNjcaKEJOVZ5FzjYpAVa+oXKM6IIcfqjwsLjqjZwFRxQFeabStnSvzahRW8c/3xfuUOZQAG0RLpbPyMIgZCsBps=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        private static string ByteArrayToStr(byte[] byteData)
        {
            return new UTF8Encoding().GetString(byteData);
        }

        /// <summary>
        /// Key and IV come from one PBKDF2 byte stream: the first KeySize/8 bytes form the key and
        /// the next BlockSize/8 bytes form the IV.
        /// </summary>
        private static byte[] Sym_Decrypt(byte[] input)
        {
            // step 1, load key-derivation parameters
            byte[] passwordSalt = Encoding.UTF8.GetBytes("<KDF_SALT>");

            // step 2, derive key and IV
            string password = "<KDF_PASSWORD>";
            Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(password, passwordSalt);

            // step 3, create an algorithm object
            MemoryStream ms = new MemoryStream();
            Aes aes = new AesManaged();

            // The key must be taken before the IV. Swapping these two lines changes both values.
            aes.Key = kdf.GetBytes(aes.KeySize / 8);
            aes.IV = kdf.GetBytes(aes.BlockSize / 8);

            CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(),
            CryptoStreamMode.Write);
            cs.Write(input, 0, input.Length);

            // Close flushes the final block and strips the padding. ms must only be read after
            // this. Bad padding throws CryptographicException here.
            cs.Close();

            return ms.ToArray();
        }

        /// <summary>
        /// Expects &lt;doc&gt;&lt;d&gt;base64&lt;/d&gt;&lt;s&gt;base64&lt;/s&gt;&lt;/doc&gt;. The
        /// signature covers the still-encrypted d bytes and is checked before decrypting. A failed
        /// check returns "". A missing node throws.
        /// </summary>
        public static string LoadAndVerifyData(String path)
        {
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, external DTDs and entities in the file are not fetched.
            xmldoc.XmlResolver = null;

            try
            {
                xmldoc.Load(path);

                XmlNode signNode = xmldoc.SelectSingleNode("doc/s");
                byte[] plainFileData = Convert.FromBase64String(xmldoc.SelectSingleNode("doc/d").InnerText);
                byte[] signFileData = Convert.FromBase64String(signNode.InnerText);

                if (VerifySignedData(plainFileData, signFileData, PPSecurity.publicKey))
                {
                    MyTracer.WriteLine("Verify Success", false);

                    return PPSecurity.ByteArrayToStr(Sym_Decrypt(plainFileData));
                }
                else
                {
                    MyTracer.WriteLine("Verify Failed!", false);
                    return "";
                }
            }
            catch (Exception e1)
            {
                throw e1;
            }
        }

        public static bool VerifySignedData(byte[] data, byte[] signature, string publicKey)
        {
            RSACryptoServiceProvider rsaDSA = new RSACryptoServiceProvider();

            rsaDSA.FromXmlString(publicKey);

            // Checks an RSA PKCS#1 v1.5 signature over the SHA-1 hash of data.
            return rsaDSA.VerifyData(data, new SHA1CryptoServiceProvider(), signature);
        }
    }
}
