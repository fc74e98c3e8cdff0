using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BraraVik.Security
{
    /// <summary>
    /// 信息加密帮助类
    /// </summary>
    public class Cryptography
    {
        #region MD5

        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="md5source"></param>
        /// <returns></returns>
        public static string GetMd5String(string md5source)
        {
            var md5 = new MD5CryptoServiceProvider();
            var bt = Encoding.UTF8.GetBytes(md5source);
            var targetData = md5.ComputeHash(bt);
            md5.Clear();
            // The output is uppercase hex without dashes. MD5's 16 bytes give 32 characters.
            return BitConverter.ToString(targetData).Replace("-", "");
        }


        /// <summary>
        /// MD5加密 使用全名空间，IIS调用
        /// </summary>
        /// <param name="md5source"></param>
        /// <returns></returns>
        public static string GetMd5StringByWeb(string md5source)
        {
            // Same result as GetMd5String.
            return GetMd5String(md5source);
        }

        #endregion

        #region SHA1

        /// <summary>
        /// SHA1加密
        /// </summary>
        /// <param name="sha1source"></param>
        /// <returns></returns>
        public static string GetSHA1String(string sha1source)
        {
            var sha1 = new SHA1CryptoServiceProvider();
            var bt = Encoding.UTF8.GetBytes(sha1source);
            var targetData = sha1.ComputeHash(bt);
            sha1.Clear();
            // SHA1's 20 bytes give 40 uppercase hex characters.
            return BitConverter.ToString(targetData).Replace("-", "");
        }

        /// <summary>
        /// SHA1加密 使用全名空间，IIS调用
        /// </summary>
        /// <param name="sha1source"></param>
        /// <returns></returns>
        public static string GetSHA1StringByWeb(string sha1source)
        {
            return GetSHA1String(sha1source);
        }

        #endregion




        #region RSA 加密解密 AES
        /// <summary>
        /// Generates a key/value pair to use with RSA encryption where 
        /// Key = PublicKey and Value = PrivateKey
        /// </summary>
        /// <param name="keysize">1024,2048,4096</param>
        /// <returns>公钥与私钥的XML字符串</returns>
        public static string[] RSAExportKeys(int keysize)
        {
            // keys[0] holds the public-only XML and keys[1] holds the full private key XML. Keep
            // the second one private.
            var keys = new string[2];
            // A key size the provider does not support throws CryptographicException.
            var RSA = new RSACryptoServiceProvider(keysize);

            //Tell the crypto service provider to create a new
            //key and return it as an XML string.
            keys[0] = RSA.ToXmlString(false);
            keys[1] = RSA.ToXmlString(true);
            RSA.Clear();
            return keys;
        }

        /// <summary>
        /// 使用公钥加密
        /// </summary>
        /// <param name="strData">要加密的字符串</param>
        /// <param name="publicKey">公钥</param>
        /// <returns>base64编码的加密字符串</returns>
        public static string RSAEncrypt(string strData, string publicKey)
        {
            // The text is encoded as UTF-16, 2 bytes per character, and RSADecrypt decodes it the
            // same way. With PKCS#1 v1.5 padding, a 1024-bit key accepts at most 128 - 11 = 117
            // bytes, which is 58 characters.
            var ByteConverter = new UnicodeEncoding();
            var original_Text = ByteConverter.GetBytes(strData);

            //FromXmlString需要制定一个包含">PublicKey</></></>"的XML字符串
            var RSA = new RSACryptoServiceProvider();
            RSA.FromXmlString(publicKey);
            // The byte[] overload imports the key into a fresh provider. Passing false selects
            // PKCS#1 v1.5 padding, and decryption must use the same setting.
            var cipherBytes = RSAEncrypt(original_Text, RSA.ExportParameters(false), false);
            RSA.Clear();
            // InsertLineBreaks wraps the base64 text every 76 characters. FromBase64String ignores
            // that whitespace, so the output round-trips.
            var strData_STR = Convert.ToBase64String(cipherBytes, Base64FormattingOptions.InsertLineBreaks);
            return strData_STR;
        }

        /// <summary>
        /// 使用私钥解密
        /// </summary>
        /// <param name="strData">要解密的字符串</param>
        /// <param name="privateKey">私钥</param>
        /// <returns></returns>
        public static string RSADecrypt(string strData, string privateKey)
        {
            var encrypted_Text = Convert.FromBase64String(strData);

            //FromXmlString需要制定一个包含
            //"<RSAKeyValue><Modulus></Modulus><Exponent></Exponent><P></P><Q></Q><DP></DP><DQ></DQ><InverseQ></InverseQ><D></D></RSAKeyValue>"
            //为参数
            var RSA = new RSACryptoServiceProvider();
            RSA.FromXmlString(privateKey);
            // Exporting private parameters requires the XML to contain the private key, otherwise
            // this throws.
            var plainBytes = RSADecrypt(encrypted_Text, RSA.ExportParameters(true), false);
            RSA.Clear();
            var ByteConverter = new UnicodeEncoding();
            var strData_STR = ByteConverter.GetString(plainBytes);
            return strData_STR;
        }

        /// <summary>
        /// RSA加密1
        /// </summary>
        /// <param name="DataToEncrypt"></param>
        /// <param name="RSAKeyInfo"></param>
        /// <param name="DoOAEPPadding"></param>
        /// <returns></returns>
        public static byte[] RSAEncrypt(byte[] DataToEncrypt, RSAParameters RSAKeyInfo, bool DoOAEPPadding)
        {
            //Create a new instance of RSACryptoServiceProvider.
            var RSA = new RSACryptoServiceProvider();

            //Import the RSA Key information. This only needs
            //toinclude the public key information.
            RSA.ImportParameters(RSAKeyInfo);

            //Encrypt the passed byte array and specify OAEP padding.  
            //OAEP padding is only available on Microsoft Windows XP or
            //later.  
            var result = RSA.Encrypt(DataToEncrypt, DoOAEPPadding);
            RSA.Clear();
            return result;
        }

        /// <summary>
        /// RSA解密
        /// </summary>
        /// <param name="DataToDecrypt"></param>
        /// <param name="RSAKeyInfo"></param>
        /// <param name="DoOAEPPadding"></param>
        /// <returns></returns>
        public static byte[] RSADecrypt(byte[] DataToDecrypt, RSAParameters RSAKeyInfo, bool DoOAEPPadding)
        {
            //Create a new instance of RSACryptoServiceProvider.
            var RSA = new RSACryptoServiceProvider();

            //Import the RSA Key information. This needs
            //to include the private key information.
            RSA.ImportParameters(RSAKeyInfo);

            //Decrypt the passed byte array and specify OAEP padding.  
            //OAEP padding is only available on Microsoft Windows XP or
            //later.  
            var result = RSA.Decrypt(DataToDecrypt, DoOAEPPadding);
            RSA.Clear();
            return result;
        }


        #endregion




        #region DES

        /// <summary>
        /// DES加
        /// </summary>
        /// <param name="data"></param>
        /// <param name="desKeyStr"></param>
        /// <param name="desIVStr"></param>
        /// <returns></returns>       
        public static string DesEncrypt(string data, string desKeyStr, string desIVStr)
        {
            var enc = Encoding.UTF8;
            // DES needs the key and IV to be exactly 8 bytes after UTF-8 encoding, otherwise
            // creating the transform throws. A non-ASCII character takes several bytes.
            var desKey = enc.GetBytes(desKeyStr);
            var desIV = enc.GetBytes(desIVStr);

            var btemp = enc.GetBytes(data);
            var Encryptdata = DESEncryptData(btemp, true, desKey, desIV);
            return Convert.ToBase64String(Encryptdata, Base64FormattingOptions.InsertLineBreaks);
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="data"></param>
        /// <param name="desKeyStr"></param>
        /// <param name="desIVStr"></param>
        /// <returns></returns>
        public static string DesDecrypt(string data, string desKeyStr, string desIVStr)
        {
            var enc = Encoding.UTF8;
            var desKey = enc.GetBytes(desKeyStr);
            var desIV = enc.GetBytes(desIVStr);

            var btemp = Convert.FromBase64String(data);
            var Decryptdata = DESEncryptData(btemp, false, desKey, desIV);
            // Decryption only succeeds with the same key and IV strings that were used for
            // encryption.
            return enc.GetString(Decryptdata);
        }

        /// <summary>
        /// Des加密解密
        /// </summary>
        /// <param name="bytein"></param>
        /// <param name="isEncrypt"></param>
        /// <param name="desKey"></param>
        /// <param name="desIV"></param>
        /// <returns></returns>
        public static byte[] DESEncryptData(byte[] bytein, bool isEncrypt, byte[] desKey, byte[] desIV) //待加密的byte[]，加密用的m_des密匙，加密用的m_des向量
        {
            MemoryStream msIn = new MemoryStream(bytein);
            MemoryStream msOut = new MemoryStream(bytein.Length);
            // Input is fed in chunks of up to 100 bytes: 250 bytes go through as 100, 100 and 50.
            byte[] buffer = new byte[100];//block 100 bytes
            long lRead = 0L;
            long lTotal = msIn.Length;
            int count;

            DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();
            ICryptoTransform ict = null;

            if (isEncrypt)
            {
                //CreateEncryptor(Byte[], Byte[]) 创建具有指定密钥和初始化向量 (IV) 的对对称数据进行加密的加密程序对象。
                ict = desProvider.CreateEncryptor(desKey, desIV);
            }
            else
            {
                ict = desProvider.CreateDecryptor(desKey, desIV);
            }
            // The CryptoStream writes into msOut. Closing it flushes the final padded block, so it
            // must be closed before ToArray or the last block is lost. With the provider's default
            // padding, output is rounded up to the next multiple of 8 bytes: 10 bytes give 16, and
            // 8 bytes also give 16.
            CryptoStream cs = new CryptoStream(msOut, ict, CryptoStreamMode.Write);
            //处理比当前更大的数据，所以需要循环
            //Stream对象的read 方法从流中读取数据，并把它写入到byte 数组中
            while (lRead < lTotal)
            {
                count = msIn.Read(buffer, 0, 100); //把数据读入 buffer（缓冲区）各自的指定位置
                cs.Write(buffer, 0, count); //将 buffer 各自指定的位置的一个字节的区块写入当前流
                lRead = lRead + count;
            }
            //处理结束　
            cs.Close();
            msIn.Close();
            // ToArray still works after closing the CryptoStream has also closed msOut.
            Byte[] result = msOut.ToArray();
            msOut.Close();
            return result;
        }

        #endregion
    }
}
