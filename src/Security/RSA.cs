/*
 * Wraps RSACryptoServiceProvider so that keys come either from XML strings or from named
 * machine-level key containers, reached through GetRSAFromContainer. Text is turned into UTF-16
 * bytes, encrypted with PKCS#1 v1.5 padding (the false argument means no OAEP) and returned as
 * line-wrapped Base64. Decryption reverses these steps, so both sides must use the same padding
 * and encoding.
 */
using System;

using System.Text;
using System.Security.Cryptography;

namespace BraraVik.Security
{
    public class RSA
    {
        public static RSACryptoServiceProvider GetRSAFromContainer(string ContainerName)
        {
            CspParameters cspParams = new CspParameters();
            // UseMachineKeyStore keeps the container in the machine store, not in the calling
            // user's profile, so other accounts on the machine can open it by name.
            cspParams.Flags = CspProviderFlags.UseMachineKeyStore;
            cspParams.KeyContainerName = ContainerName;
            // If no container with this name exists, the provider creates one with a new key pair
            // and stores it there.
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(cspParams);
            return rsa;
        }

        public static string GetKeyFromContainer(string ContainerName)
        {
            RSACryptoServiceProvider rsa = GetRSAFromContainer(ContainerName);
            // Passing true includes the private parameters; GetPublicKeyFromContainer passes false
            // and gets only modulus and exponent.
            string key = rsa.ToXmlString(true);
            rsa.Clear();
            return key;
        }

        public static string GetPublicKeyFromContainer(string ContainerName)
        {
            RSACryptoServiceProvider rsa = GetRSAFromContainer(ContainerName);
            string key = rsa.ToXmlString(false);
            rsa.Clear();
            return key;
        }

        public static void DeleteKeyFromContainer(string ContainerName)
        {
            RSACryptoServiceProvider rsa = GetRSAFromContainer(ContainerName);
            // Clearing the provider with PersistKeyInCsp set to false removes the key from the
            // container; for an unknown name a key is first created and then removed.
            rsa.PersistKeyInCsp = false;
            rsa.Clear();
        }

        public static string RSAEncrypt(string strData, string publicKey)//使用公钥加密
        {
            UnicodeEncoding ByteConverter = new UnicodeEncoding();
            // UTF-16 uses two bytes per character, and PKCS#1 v1.5 allows the key size in bytes
            // minus 11, so a 1024-bit key takes at most 117 bytes, which is 58 characters.
            byte[] original_Text = ByteConverter.GetBytes(strData);

            // The default constructor's own key is replaced by the one FromXmlString loads.
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
            RSA.FromXmlString(publicKey);//FromXmlString需要制定一个包含">PublicKey</></></>"的XML字符串
            byte[] cipherBytes = RSA.Encrypt(original_Text, false);
            RSA.Clear();
            // InsertLineBreaks wraps the output every 76 characters; Convert.FromBase64String
            // ignores that whitespace when decrypting.
            string strData_STR = Convert.ToBase64String(cipherBytes, Base64FormattingOptions.InsertLineBreaks);
            return strData_STR;
        }

        public static string RSAEncryptCT(string strData, string ContainerName)//使用容器中的公钥加密
        {
            UnicodeEncoding ByteConverter = new UnicodeEncoding();
            byte[] original_Text = ByteConverter.GetBytes(strData);
            RSACryptoServiceProvider RSA = GetRSAFromContainer(ContainerName);
            // Encrypts with the container's key pair; the result can be decrypted with
            // RSADecryptCT on the same container name or with its exported private key.
            byte[] cipherBytes = RSA.Encrypt(original_Text, false);
            RSA.Clear();
            string strData_STR = Convert.ToBase64String(cipherBytes, Base64FormattingOptions.InsertLineBreaks);
            return strData_STR;
        }

        public static string RSADecrypt(string strData, string privateKey)//使用私钥解密
        {
            byte[] encrypted_Text = Convert.FromBase64String(strData);
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
            RSA.FromXmlString(privateKey);
            //FromXmlString需要制定一个包含
            //"<RSAKeyValue><Modulus></Modulus><Exponent></Exponent><P></P><Q></Q><DP></DP><DQ></DQ><InverseQ></InverseQ><D></D></RSAKeyValue>"
            //为参数
            byte[] plainBytes = RSA.Decrypt(encrypted_Text, false);
            RSA.Clear();
            UnicodeEncoding ByteConverter = new UnicodeEncoding();
            string strData_STR = ByteConverter.GetString(plainBytes);
            return strData_STR;
        }

        public static string RSADecryptCT(string strData, string ContainerName)//使用容器中的私钥解密
        {
            byte[] encrypted_Text = Convert.FromBase64String(strData);
            RSACryptoServiceProvider RSA = GetRSAFromContainer(ContainerName);
            // Decrypt fails with a CryptographicException if the key or the padding does not match
            // the one used to encrypt.
            byte[] plainBytes = RSA.Decrypt(encrypted_Text, false);
            RSA.Clear();
            UnicodeEncoding ByteConverter = new UnicodeEncoding();
            string strData_STR = ByteConverter.GetString(plainBytes);
            return strData_STR;
        }
    }
}
