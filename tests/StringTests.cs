/*
 * Tests the string, math, random and naming helpers: width-limited truncation where Chinese
 * characters count double, joining, SQL word screening, right-hand splitting, DataTable emptiness,
 * Deflate decompression, rounding division, random picks and timestamp-based names. Each test
 * asserts exact results for small chosen inputs, null and empty ones included.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

namespace BraraVik.Tests
{
    public class StringTests
    {
        [Fact]
        public void J5_GetMinString_CutsToTheWidth()
        {
            // At width 4, one character is kept and then "...", so the result is 4 wide.
            Assert.Equal("a...", StringHelper.GetMinString("abcdef", 4));
            // Chinese characters count double: "ab中文" is 6 wide, so 中文 give way to "...".
            Assert.Equal("ab...", StringHelper.GetMinString("ab中文字", 6));
            Assert.Equal("...", StringHelper.GetMinString("中文字", 5));
            // Text that already fits the width comes back unchanged, with no "..."; "中文" is 4
            // wide, so it fits at width 4.
            Assert.Equal("abcdef", StringHelper.GetMinString("abcdef", 6));
            Assert.Equal("中文", StringHelper.GetMinString("中文", 4));
            // Less than three wide kept: all of it gives way to "...".
            Assert.Equal("...", StringHelper.GetMinString("abc", 2));
        }

        [Fact]
        public void J5_StringRules()
        {
            Assert.Equal("1,2,3", StringHelper.Join(new[] { 1, 2, 3 }));
            Assert.Equal("a|b", StringHelper.Join("|", new[] { "a", "b" }));
            Assert.Null(StringHelper.Join<int>(null));
            Assert.True(StringHelper.Compare("ABC", "abc"));
            Assert.False(StringHelper.Compare("abc", "abd"));
            // Each Chinese character counts as two: "ab汉" is 1 + 1 + 2 = 4. Null counts as 0.
            Assert.Equal(4, StringHelper.GetASCIILength("ab汉"));
            Assert.Equal(0, StringHelper.GetASCIILength(null));

            // False means a SQL word was flagged, such as "or" in "bread or butter" or the DROP
            // statement. "or" inside "order border" is not flagged, and neither is the empty
            // string.
            Assert.False(StringHelper.ProcessSqlStr("bread or butter"));
            Assert.False(StringHelper.ProcessSqlStr("1; DROP table x"));
            Assert.True(StringHelper.ProcessSqlStr("order border"));
            Assert.True(StringHelper.ProcessSqlStr(""));

            string left, right;
            // The last 2 characters go to right and the rest to left.
            StringHelper.GetStringRight("abcdef", 2, out left, out right);
            Assert.Equal("abcd", left);
            Assert.Equal("ef", right);

            Assert.True(StringHelper.DtIsNullOrEmpty(null));
            // A table that has columns but no rows still counts as empty.
            var dt = new DataTable();
            dt.Columns.Add("a");
            Assert.True(StringHelper.DtIsNullOrEmpty(dt));
            dt.Rows.Add("x");
            Assert.False(StringHelper.DtIsNullOrEmpty(dt));
        }

        [Fact]
        public void J5_Decompress_DeflateBytes()
        {
            string text = string.Concat(Enumerable.Repeat("deflate 压缩 ", 300));
            var ms = new MemoryStream();
            // leaveOpen true keeps ms usable after ds is disposed; disposing ds flushes the
            // compressed data, so ToArray has to come after the using block.
            using (var ds = new DeflateStream(ms, CompressionMode.Compress, true))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                ds.Write(bytes, 0, bytes.Length);
            }
            Assert.Equal(text, StringHelper.Decompress(ms.ToArray()));
        }

        [Fact]
        public void J6_IntoAmethod_RoundsAwayFromZero()
        {
            // 7 / 2 = 3.5 rounds to 4, and -3.5 rounds to -4; the exact 6 / 2 stays 3. The long
            // overload handles values beyond the int range.
            Assert.Equal(4, MathHelper.IntoAmethod(7, 2));
            Assert.Equal(-4, MathHelper.IntoAmethod(-7, 2));
            Assert.Equal(3, MathHelper.IntoAmethod(6, 2));
            Assert.Equal(5000000001L, MathHelper.IntoAmethod(10000000001L, 2L));
            Assert.Equal(-4L, MathHelper.IntoAmethod(-7L, 2L));
            Assert.Throws<DivideByZeroException>(() => MathHelper.IntoAmethod(1, 0));
        }

        /// <summary>
        /// Deriving from RandomObject supplies the Weight property that the list below sets.
        /// </summary>
        public class Item : RandomCommon.RandomObject
        {
            public int Id { get; set; }
        }

        [Fact]
        public void J7_Random()
        {
            string[] source = { "a", "b", "c" };
            // The result is 20 characters long, and each one is drawn from source.
            string random = RandomCommon.CreateRandom(source, 20);
            Assert.Equal(20, random.Length);
            Assert.All(random, c => Assert.Contains(c.ToString(), source));

            // Ids run 0 to 9 with weights from 0 to 900.
            var list = Enumerable.Range(0, 10).Select(i => new Item { Id = i, Weight = i * 100 }).ToList();
            List<Item> picked = RandomCommon.GetRandomList(list, 4);
            Assert.Equal(4, picked.Count);
            // Distinct compares references, so the four picks must be four different items.
            Assert.Equal(4, picked.Distinct().Count());
            Assert.All(picked, p => Assert.Contains(p, list));
            // When the count is 0 or covers the whole list, the same list instance comes back, not
            // a copy.
            Assert.Same(list, RandomCommon.GetRandomList(list, 10));
            Assert.Same(list, RandomCommon.GetRandomList(list, 0));
        }

        [Fact]
        public void J8_DateTimeNames()
        {
            // The calls are bracketed by two timestamps. The fixed-width digits sort like the
            // times they stand for, so an ordinal comparison checks that the name's first 14
            // characters fall between them.
            string before = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            string name = MineName.GetDateTimeName();
            string path = MineName.GetDateTimePath();
            string dir = MineName.GetDateTimeDir();
            string after = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);

            // The 14 timestamp digits are followed by 1 to 4 more characters.
            Assert.InRange(name.Length, 15, 18);
            Assert.True(string.CompareOrdinal(name.Substring(0, 14), before) >= 0);
            Assert.True(string.CompareOrdinal(name.Substring(0, 14), after) <= 0);
            // The directory is "yyyy/MM/dd/" with forward slashes, and the path adds a name with
            // the same length range to it.
            Assert.Equal(DateTime.Now.ToString("yyyy'/'MM'/'dd'/'", CultureInfo.InvariantCulture), dir);
            Assert.StartsWith(dir, path);
            Assert.InRange(path.Length - dir.Length, 15, 18);
        }
    }
}
