/*
 * Tests XMLHelper loading into XmlDocument, DataSet and DataTable, XML serialization of
 * ColumnMapping and the mail classes to files and strings, MCombo's JSON property names, and
 * XSLHelper transforms with extension objects. Files go under FileTests.TempDir(), and Books is
 * the shared two-book input. The transform results are read back with XMLHelper, through the
 * Titles helper where there are several results.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BraraVik.Tests
{
    public class XmlTests
    {
        /// <summary>
        /// There are two books; the second one's price of 2 is what the DataTable test reads back.
        /// </summary>
        const string Books = "<books><book><title>A</title><price>1</price></book><book><title>B</title><price>2</price></book></books>";

        [Fact]
        public void J13_LoadDocumentsAndTables()
        {
            string path = Path.Combine(FileTests.TempDir(), "books.xml");
            System.IO.File.WriteAllText(path, Books);

            Assert.Equal("B", XMLHelper.LoadDocFromString(Books).SelectSingleNode("/books/book[2]/title").InnerText);
            Assert.Equal(2, XMLHelper.LoadDocFromFile(path).SelectNodes("//book").Count);
            // The DataSet gets a table for the repeated element, and its first table is "book".
            Assert.Equal("book", XMLHelper.LoadForDataSet(path).Tables[0].TableName);
            DataTable table = XMLHelper.LoadForDataTable(path, "book");
            Assert.Equal(2, table.Rows.Count);
            // Without a schema the columns hold strings, so the price is "2"; a table name that
            // does not exist gives null.
            Assert.Equal("2", table.Rows[1]["price"]);
            Assert.Null(XMLHelper.LoadForDataTable(path, "none"));
        }

        [Fact]
        public void J13_SerializeAndDeserialize()
        {
            string path = Path.Combine(FileTests.TempDir(), "mapping.xml");
            // MappingKey must be left out of both the file and the string, so it comes back null;
            // FuzzyMatchList round-trips as a list.
            var mapping = new ColumnMapping
            {
                ColumnName = "Name",
                DisplayName = "名称",
                Required = true,
                TypeName = "string",
                MappingKey = "secret key",
                FuzzyMatchList = new List<string> { "name", "title" }
            };

            XMLHelper.Serialize(path, mapping);
            string written = System.IO.File.ReadAllText(path);
            string text = XMLHelper.SerializeToString(mapping);
            var fromFile = XMLHelper.Deserialize<ColumnMapping>(path);
            var fromText = XMLHelper.DeserializeFromString<ColumnMapping>(text);

            Assert.Contains("<DisplayName>名称</DisplayName>", written);
            Assert.DoesNotContain("MappingKey", written);
            Assert.DoesNotContain("secret key", text);
            Assert.Equal("名称", fromFile.DisplayName);
            Assert.Null(fromFile.MappingKey);
            Assert.Equal(new[] { "name", "title" }, fromFile.FuzzyMatchList);
            Assert.True(fromText.Required);
            // A missing file gives null rather than an exception, and serializing null gives a
            // null string.
            Assert.Null(XMLHelper.Deserialize(path + ".missing", typeof(ColumnMapping)));
            Assert.Null(XMLHelper.SerializeToString(null));
        }

        [Fact]
        public void J13_MailConfigAndContent_SaveAndLoad()
        {
            string dir = FileTests.TempDir();
            // Port and Password are written and read back as plain values.
            MailConfig.Save(Path.Combine(dir, "config.xml"), new MailConfig { Host = "127.0.0.1", Port = 2525, From = "a@example.com", UserName = "u", Password = "p" });
            var content = new MailConent { Subject = "Hi {0}" };
            // As a CDATA section, the markup and the & are stored unescaped, and Data gives the
            // raw text back.
            content.Body = new System.Xml.XmlDocument().CreateCDataSection("<b>{0}</b> & {1}");
            MailConent.Save(Path.Combine(dir, "content.xml"), content);

            MailConfig config = MailConfig.Load(Path.Combine(dir, "config.xml"));
            MailConent loaded = MailConent.Load(Path.Combine(dir, "content.xml"));

            Assert.Equal(2525, config.Port);
            Assert.Equal("p", config.Password);
            Assert.Contains("<![CDATA[<b>{0}</b> & {1}]]>", System.IO.File.ReadAllText(Path.Combine(dir, "content.xml")));
            Assert.Equal("<b>{0}</b> & {1}", loaded.Body.Data);
            Assert.Equal("Hi {0}", loaded.Subject);
        }

        [Fact]
        public void J14_MCombo_JsonNames()
        {
            var combo = new MCombo { Id = "1", Text = "北京", JP = "bj", QP = "beijing", Selected = true };

            JObject json = JObject.Parse(JsonConvert.SerializeObject(combo));
            // The JSON uses lowercase names, and Id maps to "value".
            MCombo back = JsonConvert.DeserializeObject<MCombo>("{\"value\":\"2\",\"text\":\"t\",\"jp\":\"j\",\"qp\":\"q\",\"selected\":true}");

            // The properties come out in a fixed order: value, text, jp, qp, selected.
            Assert.Equal(new[] { "value", "text", "jp", "qp", "selected" }, json.Properties().Select(p => p.Name));
            Assert.Equal("北京", (string)json["text"]);
            Assert.Equal("2", back.Id);
            Assert.True(back.Selected);
        }

        /// <summary>
        /// The stylesheet binds prefix g to the URI 'Greeter', so g:Hello only resolves if XslTrans
        /// registers this object under that URI.
        /// </summary>
        public class Greeter
        {
            public string Hello(string name)
            {
                return "Hello " + name;
            }
        }

        /// <summary>
        /// exclude-result-prefixes keeps the g namespace declaration off the output elements.
        /// </summary>
        const string Xsl = @"<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform' xmlns:g='Greeter' exclude-result-prefixes='g'>
  <xsl:template match='/books'><titles><xsl:for-each select='book'><t><xsl:value-of select='g:Hello(title)'/></t></xsl:for-each></titles></xsl:template>
</xsl:stylesheet>";

        const string PlainXsl = @"<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>
  <xsl:template match='/books'><count><xsl:value-of select='count(book)'/></count></xsl:template>
</xsl:stylesheet>";

        [Fact]
        public void J15_XslTrans_PairsWithExtensionObject()
        {
            string dir = FileTests.TempDir();
            string xsl = Path.Combine(dir, "titles.xsl");
            System.IO.File.WriteAllText(xsl, Xsl);
            System.IO.File.WriteAllText(Path.Combine(dir, "one.xml"), Books);
            System.IO.File.WriteAllText(Path.Combine(dir, "two.xml"), "<books><book><title>C</title></book></books>");

            // After the stylesheet and the extension objects, the arguments come as input and
            // output pairs, and each pair is transformed on its own.
            XSLHelper.XslTrans(xsl, new List<object> { new Greeter() },
                Path.Combine(dir, "one.xml"), Path.Combine(dir, "one.out"),
                Path.Combine(dir, "two.xml"), Path.Combine(dir, "two.out"));

            Assert.Equal(new[] { "Hello A", "Hello B" }, Titles(Path.Combine(dir, "one.out")));
            Assert.Equal(new[] { "Hello C" }, Titles(Path.Combine(dir, "two.out")));
            // Reader and writer are closed: Mono refuses an exclusive open of a file still open.
            using (System.IO.File.Open(Path.Combine(dir, "two.xml"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            using (System.IO.File.Open(Path.Combine(dir, "two.out"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }
        }

        [Fact]
        public void J15_XslTrans_DefaultPair()
        {
            string dir = FileTests.TempDir();
            string xsl = Path.Combine(dir, "books.xsl");
            System.IO.File.WriteAllText(xsl, PlainXsl);
            System.IO.File.WriteAllText(Path.Combine(dir, "books.xml"), Books);

            // Given only the stylesheet, the transform reads books.xml from the same folder and
            // writes books.txt there.
            XSLHelper.XslTrans(xsl);

            // count(book) over the two books gives "2".
            Assert.Equal("2", XMLHelper.LoadDocFromFile(Path.Combine(dir, "books.txt")).DocumentElement.InnerText);
        }

        /// <summary>
        /// Returns the text of each /titles/t element in document order.
        /// </summary>
        static string[] Titles(string path)
        {
            return XMLHelper.LoadDocFromFile(path).SelectNodes("/titles/t").Cast<System.Xml.XmlNode>().Select(n => n.InnerText).ToArray();
        }
    }
}
