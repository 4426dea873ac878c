using System;
using System.Text;
using System.Security.Cryptography;

namespace SecurityHelper {
    /// <summary>
    /// the source of data security algorithm
    /// </summary>
    public enum SecurityType {
        /* now just provide one kind */
        Aes = 0
    };

    /// <summary>
    /// Get binds a token to this machine's processor ID, and Check accepts it only with the same
    /// key on a machine reporting the same ID.
    /// </summary>
    public class SecurityHelper {
        /// <summary>
        /// To encrypt the pc info
        /// </summary>
        /// <param name="key">The key for encryption</param>
        /// <param name="type">The type of encryption</param>
        /// <returns>Encrypt string</returns>
        public static string Get(string key, SecurityType type = SecurityType.Aes) {
            if (String.IsNullOrEmpty(key)) {
                throw new ArgumentNullException("key");
            }

            /* get system info */
            string systemInfo = PCInfo.GetSystemInformation();
            // Without a hardware ID there is nothing to bind the token to, so this stops with an
            // exception.
            if (String.IsNullOrEmpty(systemInfo)) {
                throw new Exception("Get System Information Failed.");
            }

            /* encrypt */
            switch (type) {
                case SecurityType.Aes: {
                        return Aes.Encrypt(systemInfo, key);
                    }
                default: {
                        // Any value other than Aes, such as an integer cast to the enum, reaches
                        // this branch.
                        throw new ArgumentNullException("type");
                    }
            }
        }

        /// <summary>
        /// To check the data
        /// </summary>
        /// <param name="strForCheck">The data that you want to check</param>
        /// <param name="key">The data of security key</param>
        /// <param name="type">The type of security</param>
        /// <returns></returns>
        public static bool Check(string strForCheck, string key, SecurityType type = SecurityType.Aes) {
            if (String.IsNullOrEmpty(key)) {
                throw new ArgumentNullException("key");
            }

            if (String.IsNullOrEmpty(strForCheck)) {
                throw new ArgumentNullException("strForCheck");
            }

            /* get system info */
            string systemInfo = PCInfo.GetSystemInformation();
            if (String.IsNullOrEmpty(systemInfo)) {
                throw new Exception("Get System Information Failed.");
            }

            /* decrypt and check */
            switch (type) {
                case SecurityType.Aes: {
                        // Decryption failures like bad Base64, short input or a wrong key surface
                        // as exceptions, not as false. The comparison is ordinal and
                        // case-sensitive.
                        return systemInfo.Equals(Aes.Decrypt(strForCheck, key));
                    }
                default: {
                        throw new ArgumentNullException("type");
                    }
            }
        }

        /// <summary>
        /// Get the hash of string
        /// </summary>
        /// <param name="str">string</param>
        /// <returns></returns>
        public static string GetHashString(string str) {
            if (String.IsNullOrEmpty(str)) {
                throw new ArgumentNullException("str");
            }

            byte[] buffer = Encoding.UTF8.GetBytes(str);

            using (SHA256 shaM = SHA256.Create()) {
                byte[] hashBytes = shaM.ComputeHash(buffer);

                StringBuilder hashString = new StringBuilder(32);
                // Only the first 16 of the 32 SHA-256 bytes are kept. At two uppercase hex
                // characters each, that gives 32 characters.
                for (int i = 0; i < 16; i++) {
                    hashString.Append(hashBytes[i].ToString("X2"));
                }

                return hashString.ToString();
            }
        }
    }
}
