/*
 * Encrypts a string's UTF-8 bytes with Rijndael in ECB mode with a 128-bit block and PKCS7
 * padding, returns the ciphertext as Base64, and reverses those steps to decrypt. Key and IV
 * arrive as strings and are handed to the cipher as their UTF-8 bytes. Failures inside the cipher
 * step are swallowed and reported as null. The overloads that take returnNull turn that null into
 * an empty string when returnNull is false.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace BraraVik.Security
{
    /**
	 * AES加解密算法<br>
	 * 实现AES加密、解密
	 */
    public class AES
    {

        /**
        * AES加密
        * 加密：原文 =》 加密=》Base64编写
        * @param plainStr 原文
        * @param Key 加密Key
        * @param IV  偏移量
        * @return 加密后Base64编码的字符串
        */
        public static string AESEncrypt(string plainStr, string Key, string IV)
        {
            // The key's UTF-8 bytes must be 16, 24 or 32 long, the AES key sizes. Any other length
            // makes CreateEncryptor throw inside the try, so the method returns null.
            byte[] bKey = Encoding.UTF8.GetBytes(Key);
            byte[] bIV = Encoding.UTF8.GetBytes(IV);
            // A null plainStr throws here, before the try, instead of producing null.
            byte[] byteContents = Encoding.UTF8.GetBytes(plainStr);
            string encryptStr = null;
            Rijndael aes = Rijndael.Create();
            try
            {
                aes.Padding = PaddingMode.PKCS7;
                aes.Mode = CipherMode.ECB;
                // Rijndael also supports larger blocks; 128 is the AES block size and matches the
                // default that AESDecrypt relies on.
                aes.BlockSize = 128;
                using (MemoryStream mStream = new MemoryStream())
                {
                    using (CryptoStream cStream = new CryptoStream(mStream, aes.CreateEncryptor(bKey, bIV), CryptoStreamMode.Write))
                    {
                        cStream.Write(byteContents, 0, byteContents.Length);
                        // FlushFinalBlock writes the padded last block; reading mStream before
                        // this call would lose the tail of the ciphertext.
                        cStream.FlushFinalBlock();

                        encryptStr = Convert.ToBase64String(mStream.ToArray());
                    }
                }
            }
            catch
            {
            }

            aes.Clear();
            // encryptStr is still null here if any step in the try failed.
            return encryptStr;
        }

        /** 
	     * AES加密
	     * 加密：原文 =》 加密=》Base64编写
	     * @param plainStr 原文
	     * @param returnNull 如果为true, plainString为null时返回null, 如果为false, plainString=null时返回""
	     * @return 加密后Base64编码的字符串
	     */
        public static string AESEncrypt(string plainStr, bool returnNull, string Key, string IV)
        {
            // With returnNull false, a failed encryption comes back as an empty string instead of
            // null.
            string encryptStr = AESEncrypt(plainStr, Key, IV);

            //加密结果，认识改成返回null,
            return (returnNull) ? encryptStr : (encryptStr == null) ? "" : encryptStr;
        }

        /**
         * AES 解密
         * 解密过程：解密Base64 =》 解密
         * @param encryptStr Base64编码的AES加密byte串
         * @return 解密后的字符串
         */
        public static string AESDecrypt(string encryptStr, string Key, string IV)
        {
            byte[] bKey = Encoding.UTF8.GetBytes(Key);
            byte[] bIV = Encoding.UTF8.GetBytes(IV);
            // Base64 is decoded outside the try, so malformed input throws FormatException to the
            // caller instead of returning null.
            byte[] byteContents = Convert.FromBase64String(encryptStr);
            string decryptStr = null;
            Rijndael aes = Rijndael.Create();
            try
            {
                // Only the mode is set; Rijndael's defaults of PKCS7 padding and a 128-bit block
                // match the settings used by AESEncrypt.
                aes.Mode = CipherMode.ECB;
                using (MemoryStream mStream = new MemoryStream())
                {
                    using (CryptoStream cStream = new CryptoStream(mStream, aes.CreateDecryptor(bKey, bIV), CryptoStreamMode.Write))
                    {

                        cStream.Write(byteContents, 0, byteContents.Length);
                        cStream.FlushFinalBlock();

                        // A wrong key or altered ciphertext normally fails the padding check in
                        // FlushFinalBlock; that exception is caught and the method returns null.
                        decryptStr = Encoding.UTF8.GetString(mStream.ToArray());
                    }
                }
            }
            catch
            {
            }

            aes.Clear();
            return decryptStr;
        }

        /** 
          * AES 解密
          * 解密过程：解密Base64 =》 解密
          * @param encryptStr Base64编码的AES加密byte串
          * @param returnNull 如果为true, dncryptStr为null时返回null, 如果为false, dncryptStr=null时返回""
          * @return
          */
        public static string AESDecrypt(string encryptStr, bool returnNull, string Key, string IV)
        {
            // With returnNull false, a failed decryption comes back as an empty string.
            string decryptStr = AESDecrypt(encryptStr, Key, IV);

            //加密结果，认识改成返回null,
            return (returnNull) ? decryptStr : (decryptStr == null) ? "" : decryptStr;
        }
    }
}
