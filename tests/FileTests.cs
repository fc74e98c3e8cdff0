/*
 * Checks the file helpers: writing and reading with a named encoding, creating and saving files,
 * listing folders as DataTables, reading a URL from a local one-shot HTTP server, searching by
 * extension and looking up content types. Each test works in its own folder from TempDir, so no
 * two tests share files.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using BraraVik.File;
using Xunit;

namespace BraraVik.Tests
{
    public class FileTests
    {
        public static string TempDir()
        {
            // The GUID in its 32-digit "N" form gives every call a new, empty folder under one
            // common root.
            string dir = Path.Combine(Path.GetTempPath(), "BraraVikTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void J9_WriteFileAndReadFile_ByEncodingName()
        {
            string dir = TempDir();
            string path = Path.Combine(dir, "page.html");

            FileHelper.WriteFile("<b>中文</b>", path, "gb2312");

            // The file must hold exactly the GB2312 bytes of the text, with nothing added.
            Assert.Equal(Encoding.GetEncoding("gb2312").GetBytes("<b>中文</b>"), System.IO.File.ReadAllBytes(path));
            Assert.Equal("<b>中文</b>", FileHelper.ReadFile(path, "gb2312"));
            // An unknown encoding name makes ReadFile throw ArgumentException.
            Assert.Throws<ArgumentException>(() => FileHelper.ReadFile(path, "no-such-encoding"));
        }

        [Fact]
        public void J9_CreateSaveAndList()
        {
            string dir = TempDir();
            Assert.True(FileHelper.CreateFile(Path.Combine(dir, "a.b.txt"), "text 文"));
            Assert.True(FileHelper.SaveFile(Path.Combine(dir, "data.bin"), new byte[1536]));
            // SaveFile returns false, and does not throw, when the target folder does not exist.
            Assert.False(FileHelper.SaveFile(Path.Combine(dir, "missing", "x.bin"), new byte[1]));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            System.IO.File.WriteAllText(Path.Combine(dir, "sub", "one"), "1");

            Assert.Equal("text 文", System.IO.File.ReadAllText(Path.Combine(dir, "a.b.txt")));
            // Lists only files, each name cut at its first dot, so a.b.txt gives "a"; the sub
            // folder does not appear.
            var names = FileHelper.ReadlFileList(new DirectoryInfo(dir)).Rows.Cast<DataRow>().Select(r => (string)r["fileName"]);
            Assert.Equal(new[] { "a", "data" }, names.OrderBy(n => n));

            DataTable info = FileHelper.GetFileInfo(new DirectoryInfo(dir));
            DataRow data = info.Select("fileName = 'data.bin'").Single();
            // 1536 bytes is 1.5 Kb, formatted under the current culture just as the expected
            // string is.
            Assert.Equal((1.5).ToString("0.#") + "Kb", data["fileLength"]);
            Assert.Equal("bin文件", data["fileType"]);
            // A folder's row holds its file count in fileLength and a folder label in fileType.
            DataRow sub = info.Select("fileName = 'sub'").Single();
            Assert.Equal("1个文件", sub["fileLength"]);
            Assert.Equal("文件夹", sub["fileType"]);

            byte[] bytes = FileHelper.StringToBytes("字节 bytes");
            Assert.Equal("字节 bytes", FileHelper.BytesToString(bytes));
        }

        [Fact]
        public void J10_ReadUrlFile_FromLocalServer()
        {
            int port = MailTests.FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var server = new Thread(() =>
            {
                // Answers one request and echoes its path with a non-ASCII word, so the utf-8
                // decoding is checked too.
                HttpListenerContext context = listener.GetContext();
                byte[] body = Encoding.UTF8.GetBytes("served " + context.Request.Url.AbsolutePath + " 网页");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            server.Start();
            try
            {
                Assert.Equal("served /page.html 网页", FileHelper.ReadUrlFile("http://127.0.0.1:" + port + "/page.html", "utf-8"));
            }
            finally
            {
                // The bounded Join and Close in finally keep a failed read from leaving the test
                // blocked in GetContext.
                server.Join(5000);
                listener.Close();
            }
        }

        [Fact]
        public void J11_GetFilesByExt_WithExclusionsAndSubFolders()
        {
            string dir = TempDir();
            // A last segment containing a dot is treated as a file name, so only sub is created;
            // v1.2 becomes a folder because deep follows it.
            DirectoryHelper.CreateDir(Path.Combine(dir, "sub", "file.txt"));
            DirectoryHelper.CreateDir(Path.Combine(dir, "other"));
            DirectoryHelper.CreateDir(Path.Combine(dir, "v1.2", "deep"));
            Assert.True(Directory.Exists(Path.Combine(dir, "v1.2", "deep")));
            Assert.True(Directory.Exists(Path.Combine(dir, "sub")));
            Assert.False(Directory.Exists(Path.Combine(dir, "sub", "file.txt")));
            Assert.True(Directory.Exists(Path.Combine(dir, "other")));
            foreach (string name in new[] { "a.jpg", "b.png", "c.txt", "sub/d.jpg", "sub/d_thumb.jpg", "other/e.png" })
                System.IO.File.WriteAllText(Path.Combine(dir, name), "");

            // Extensions may be separated by ';' or '|', the "-thumb" entry excludes
            // sub/d_thumb.jpg, and false limits the search to the top folder.
            string[] all = DirectoryHelper.GetFilesByExt(dir, "jpg;png;-thumb");
            string[] top = DirectoryHelper.GetFilesByExt(dir, "jpg|png", false);

            // Relative paths with '/' separators, sorted, so the comparison holds on any platform.
            Func<string[], string[]> names = files => files.Select(f => f.Substring(dir.Length + 1).Replace('\\', '/')).OrderBy(f => f).ToArray();
            Assert.Equal(new[] { "a.jpg", "b.png", "other/e.png", "sub/d.jpg" }, names(all));
            Assert.Equal(new[] { "a.jpg", "b.png" }, names(top));
        }

        [Fact]
        public void J12_ContentTypeFromFilename()
        {
            // Only the last extension counts, and an unknown one gives image/jpeg.
            Assert.Equal("image/png", FileContentType.GetContentTypeFromFilename("up.load.png"));
            Assert.Equal("image/tiff", FileContentType.GetContentTypeFromFilename("scan.tif"));
            Assert.Equal("image/gif", FileContentType.GetContentTypeFromFilename("a.gif"));
            Assert.Equal("image/jpeg", FileContentType.GetContentTypeFromFilename("notes.xyz"));
        }
    }
}
