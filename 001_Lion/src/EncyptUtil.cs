/*
 * Encrypts and decrypts text with Rijndael, deriving both key and IV from the shared static
 * PasswordKey, which must hold the same value for both calls. Encryption turns UTF-16 text into
 * ciphertext returned as Base64, and decryption reverses each step. Because the IV comes from the
 * key, equal text under one key always gives equal output.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Lion
{
    /// <summary>
    /// 字符串加密算法
    /// </summary>
    public class EncyptUtil
    {
        /// <summary>
        /// 密钥字符串
        /// </summary>
        public static string PasswordKey = string.Empty;

        /// <summary>
        /// 加密方法
        /// </summary>
        public string EncryptString(string text)
        {
            // UTF-16 gives two bytes per character, so "hi" becomes 4 bytes; the default CBC mode
            // with PKCS7 padding fills these out to one 16-byte block, which is 24 Base64
            // characters.
            byte[] plainText = System.Text.Encoding.Unicode.GetBytes(text);

            //实例化一个加密解密的对象
            PasswordDeriveBytes secretKey = new PasswordDeriveBytes(PasswordKey,
                Encoding.ASCII.GetBytes(PasswordKey.Length.ToString()));
            using (Rijndael rijndael = Rijndael.Create())
            {
                // Successive GetBytes calls continue one derived stream, so the IV differs from
                // the key; decryption must request 32 and then 16 bytes in this same order.
                rijndael.Key = secretKey.GetBytes(32);
                rijndael.IV = secretKey.GetBytes(16);

                ICryptoTransform encryptor = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV);
                //定义一个内存操作流
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    //定义一个CryptoStream类型的加密流
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {//将明文加密写入到流里
                        cryptoStream.Write(plainText, 0, plainText.Length);
                        // Writes the final padded block, without which the last block would be
                        // missing from memoryStream.
                        cryptoStream.FlushFinalBlock();
                        //将内存流里的内容写入到字节数组里
                        Byte[] cipherBytes = memoryStream.ToArray();
                        memoryStream.Close();
                        cryptoStream.Close();
                        //将字节数组编码为Base64String类型，以便于用户之间的交流
                        string cipherText = Convert.ToBase64String(cipherBytes);
                        //返回加密之后的字符串
                        return cipherText;
                    }
                }
            }
        }

        /// <summary>
        /// 解密方法
        /// </summary>
        public string DescryptString(string text)
        {
            var encryptedBytes = Convert.FromBase64String(text);
            //实例化一个加密解密的对象
            PasswordDeriveBytes secretKey = new PasswordDeriveBytes(PasswordKey,
                 Encoding.ASCII.GetBytes(PasswordKey.Length.ToString()));

            using (var rijndael = Rijndael.Create())
            {
                rijndael.Key = secretKey.GetBytes(32);
                rijndael.IV = secretKey.GetBytes(16);

                ICryptoTransform decrtptor = rijndael.CreateDecryptor(rijndael.Key, rijndael.IV);
                using (MemoryStream memoryStream = new MemoryStream(encryptedBytes))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decrtptor, CryptoStreamMode.Read))
                    {
                        // Plaintext is read back into the ciphertext buffer, which fits because
                        // padding makes the plaintext shorter; with throwOnEndOfStream false the
                        // read stops at the stream's end and returns the plaintext length.
                        int decryptedCount = cryptoStream.ReadAtLeast(encryptedBytes, encryptedBytes.Length, false);
                        memoryStream.Close();
                        cryptoStream.Close();

                        // Only the first decryptedCount bytes are plaintext; the rest of the
                        // buffer still holds ciphertext.
                        string plainText = Encoding.Unicode.GetString(encryptedBytes, 0, decryptedCount);
                        return plainText;

                    }
                }
            }
        }
    }

}
