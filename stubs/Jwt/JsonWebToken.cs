// Stands in for the old static JWT API (namespace Jwt: JsonWebToken.Encode / DecodeToObject),
// which no served package provides. HS256 only, with Newtonsoft.Json serialisation.

using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Jwt
{
    /// <summary>Signing algorithms the code uses.</summary>
    public enum JwtHashAlgorithm
    {
        HS256
    }

    /// <summary>Thrown when a token's signature does not match its header and payload.</summary>
    public class SignatureVerificationException : Exception
    {
        public SignatureVerificationException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Creates and reads JSON Web Tokens (header.payload.signature, base64url). The payload is written and
    /// read with Newtonsoft.Json, so numbers come back as Int64 (or Double) and objects as JObject.
    /// </summary>
    public static class JsonWebToken
    {
        private static readonly UTF8Encoding Utf8 = new UTF8Encoding(false);

        /// <summary>Serialises <paramref name="payload"/> and signs it with <paramref name="key"/>.</summary>
        public static string Encode(object payload, string key, JwtHashAlgorithm algorithm)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            var header = new Dictionary<string, object> { { "typ", "JWT" }, { "alg", algorithm.ToString() } };
            var signingInput = Base64UrlEncode(Utf8.GetBytes(JsonConvert.SerializeObject(header)))
                + "." + Base64UrlEncode(Utf8.GetBytes(JsonConvert.SerializeObject(payload)));
            return signingInput + "." + Base64UrlEncode(Sign(signingInput, key, algorithm));
        }

        // The token's payload JSON; checks the signature when verify is true.
        private static string DecodePayload(string token, string key, bool verify)
        {
            if (token == null) throw new ArgumentNullException(nameof(token));
            var parts = token.Split('.');
            if (parts.Length != 3) throw new ArgumentException("Token must consist of 3 delimited by dot parts", nameof(token));

            var payloadJson = Utf8.GetString(Base64UrlDecode(parts[1]));
            if (verify)
            {
                var header = JsonConvert.DeserializeObject<Dictionary<string, object>>(Utf8.GetString(Base64UrlDecode(parts[0])));
                if (header == null || !header.TryGetValue("alg", out var alg) || alg == null
                    || !Enum.TryParse(alg.ToString(), false, out JwtHashAlgorithm algorithm))
                {
                    throw new SignatureVerificationException("Unsupported or missing signing algorithm.");
                }
                if (key == null) throw new ArgumentNullException(nameof(key));

                var expected = Sign(parts[0] + "." + parts[1], key, algorithm);
                byte[] actual;
                try { actual = Base64UrlDecode(parts[2]); }
                catch (FormatException) { throw new SignatureVerificationException("Invalid signature."); }
                if (!CryptographicOperations.FixedTimeEquals(expected, actual))
                {
                    throw new SignatureVerificationException("Invalid signature.");
                }
            }
            return payloadJson;
        }

        /// <summary>The payload as a <c>Dictionary&lt;string, object&gt;</c>.</summary>
        public static object DecodeToObject(string token, string key, bool verify)
        {
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(DecodePayload(token, key, verify));
        }

        /// <summary>The payload deserialised to <typeparamref name="T"/>.</summary>
        public static T DecodeToObject<T>(string token, string key, bool verify)
        {
            return JsonConvert.DeserializeObject<T>(DecodePayload(token, key, verify));
        }

        private static byte[] Sign(string signingInput, string key, JwtHashAlgorithm algorithm)
        {
            switch (algorithm)
            {
                case JwtHashAlgorithm.HS256:
                    using (var hmac = new HMACSHA256(Utf8.GetBytes(key)))
                    {
                        return hmac.ComputeHash(Utf8.GetBytes(signingInput));
                    }
                default:
                    throw new NotSupportedException("Unsupported algorithm " + algorithm);
            }
        }

        private static string Base64UrlEncode(byte[] data)
        {
            return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static byte[] Base64UrlDecode(string text)
        {
            var s = text.Replace('-', '+').Replace('_', '/');
            switch (s.Length % 4)
            {
                case 0: break;
                case 2: s += "=="; break;
                case 3: s += "="; break;
                default: throw new FormatException("Illegal base64url string.");
            }
            return Convert.FromBase64String(s);
        }
    }
}
