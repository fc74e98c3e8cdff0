/*
 * Wraps one SymmetricAlgorithm instance and its key, so every Encrypt and Decrypt on an object
 * shares that instance and its current IV. Encrypt's output is the IV block followed by the cipher
 * text, and Decrypt takes back exactly that layout.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace BraraVik.Security
{
    /// <summary>
    /// Encrypts with the given algorithm and key. Each Encrypt uses a fresh random IV, written in
    /// front of the cipher bytes; Decrypt reads it back from there.
    /// </summary>
    public class SymmetricCryptographer
    {
        /// <summary>
        /// Shared by both methods; Encrypt replaces its IV on each call.
        /// </summary>
        private SymmetricAlgorithm algorithm;

        public SymmetricCryptographer(SymmetricAlgorithm algorithm, byte[] key)
        {
            this.algorithm = algorithm;
            // The key length must be one the algorithm accepts, or this setter throws.
            this.algorithm.Key = key;
        }

        public byte[] Encrypt(byte[] plain)
        {
            algorithm.GenerateIV();
            using (MemoryStream mStream = new MemoryStream())
            {
                mStream.Write(algorithm.IV, 0, algorithm.IV.Length);
                using (CryptoStream cStream = new CryptoStream(mStream, algorithm.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cStream.Write(plain, 0, plain.Length);
                    // FlushFinalBlock writes the padded last block before ToArray reads the
                    // buffer; without it the tail of the cipher would be missing.
                    cStream.FlushFinalBlock();
                    return mStream.ToArray();
                }
            }
        }

        public byte[] Decrypt(byte[] cipher)
        {
            // The IV is one block long, BlockSize in bits divided by 8, e.g. 128 bits gives 16
            // bytes.
            byte[] iv = new byte[algorithm.BlockSize / 8];
            // A cipher shorter than one block makes Array.Copy throw.
            Array.Copy(cipher, iv, iv.Length);
            using (MemoryStream mStream = new MemoryStream())
            {
                using (CryptoStream cStream = new CryptoStream(mStream, algorithm.CreateDecryptor(algorithm.Key, iv), CryptoStreamMode.Write))
                {
                    cStream.Write(cipher, iv.Length, cipher.Length - iv.Length);
                    cStream.FlushFinalBlock();
                    return mStream.ToArray();
                }
            }
        }
    }
}
