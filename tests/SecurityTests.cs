/*
 * Tests the security helpers with round trips and fixed expected values: entropy-keyed symmetric
 * encryption, AES with key and IV, two DES forms, RSA with XML key strings and with named key
 * containers, MD5 and SHA1 hex digests, a length-limited string compressor and a password scorer.
 * The using aliases bind DES and RSA to the library's own classes, because
 * System.Security.Cryptography, imported for RSACryptoServiceProvider and CryptographicException,
 * has types with the same names. Most tests encrypt, decrypt and compare with the input, and they
 * use Chinese text so that multi-byte characters go through the same path.
 */
using System;
using System.Security.Cryptography;
using BraraVik.Security;
using DES = BraraVik.Security.DES;
using RSA = BraraVik.Security.RSA;
using Xunit;

namespace BraraVik.Tests
{
    public class SecurityTests
    {
        /// <summary>
        /// This entropy is longer than 32 bytes; the short "entropy" in the first test shows that
        /// shorter values are accepted too.
        /// </summary>
        const string Entropy = "an application entropy of more than 32 bytes";

        [Fact]
        public void J25_SymmEncrypt_SymmDecrypt_RoundTrip()
        {
            string cipher = SecureConnectionHelper.symmEncrypt("secret 秘密", Entropy);

            Assert.NotEqual("secret 秘密", cipher);
            // Two encryptions of the same text with the same entropy must differ, so the output is
            // not deterministic; decryption still recovers the text.
            Assert.NotEqual(cipher, SecureConnectionHelper.symmEncrypt("secret 秘密", Entropy));
            Assert.Equal("secret 秘密", SecureConnectionHelper.symmDecrypt(cipher, Entropy));
            Assert.Equal("short", SecureConnectionHelper.symmDecrypt(SecureConnectionHelper.symmEncrypt("short", "entropy"), "entropy"));
        }

        [Fact]
        public void J25_SymmDecrypt_WithOtherEntropy_DoesNotGiveTheText()
        {
            string cipher = SecureConnectionHelper.symmEncrypt("secret text", Entropy);
            string other = "another application entropy, 32 bytes or more";
            // With the wrong entropy, decryption may throw CryptographicException or return other
            // text. Either outcome passes; the test fails only if the original plaintext comes
            // back.
            try
            {
                Assert.NotEqual("secret text", SecureConnectionHelper.symmDecrypt(cipher, other));
            }
            catch (CryptographicException)
            {
            }
        }

        [Fact]
        public void J24_AES_RoundTrip()
        {
            const string key = "1234567890123456";
            // The same 16-character string serves as both key and IV.
            string cipher = AES.AESEncrypt("hello 你好", key, key);

            Assert.NotNull(cipher);
            Assert.Equal("hello 你好", AES.AESDecrypt(cipher, key, key));
        }

        [Fact]
        public void J24_AES_ReturnNullForms_WhenDecryptionFails()
        {
            const string key = "1234567890123456";
            // In these overloads the bool chooses what a failed decryption returns: true gives
            // null and false gives an empty string. A valid cipher decrypts with either setting.
            string cipher = AES.AESEncrypt("hello", true, key, key);
            // Five bytes are no whole block, so decryption fails.
            string broken = Convert.ToBase64String(new byte[5]);

            Assert.Null(AES.AESDecrypt(broken, true, key, key));
            Assert.Equal("", AES.AESDecrypt(broken, false, key, key));
            Assert.Equal("hello", AES.AESDecrypt(cipher, false, key, key));
        }

        [Theory]
        [InlineData("hello hello hello")]
        [InlineData("The quick brown fox jumps over the lazy dog")]
        [InlineData("aaaaaaaaaaaaaaaaaaaaaaaaaaaa")]
        [InlineData("中文字符串压缩，中文字符串解压")]
        public void J26_CompressString_RoundTrip(string text)
        {
            Assert.Equal(text, CompressString.Decompress(CompressString.Compress(text)));
        }

        [Fact]
        public void J26_CompressString_RejectsNullAndLongText()
        {
            // 8192 characters is the longest input that is accepted; one more character throws
            // ArgumentException, and so does null.
            string longest = new string('x', 8192);
            Assert.Equal(longest, CompressString.Decompress(CompressString.Compress(longest)));
            Assert.Throws<ArgumentException>(() => CompressString.Compress(null));
            Assert.Throws<ArgumentException>(() => CompressString.Compress(longest + "x"));
        }

        [Fact]
        public void J20_Hashes()
        {
            // Digests come back as uppercase hex, and each ByWeb variant must match its plain
            // counterpart character for character.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Cryptography.GetMd5String("abc"));
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Cryptography.GetMd5StringByWeb("abc"));
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", Cryptography.GetSHA1String("abc"));
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", Cryptography.GetSHA1StringByWeb("abc"));
        }

