using Xunit;

namespace BraraVik.Tests
{
    public class StringTests
    {
        [Fact]
        public void J5_GetMinString_CutsToTheWidth()
        {
            Assert.Equal("a...", StringHelper.GetMinString("abcdef", 4));
            // Chinese characters count double: "ab中文" is 6 wide, so 中文 give way to "...".
            Assert.Equal("ab...", StringHelper.GetMinString("ab中文字", 6));
            Assert.Equal("...", StringHelper.GetMinString("中文字", 5));
            Assert.Equal("abcdef", StringHelper.GetMinString("abcdef", 6));
            Assert.Equal("中文", StringHelper.GetMinString("中文", 4));
        }
    }
}
