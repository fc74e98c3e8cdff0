/*
 * Loads XML into an XmlDocument or a DataSet, and converts objects to and from XML with
 * XmlSerializer, through either files or strings. Every serialization goes through the private
 * Serialize, which writes indented UTF-8 with an XML declaration and no default namespace
 * declarations. Deserialize returns null for a missing file, while the other loaders let I/O and
 * parse errors propagate.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace BraraVik
{
    public class XMLHelper
    {
        /// <summary>
        /// Document加载Xml文件
        /// </summary>
        /// <param name="path">path必须存在否则会exception</param>
        /// <returns></returns>
        public static XmlDocument LoadDocFromFile(string path)
        {
            // The whole file is read as UTF-8 text and parsed from the string, so an encoding
            // named in the XML declaration does not change how the bytes are decoded.
            string xmlFileStr = System.IO.File.ReadAllText(path, Encoding.UTF8);
            XmlDocument doc = LoadDocFromString(xmlFileStr);
            return doc;
        }

        /// <summary>
        /// Document加载xml字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static XmlDocument LoadDocFromString(string str)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources the document references, such as a DTD, are not
            // fetched while loading.
            doc.XmlResolver = null;
            doc.LoadXml(str);
            return doc;
        }


        /// <summary>
        /// 使用dataset读取xml文件
        /// </summary>
        /// <param name="fileName">path必须存在否则会exception</param>
        /// <returns></returns>
        public static DataSet LoadForDataSet(string fileName)
        {
            DataSet ds = new DataSet();
            // ReadXml infers tables and columns from the document's structure when the document
            // carries no schema.
            ds.ReadXml(fileName);
            return ds;
        }

        /// <summary>
        /// 使用dataset读取xml文件
        /// </summary>
        /// <param name="fileName">path必须存在否则会exception</param>
        /// <param name="tableName">table名</param>
        /// <returns></returns>
        public static DataTable LoadForDataTable(string fileName, string tableName)
        {
            DataSet ds = LoadForDataSet(fileName);
            // Tables[tableName] returns null when the file produced no table of that name.
            return ds.Tables[tableName];
        }



        /// <summary>
        /// 反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static T Deserialize<T>(string filePath)
        {
            // For a missing file the inner call returns null, and for a value type T the cast then
            // throws NullReferenceException.
            return (T)Deserialize(filePath, typeof(T));
        }


        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static object Deserialize(string filePath, Type t)
        {
            // A missing file gives null instead of an exception; a file that exists but does not
            // match type t still throws from Deserialize.
            if (!System.IO.File.Exists(filePath))
            {
                return null;
            }
            FileStream stream = null;
            object result = null;
            try
            {
                // FileShare.ReadWrite lets the file be read while another process has it open for
                // writing.
                stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                XmlSerializer xmlSerializer = new XmlSerializer(t);
                result = xmlSerializer.Deserialize(stream);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// 反序列化为对象，将xml字符串序列化为对象
        /// </summary>
        /// <param name="str">xml字符串</param>
        /// <param name="t">序列化的类型</param>
        /// <returns></returns>
        public static object DeserializeFromString(string str, Type t)
        {
            MemoryStream stream = null;
            object result = null;
            try
            {
                byte[] buff = Encoding.UTF8.GetBytes(str);
                stream = new MemoryStream(buff);
                XmlSerializer xmlSerializer = new XmlSerializer(t);
                result = xmlSerializer.Deserialize(stream);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// 反序列化为对象，将xml字符串序列化为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="str">xml字符串</param>
        /// <returns>一个指定类型的对象</returns>
        public static T DeserializeFromString<T>(string str)
        {
            return (T)DeserializeFromString(str, typeof(T));
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="obj"></param>
        public static void Serialize(string filePath, object obj)
        {
            // A null obj throws here, whereas SerializeToString returns null for it.
            Type t = obj.GetType();
            MemoryStream stream = new MemoryStream();
            FileStream fileStrem = null;
            try
            {
                // The object is serialized into memory first, so the target file is created or
                // truncated only after serialization succeeds; a failure leaves an existing file
                // untouched.
                Serialize(obj, stream, t);
                // FileMode.Create replaces the contents of any existing file.
                fileStrem = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                byte[] buff = stream.ToArray();
                fileStrem.Write(buff, 0, buff.Length);
            }
            finally
            {
                if (fileStrem != null)
                {
                    fileStrem.Close();
                }
            }
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        /// <returns></returns>
        public static string SerializeToString(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            string result = null;
            using (MemoryStream stream = new MemoryStream())
            {
                Type type = obj.GetType();
                Serialize(obj, stream, type);
                // The stream is rewound before reading, and StreamReader detects and drops any
                // UTF-8 byte-order mark at the start.
                stream.Position = 0;
                StreamReader reader = new StreamReader(stream);
                result = reader.ReadToEnd();
            }
            return result;
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="stream">流</param>
        /// <param name="type">类型</param>
        private static void Serialize(object obj, Stream stream, Type type)
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding the
            // default xsi and xsd namespace declarations to the root element.
            ns.Add("", "");
            XmlWriterSettings setting = new XmlWriterSettings();
            setting.Encoding = Encoding.UTF8;
            setting.Indent = true;
            setting.NewLineOnAttributes = false;
            setting.OmitXmlDeclaration = false;
            // The writer is not closed here, so the caller's stream stays open for ToArray or
            // reading.
            XmlWriter writer = XmlWriter.Create(stream, setting);
            XmlSerializer xml = new XmlSerializer(type);
            xml.Serialize(writer, obj, ns);
        }
    }
}
