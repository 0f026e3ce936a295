/*
 * Provides MD5 hex digests with a case-insensitive check, a five-character salt and random
 * passwords. The salt and the passwords both take their indices from NextSecureIndex, which draws
 * on a cryptographic random generator.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace LiveChat.ToolKit.Encrypt
{
    public class Encrypt
    {
        public Encrypt()
        {
        }

        /// <summary>
        /// 获取MD5哈希值
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string GetMd5Hash(string input)
        {
            MD5 md5Hash = MD5.Create();

            // The bytes come from Encoding.Default, so non-ASCII input can hash differently on
            // platforms with different default encodings.
            byte[] data = md5Hash.ComputeHash(Encoding.Default.GetBytes(input));
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" writes each byte as two lower-case hex digits, so the 16-byte digest
                // becomes 32 characters.
                stringBuilder.Append(data[i].ToString("x2"));
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// 验证MD5哈希值
        /// </summary>
        /// <param name="input"></param>
        /// <param name="hash"></param>
        /// <returns></returns>
        public static bool VerifyMd5Hash(string input, string hash)
        {
            string hashOfInput = GetMd5Hash(input);

            StringComparer comparer = StringComparer.OrdinalIgnoreCase;
            // Case-insensitive, so a hash stored in upper-case hex still matches.
            if (comparer.Compare(hashOfInput, hash) == 0)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// 随机生成五位字符串
        /// </summary>
        /// <returns></returns>
        public static string CreateSalt()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The table holds 25 letters, and "t" is not among them.
            string[] zimu = new string[25] { "a", "b", "c", "d", "e", "f", "g", "h", "i", 
                "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "u", "v", "w", "x", "y", "z" };
            for (int i = 0; i < 3; i++)
            {
                int num = NextSecureIndex(zimu.Length);
                // Each round appends the index (one or two digits) and then its letter. For
                // example, 7 then 12 then 3 gives "7h12m3d", which is cut to "7h12m". Three rounds
                // always give 6 to 9 characters, so the Substring to 5 cannot run short.
                stringBuilder.Append(num);
                stringBuilder.Append(zimu[num]);
            }

            return stringBuilder.ToString().Substring(0, 5);
        }

        /// <summary>
        /// 创建随机密码
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string CreateRandomPassword(int length)
        {
            StringBuilder stringBuilder   = new StringBuilder();
            // 35 symbols: 25 letters and 10 digits. A length of zero or less returns an empty
            // string.
            string[]      d               = new string[35] { "a", "b", "c", "d", "e", "f", "g", "h", 
                "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "u", "v", "w",
                "x", "y", "z", "1","2","3","4","5","6","7","8","9","0" }; 
            for (int i = 0; i < length; i++)
            {
                stringBuilder.Append(d[NextSecureIndex(d.Length)]);
            }

            return stringBuilder.ToString();
        }

        private static int NextSecureIndex(int max)
        {
            byte[] buffer = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(buffer);
            }
            // Reduces a random 32-bit value modulo max to get an index in 0..max-1. A new
            // generator is created on every call.
            return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)max);
        }
    }
}
