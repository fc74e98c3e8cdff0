/*
 * Shrinks a string by taking its UTF-16 bytes, compressing them with Deflate and returning Base64,
 * and restores it by the reverse path. Compress accepts at most 8192 characters, and Decompress
 * reads at most 16640 bytes of output, which is enough for 8192 UTF-16 characters.
 */
using System.IO;
using System.IO.Compression;
using System.Text;


namespace BraraVik.Security
{
    public class CompressString
    {
        // 压缩函数
        // strSource为压缩的字符串
        // 返回值也为字符串
        public static string Compress(string strSource)
        {
            if (strSource == null || strSource.Length > 8192)
                throw new System.ArgumentException("字符串为空或长度太大！");

            // Encoding.Unicode is UTF-16 little endian with two bytes per character, so 8192
            // characters become 16384 bytes.
            Encoding ec = Encoding.Unicode;
            byte[] inArray = ec.GetBytes(strSource);
            MemoryStream ms = new MemoryStream();
    
            // leaveOpen is true, so closing the DeflateStream, which writes its final block,
            // leaves ms open for ToArray.
            DeflateStream ds = new DeflateStream(ms, System.IO.Compression.CompressionMode.Compress, true);
            ds.Write(inArray, 0, inArray.Length);
            ds.Close();
            inArray = ms.ToArray();
            ms.Close();

            return System.Convert.ToBase64String(inArray);
        }


        // 解压函数
        // strSource为要解压的字符串
        // 返回值也为字符串
        public static string Decompress(string strSource)
        {
            byte[] inArray = System.Convert.FromBase64String(strSource);
            MemoryStream ms = new MemoryStream();
            ms.Write(inArray, 0, inArray.Length);
            ms.Position = 0;
            DeflateStream ds = new DeflateStream(ms, System.IO.Compression.CompressionMode.Decompress);
            ds.Flush();

            // The buffer caps the output at 16640 bytes, above the 16384 bytes that a maximal
            // Compress input yields. The loop reads until the buffer is full or the stream ends;
            // any data beyond the cap is not read.
            int _count = 16640;
            byte[] buffer = new byte[_count];
            int readByteCount = 0, read;
            while (readByteCount < _count && (read = ds.Read(buffer, readByteCount, _count - readByteCount)) > 0)
                readByteCount += read;
            ds.Close();

            // Only the bytes actually read are decoded; for example, "abc" decompresses to 6 bytes
            // and comes back as three characters.
            return Encoding.Unicode.GetString(buffer, 0, readByteCount);
        }
    }
}
