using System;
using System.Text;
using System.Security.Cryptography;
namespace BraraVik.Security
{
    public class SecureConnectionHelper
    {
        public static string symmDecrypt(string cipherText, string applicationEntropy)
        {
            SymmetricAlgorithm symm = Rijndael.Create();

            //Convert entropy to Byte Array
            byte[] entropyBytes = System.Text.Encoding.UTF8.GetBytes(applicationEntropy);

            //keyBytes
            int keyLength = symm.KeySize / 8;
            byte[] keyBytes = new byte[keyLength];
            // The UTF-8 entropy is cut or zero-filled to the key length. With Rijndael's default
            // 256-bit key that is 32 bytes, so 10 bytes of entropy leave 22 zero bytes and 40
            // bytes lose the last 8.
            Array.Copy(entropyBytes, keyBytes, Math.Min(entropyBytes.Length, keyLength));

            //Decryption
            SymmetricCryptographer symmCrypt = new SymmetricCryptographer(symm, keyBytes);
            byte[] cipherBytes = Convert.FromBase64String(cipherText);

            // Decrypting needs the same entropy string that was used to encrypt.
            return Encoding.UTF8.GetString(symmCrypt.Decrypt(cipherBytes));

        }

        public static string symmEncrypt(string plainText, string applicationEntropy)
        {
            //Pick an encryption algorithm. In this case we're going to use AES.
            SymmetricAlgorithm symm = Rijndael.Create();

            //Convert entropy to Byte Array
            byte[] entropyBytes = System.Text.Encoding.UTF8.GetBytes(applicationEntropy);
            
            //keyBytes
            int keyLength = symm.KeySize / 8;
            byte[] keyBytes = new byte[keyLength];
            Array.Copy(entropyBytes, keyBytes, Math.Min(entropyBytes.Length, keyLength));

            //Encrypt the data and convert the result to a base 64 string to make it easy
            //to embed in XML.	
            SymmetricCryptographer symmCrypt = new SymmetricCryptographer(symm, keyBytes);
            byte[] plainBytes = System.Text.Encoding.UTF8.GetBytes(plainText);

            // Unlike the RSA helpers, this base64 output contains no line breaks.
            return Convert.ToBase64String(symmCrypt.Encrypt(plainBytes));
        }
    }
}
