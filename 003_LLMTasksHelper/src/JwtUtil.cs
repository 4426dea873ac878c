/*
 * Builds a signed JSON Web Token that identifies the calling app to the AI service. GenerateJWT
 * takes the HMAC key from the environment or the built-in constant. It fills four claims from
 * AppInfo, sets the same issuer and audience and an optional expiry, and returns the token's
 * compact string form.
 */
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace LLMTasksHelper
{
    internal class JwtUtil
    {
        private const string IssuerAndAudience = "AiServiceIssuer";
        private const string JwtKey = "<JWT_SIGNING_KEY_PLACEHOLDER_32_BYTES>";
        /// <summary>
        /// These claim keys are public, so other code can refer to the same names.
        /// </summary>
        public const string CLAIM_USER_ID = "userId";
        public const string CLAIM_PRODUCT_NAME = "productName";
        public const string CLAIM_PRODUCT_VERSION = "productVersion";
        public const string CLAIM_PLATFORM = "platform";
        
        /// <summary>
        /// expiredTime is copied to Expires unchanged; this method chooses no lifetime itself.
        /// </summary>
        public static string GenerateJWT(AppInfo appInfo, DateTime? expiredTime)
        {
            #region SecurityKey
            // HmacSha256 signing needs at least 32 bytes of key after UTF-8 encoding, or token
            // creation throws.
            // The key is the machine's LLMTASKS_JWT_KEY setting, so it need not ship in this binary;
            // without the setting the built-in value is used.
            string settingKey = Environment.GetEnvironmentVariable("LLMTASKS_JWT_KEY");
            SecurityKey securityKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(String.IsNullOrEmpty(settingKey) ? JwtKey : settingKey));
            SigningCredentials creds = new SigningCredentials(securityKey, SecurityAlgorithms.HmacSha256);
            // The trace line writes the four AppInfo values that become claims.
            Tracer.WriteLine($"GenerateJWT {appInfo.USER_ID} {appInfo.PRODUCT_NAME} {appInfo.PLATFORM} {appInfo.PRODUCT_VERSION}");
            #endregion

            #region claims

            Dictionary<string, object> claims = new Dictionary<string, object>
            {
                { CLAIM_USER_ID, appInfo.USER_ID },
                { CLAIM_PRODUCT_NAME, appInfo.PRODUCT_NAME },
                { CLAIM_PLATFORM, appInfo.PLATFORM },
                { CLAIM_PRODUCT_VERSION, appInfo.PRODUCT_VERSION }
            };
            #endregion

            #region tokenDescriptor
            // Issuer and Audience carry the same constant, so a validator must accept that one
            // string for both.
            var tokenDescriptor = new SecurityTokenDescriptor
            {
                Issuer = IssuerAndAudience,
                Audience = IssuerAndAudience,
                Claims = claims,
                Expires = expiredTime,
                SigningCredentials = creds
            };
            #endregion

            var tokenHandler = new JsonWebTokenHandler();
            // CreateToken returns the compact form: header, claims and HMAC-SHA256 signature, each
            // base64url-encoded and joined by dots.
            return tokenHandler.CreateToken(tokenDescriptor);
        }

        [Serializable]
        private class UnauthorizedException : Exception
        {
            public UnauthorizedException()
            {
            }

            public UnauthorizedException(string message) : base(message)
            {
            }

            public UnauthorizedException(string message, Exception innerException) : base(message, innerException)
            {
            }

            /// <summary>
            /// This is the serialization constructor that [Serializable] exceptions provide for the
            /// binary formatter.
            /// </summary>
            protected UnauthorizedException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
        }
    }
}