        [Fact]
        public void J21_RSA_WithXmlKeys()
        {
            // keys[0] is the public-only XML, with no <D> private element; keys[1] holds the full
            // key pair.
            string[] keys = Cryptography.RSAExportKeys(1024);

            Assert.DoesNotContain("<D>", keys[0]);
            Assert.Contains("<D>", keys[1]);
            Assert.Equal("明文 text", Cryptography.RSADecrypt(Cryptography.RSAEncrypt("明文 text", keys[0]), keys[1]));
            Assert.Equal("明文 text", RSA.RSADecrypt(RSA.RSAEncrypt("明文 text", keys[0]), keys[1]));
            // Ciphertext from Cryptography must decrypt with the RSA class, so the two classes
            // agree on padding and text encoding.
            Assert.Equal("cross", RSA.RSADecrypt(Cryptography.RSAEncrypt("cross", keys[0]), keys[1]));

            var provider = new RSACryptoServiceProvider(1024);
            // The byte overloads take RSAParameters; the same final flag is passed to encryption
            // and decryption so the round trip matches.
            byte[] cipher = Cryptography.RSAEncrypt(new byte[] { 1, 2, 3 }, provider.ExportParameters(false), true);
            Assert.Equal(new byte[] { 1, 2, 3 }, Cryptography.RSADecrypt(cipher, provider.ExportParameters(true), true));
        }

        [Fact]
        public void J22_RSA_InKeyContainer()
        {
            // The GUID suffix gives each run its own container, so no run reuses or overwrites a
            // stored key.
            string container = "BraraVikTests" + Guid.NewGuid().ToString("N");
            try
            {
                string key = RSA.GetKeyFromContainer(container);
                string publicKey = RSA.GetPublicKeyFromContainer(container);

                // A second read from the same container returns the same key, because the
                // container keeps it between calls.
                Assert.Equal(key, RSA.GetKeyFromContainer(container));
                // Once the closing tag is removed, the public XML appears inside the full key,
                // showing that the two share the same public elements.
                Assert.Contains(publicKey.Replace("</RSAKeyValue>", ""), key);
                string cipher = RSA.RSAEncryptCT("容器 container", container);
                Assert.Equal("容器 container", RSA.RSADecryptCT(cipher, container));
                Assert.Equal("容器 container", RSA.RSADecrypt(cipher, key));
                Assert.Equal("by xml key", RSA.RSADecryptCT(RSA.RSAEncrypt("by xml key", publicKey), container));

                RSA.DeleteKeyFromContainer(container);
                // After deletion, the next read makes a new key, which differs from the old one.
                Assert.NotEqual(key, RSA.GetKeyFromContainer(container));
            }
            finally
            {
                // Runs even when an assert fails, so the test does not leave its container behind.
                RSA.DeleteKeyFromContainer(container);
            }
        }

        [Fact]
        public void J23_DES_RoundTrips()
        {
            string cipher = Cryptography.DesEncrypt("DES 数据 data", "12345678", "87654321");
            Assert.Equal("DES 数据 data", Cryptography.DesDecrypt(cipher, "12345678", "87654321"));
            // Changing only the IV changes the ciphertext.
            Assert.NotEqual(cipher, Cryptography.DesEncrypt("DES 数据 data", "12345678", "12345678"));

            // The two-argument DES takes no IV, and its output is repeatable: the same text and
            // key give the same ciphertext.
            string ecb = DES.DesEncrypt("DES 数据 data", "abcdefgh");
            Assert.Equal("DES 数据 data", DES.DesDecrypt(ecb, "abcdefgh"));
            Assert.Equal(ecb, DES.DesEncrypt("DES 数据 data", "abcdefgh"));
        }

        [Fact]
        public void J27_PasswordStrength()
        {
            // An empty password scores 0, and a single space rates Very_Weak.
            Assert.Equal(0, PasswordStrength.GetPasswordScore(""));
            Assert.Equal(PasswordLevel.Very_Weak, PasswordStrength.GetPasswordLevel(" "));
            // 3*4 + 3*2 - 3 (letters only) - 2*2 (two consecutive lower) - 3 (sequence "abc")
            Assert.Equal(8, PasswordStrength.GetPasswordScore("abc"));
            // 9*4 + 1*2 + 4*2 + 3*4 + 1*6 + 3*2 (middle digits) + 5*2 (all four kinds)
            // - 2*1 (the two 5s) - 2 (consecutive lower "rd") - 2 (consecutive digits "55")
            Assert.Equal(74, PasswordStrength.GetPasswordScore("Pa55w0rd!"));
            Assert.Equal(PasswordLevel.Strong, PasswordStrength.GetPasswordLevel("Pa55w0rd!"));
            // This mixed 16-character password scores 100 and rates Very_Strong.
            Assert.Equal(100, PasswordStrength.GetPasswordScore("Zq8#mK2!vX9&pL4$"));
            Assert.Equal(PasswordLevel.Very_Strong, PasswordStrength.GetPasswordLevel("Zq8#mK2!vX9&pL4$"));
        }
    }
}
