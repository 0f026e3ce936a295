using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;


namespace LiveChat.ToolKit.Encrypt
{
    public class AymmetricalEncrypt
    {
        public static string EncryptString(string Value)
        {
            string IV = "IVPLACEHOLD=";
            string Key = "KEYPLACEHOL=";

            SymmetricAlgorithm mCSP = new DESCryptoServiceProvider();
            //从指定字符串生成 DES 加密器的密钥和初始化向量 (IV)。
            //
            //参数:
            //  rgbKey:      对称算法的机密密钥。
            //
            //  rgbIV:       对称算法的初始化向量。
            ICryptoTransform ct = mCSP.CreateEncryptor(Convert.FromBase64String(Key), Convert.FromBase64String(IV));

            byte[] byt = Encoding.UTF8.GetBytes(Value);
            MemoryStream ms = new MemoryStream();
            //定义一个使用 System.IO.Stream 作为后备存储区定义基本输入流的 System.IO.MemoryStream。  
            //参数： 
            //stream : 当前 CryptoStream 对象的基础流。 
            //transform : 要使用的转换。 
            //mode: CryptoStreamMode.Write 表示写模式。

            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            //不允许对流的其他修改。在到达流尾之前，无法从底层流中读取数据。 

            cs.Write(byt, 0, byt.Length);
            cs.FlushFinalBlock();
            cs.Close();
            //清除当前 CryptoStream的缓冲区，使所有数据写入到底层流中，并清除缓冲区。 

            return Convert.ToBase64String(ms.ToArray());
            //写出作为 Base 64 编码的数字字符串的字节。 

        }
        /// <summary> ///解密数据 /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static string DecryptString(string Value)
        {
            string IV = "IVPLACEHOLD=";
            string Key = "KEYPLACEHOL=";
            SymmetricAlgorithm mCSP = new DESCryptoServiceProvider();
            //从指定字符串生成 DES 加密器的密钥和初始化向量 (IV)。
            //
            //参数:
            //  rgbKey:      对称算法的机密密钥。
            //
            //  rgbIV:       对称算法的初始化向量。
            ICryptoTransform ct = mCSP.CreateDecryptor(Convert.FromBase64String(Key), Convert.FromBase64String(IV));
            byte[] byt = Convert.FromBase64String(Value);
            MemoryStream ms = new MemoryStream();
            //定义一个使用 System.IO.Stream 作为后备存储区定义基本输入流的 System.IO.MemoryStream。  
            //参数： 
            //stream : 当前 CryptoStream 对象的基础流。 
            //transform : 要使用的转换。 

            //mode: CryptoStreamMode.Write 表示写模式。

            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            //不允许对流的其他修改。在到达流尾之前，无法从底层流中读取数据。
            cs.Write(byt, 0, byt.Length);
            cs.FlushFinalBlock();
            cs.Close();
            //清除当前 CryptoStream的缓冲区，使所有数据写入到底层流中，并清除缓冲区。 

            return Encoding.UTF8.GetString(ms.ToArray());
            //算出给定字节数组中每个元素的 UTF-8 解码，并将结果字符串写入到 System.Char 数组中。

        }

    }
}
