/*
 * Checks SecurityHelper's hash string, its non-public Aes class and its argument checks.
 */
using System;
using Xunit;
using SecurityHelper;

namespace Tests
{
    public class SecurityHelperTests
    {
        /// <summary>
        /// The first 16 of the digest's 32 bytes, in uppercase hex, give 32 characters.
        /// </summary>
        [Fact]
        public void GetHashString_IsFirst16BytesOfSha256InUpperHex()
        {
            // SHA-256("abc") = ba7816bf8f01cfea414140de5dae2223 b00361a396177a9cb410ff61f20015ad
            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223", SecurityHelper.SecurityHelper.GetHashString("abc"));
        }

        [Fact]
        public void Aes_KeyLongerThan16Chars_RoundTrips()
        {
            string key = "a key of twenty chars";
            // Aes is not public, so it is found by name in the assembly and called by reflection.
            // The key is 21 characters long.
            Type aes = typeof(SecurityHelper.SecurityHelper).Assembly.GetType("SecurityHelper.Aes");
            string cipher = (string)aes.GetMethod("Encrypt").Invoke(null, new object[] { "CPU-1234", key });
            Assert.Equal("CPU-1234", aes.GetMethod("Decrypt").Invoke(null, new object[] { cipher, key }));
        }

        [Fact]
        public void EmptyArguments_ThrowArgumentNull()
        {
            // Empty strings and null alike raise ArgumentNullException, and ParamName names the
            // argument that failed the check.
            Assert.Equal("key", Assert.Throws<ArgumentNullException>(() => SecurityHelper.SecurityHelper.Get("")).ParamName);
            Assert.Equal("key", Assert.Throws<ArgumentNullException>(() => SecurityHelper.SecurityHelper.Check("x", null)).ParamName);
            Assert.Equal("strForCheck", Assert.Throws<ArgumentNullException>(() => SecurityHelper.SecurityHelper.Check("", "key")).ParamName);
            Assert.Equal("str", Assert.Throws<ArgumentNullException>(() => SecurityHelper.SecurityHelper.GetHashString(null)).ParamName);
        }
    }
}
