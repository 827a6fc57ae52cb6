/*
 * Encrypts strings as lowercase hex text: AES with a random IV, followed by a 16-byte HMAC-SHA256
 * tag over the IV and ciphertext. Both keys are derived once from the same constant with different
 * purpose labels, so EnCrypt and Decrypt only read each other's output while these settings match.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace AlreVia
{
    /// <summary>
    /// メンバー情報・招待コードの暗号化（サーバーと共通）
    /// AES で暗号化し、改ざん検知の HMAC を付けて 16 進文字列にする
    /// </summary>
    public static class Security
    {
        private const string SECRET = "AlreVia.Security.Member";

        /// <summary>
        /// Each key is the SHA-256 of the constant plus its purpose label, which is 32 bytes and
        /// makes the cipher AES-256.
        /// </summary>
        private static readonly byte[] Key = Derive("key");
        private static readonly byte[] MacKey = Derive("mac");

        private const int MAC_LENGTH = 16;

        /// <summary>
        /// 文字列を暗号化する
        /// </summary>
        public static string EnCrypt(string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                // A fresh IV on each call gives different output for the same text.
                aes.GenerateIV();
                // Null is encrypted like an empty string.
                byte[] plain = Encoding.UTF8.GetBytes(text ?? "");
                byte[] cipher;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                }
                // An empty string pads to one 16-byte block, so the output is 16 + 16 + 16 = 48
                // bytes, or 96 hex characters.
                byte[] body = aes.IV.Concat(cipher).ToArray();
                return ToHex(body.Concat(Mac(body)).ToArray());
            }
        }

        /// <summary>
        /// EnCrypt した文字列を元に戻す。それ以外の文字列は null
        /// </summary>
        public static string Decrypt(string text)
        {
            byte[] data = FromHex(text);
            // 48 bytes is the smallest valid output: the IV, one padded block and the tag.
            if (data == null || data.Length < 16 + 16 + MAC_LENGTH)
            {
                return null;
            }
            byte[] body = data.Take(data.Length - MAC_LENGTH).ToArray();
            // The tag is checked before decrypting, so altered or foreign input returns null
            // without reaching AES.
            if (!Mac(body).SequenceEqual(data.Skip(body.Length)))
            {
                return null;
            }
            // A tag that matches but still fails to decrypt, for example with bad padding, also
            // returns null.
            try
            {
                using (Aes aes = Aes.Create())
                using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, body.Take(16).ToArray()))
                {
                    byte[] plain = decryptor.TransformFinalBlock(body, 16, body.Length - 16);
                    return Encoding.UTF8.GetString(plain);
                }
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        private static byte[] Derive(string purpose)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(SECRET + ":" + purpose));
            }
        }

        private static byte[] Mac(byte[] body)
        {
            using (HMACSHA256 hmac = new HMACSHA256(MacKey))
            {
                return hmac.ComputeHash(body).Take(MAC_LENGTH).ToArray();
            }
        }

        private static string ToHex(byte[] data)
        {
            return string.Concat(data.Select(b => b.ToString("x2")));
        }

        private static byte[] FromHex(string text)
        {
            if (string.IsNullOrEmpty(text) || text.Length % 2 != 0)
            {
                return null;
            }
            try
            {
                // Upper- and lower-case digits are both accepted; a single non-hex pair makes the
                // whole result null.
                return Enumerable.Range(0, text.Length / 2).Select(i => Convert.ToByte(text.Substring(i * 2, 2), 16)).ToArray();
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
