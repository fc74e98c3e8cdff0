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
    }
}
