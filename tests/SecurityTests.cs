using System;
using System.Security.Cryptography;
using BraraVik.Security;
using Xunit;

namespace BraraVik.Tests
{
    public class SecurityTests
    {
        const string Entropy = "an application entropy of more than 32 bytes";

        [Fact]
        public void J25_SymmEncrypt_SymmDecrypt_RoundTrip()
        {
            string cipher = SecureConnectionHelper.symmEncrypt("secret 秘密", Entropy);

            Assert.NotEqual("secret 秘密", cipher);
            Assert.NotEqual(cipher, SecureConnectionHelper.symmEncrypt("secret 秘密", Entropy));
            Assert.Equal("secret 秘密", SecureConnectionHelper.symmDecrypt(cipher, Entropy));
        }

        [Fact]
        public void J25_SymmDecrypt_WithOtherEntropy_DoesNotGiveTheText()
        {
            string cipher = SecureConnectionHelper.symmEncrypt("secret text", Entropy);
            string other = "another application entropy, 32 bytes or more";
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
            string cipher = AES.AESEncrypt("hello 你好", key, key);

            Assert.NotNull(cipher);
            Assert.Equal("hello 你好", AES.AESDecrypt(cipher, key, key));
        }

        [Fact]
        public void J24_AES_ReturnNullForms_WhenDecryptionFails()
        {
            const string key = "1234567890123456";
            string cipher = AES.AESEncrypt("hello", true, key, key);
            const string otherKey = "6543210987654321";

            Assert.Null(AES.AESDecrypt(cipher, true, otherKey, otherKey));
            Assert.Equal("", AES.AESDecrypt(cipher, false, otherKey, otherKey));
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
            string longest = new string('x', 8192);
            Assert.Equal(longest, CompressString.Decompress(CompressString.Compress(longest)));
            Assert.Throws<ArgumentException>(() => CompressString.Compress(null));
            Assert.Throws<ArgumentException>(() => CompressString.Compress(longest + "x"));
        }
    }
}
