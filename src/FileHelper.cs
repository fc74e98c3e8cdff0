/*
 * Static helpers for reading and writing text files, fetching text from a URL, listing a folder as
 * DataTable rows, saving bytes, and round-tripping a string through the BinaryWriter format.
 * Encodings are chosen by name through Encoding.GetEncoding, which throws ArgumentException for an
 * unknown name.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;

namespace BraraVik
{
    /// <summary>
    /// 读取文件
    /// </summary>
    public static class FileHelper
    {
        #region 读取硬盘文件

        /// <summary>
        /// 读取硬盘文件
        /// </summary>
        public static string ReadFile(string strFilePath, string strEncodingName)
        {
            string strResult = string.Empty;
            // The encoding name is given as text, e.g. "utf-8". The reader is closed in finally,
            // so the file handle is released even if ReadToEnd throws.
            System.IO.StreamReader myFile = new System.IO.StreamReader(strFilePath, System.Text.Encoding.GetEncoding(strEncodingName));
            try
            {
                strResult = myFile.ReadToEnd();
            }
            finally
            {
                myFile.Close();
            }
            return strResult;
        }

        #endregion

        #region 读取网站文件

        /// <summary>
        /// 读取网站文件
        /// </summary>
        public static string ReadUrlFile(string strFilePath, string strEncodingName)
        {
            string strResult = string.Empty;
            // WebRequest.Create picks a handler by URI scheme. For HTTP, GetResponse throws
            // WebException on error status codes. Closing the reader below also closes the
            // response stream.
            System.Net.WebRequest req = System.Net.WebRequest.Create(strFilePath);

            System.Net.WebResponse res = req.GetResponse();

            System.IO.Stream resStream = res.GetResponseStream();

            System.IO.StreamReader sr = new System.IO.StreamReader(resStream, System.Text.Encoding.GetEncoding(strEncodingName));

            try
            {
                strResult = sr.ReadToEnd();
            }
            finally
            {
                sr.Close();
            }
            return strResult;
        }
        #endregion

        #region 写硬盘文件

        /// <summary>
        /// 写硬盘文件
        /// </summary>
        public static void WriteFile(string strHtml, string strDestinationFilePath, string strEncodingName)
        {
            // With append set to false, an existing file is truncated and a missing one is
            // created; the parent folder must already exist.
            StreamWriter sw = new StreamWriter(strDestinationFilePath, false, System.Text.Encoding.GetEncoding(strEncodingName));
            try
            {
                sw.Write(strHtml);
                sw.Flush();
            }
            finally
            {
                sw.Close();
            }
        }
        #endregion

        #region 获取文件列表

        /// <summary>
        /// 读取静态文件列表
        /// </summary>
        public static DataTable ReadlFileList(DirectoryInfo dirName)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("fileName", typeof(string));
            foreach (FileInfo fi in dirName.GetFiles("*"))
            {
                // IndexOf finds the first dot, so "a.b.txt" gives "a" and a name with no dot is
                // kept whole. Only files are listed, not subfolders.
                int dotIndex = fi.Name.IndexOf(".");
                string filename = dotIndex < 0 ? fi.Name : fi.Name.Substring(0, dotIndex);
                dt.Rows.Add(filename);
            }
            return dt;
        }


        /// <summary>
        /// 得到文件的信息
        /// </summary>
        public static DataTable GetFileInfo(DirectoryInfo dirName)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("fileName", typeof(string));
            dt.Columns.Add("fileLength", typeof(string));
            dt.Columns.Add("fileType", typeof(string));
            dt.Columns.Add("lastWriteTime", typeof(string));
            dt.Columns.Add("filepath", typeof(string));

            foreach (FileInfo fi in dirName.GetFiles("*"))
            {
                string fileName = fi.Name;
                // Sizes divide by 1000, not 1024, and "0.#" keeps at most one decimal: 1536 bytes
                // gives "1.5Kb" and 0 bytes gives "0Kb".
                string fileLength = (fi.Length / 1000.0).ToString("0.#") + "Kb";
                // LastIndexOf gives -1 when there is no dot, so fileIndex becomes 0 and the whole
                // name is the type, e.g. "README" gives "README文件". "a.tar.gz" gives "gz文件".
                int fileIndex = fi.Name.LastIndexOf(".") + 1;
                string fileType = fi.Name.Substring(fileIndex, fi.Name.Length - fileIndex) + "文件";
                string lastWriteTime = fi.LastWriteTime.ToString();
                string filepath = fi.FullName;
                dt.Rows.Add(fileName, fileLength, fileType, lastWriteTime, filepath);
            }
            // Folder rows follow the file rows in the same table, and the length column holds only
            // the count of files directly inside each folder.
            foreach (DirectoryInfo di in dirName.GetDirectories("*"))
            {
                string fileName = di.Name;
                string fileLength = di.GetFiles("*").Length.ToString() + "个文件";
                string fileType = "文件夹";
                string lastWriteTime = di.LastWriteTime.ToString();
                string filepath = di.FullName;
                dt.Rows.Add(fileName, fileLength, fileType, lastWriteTime, filepath);
            }
            return dt;
        }

        /// <summary>
        /// 创建文件
        /// </summary>
        /// <param name="path">文件名</param>
        /// <param name="fileValue">文件内容</param>
        public static bool CreateFile(string path, string fileValue)
        {
            // Encoding.UTF8 makes the writer emit a byte order mark. Errors from opening the path
            // come from this constructor, before the try; only failures in Write or Flush return
            // false.
            StreamWriter sw = new StreamWriter(path, false, System.Text.Encoding.UTF8);
            try
            {
                sw.Write(fileValue);
                sw.Flush();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                sw.Close();
            }
        }

        public static bool SaveFile(string path, byte[] byteArray)
        {
            try
            {
                // FileMode.Create overwrites an existing file. Any exception, including a null
                // array, ends as false.
                using (FileStream fs = System.IO.File.Open(path, FileMode.Create))
                    fs.Write(byteArray, 0, byteArray.Length);
                return true;
            }
            catch (Exception)
            {

                return false;
            }

        }


        /// <summary>
        /// 字符串 转 字节
        /// </summary>
        public static byte[] StringToBytes(string strSource)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            // BinaryWriter writes a 7-bit-encoded length prefix followed by the UTF-8 bytes.
            // GetBuffer returns the whole internal buffer, which can be longer than the data
            // written; BytesToString reads only the prefixed length, so any trailing bytes are
            // ignored.
            bw.Write(strSource);
            byte[] bytResult = ms.GetBuffer();
            return bytResult;
        }

        /// <summary>
        /// 字节 转 字符串
        /// </summary>
        public static string BytesToString(byte[] bytData)
        {
            MemoryStream ms = new MemoryStream(bytData);
            BinaryReader br = new BinaryReader(ms);
            // This reads the length prefix and then exactly that many bytes, so the input must
            // come from the BinaryWriter format above.
            string strResult = br.ReadString();
            return strResult;
        }


        #endregion
    }
}
