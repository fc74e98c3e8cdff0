/*
 * Applies one XSLT stylesheet to XML files. The stylesheet is loaded once; then each source and
 * destination pair is transformed, with writer settings copied from the stylesheet's xsl:output.
 * Optional objects are exposed to the stylesheet as extension objects, one for each type name.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml.Xsl;
using System.Xml;
using System.IO;

namespace BraraVik
{
    public class XSLHelper
    {
        public static void XslTrans(string xslPath, params string[] paths)
        {
            XslTrans(xslPath, null, paths);
        }

        /// <param name="listObj">向xslt中暴露对象，参数名对象类型名称</param>
        public static void XslTrans(string xslPath, List<object> listObj, params string[] paths)
        {
            if (paths.Length == 0)
            {
                // With no paths, the source is the stylesheet path with .xml and the destination
                // the same path with .txt, e.g. "report.xsl" reads "report.xml" and writes
                // "report.txt".
                paths = new string[2];
                //默认生成和xslt同名的xml和text（txt）
                paths[0] = Path.ChangeExtension(xslPath, ".xml");
                paths[1] = Path.ChangeExtension(xslPath, ".txt");
            }
            XslCompiledTransform transform = new XslCompiledTransform();
            // TrustedXslt turns on the document() function and embedded script, and XmlUrlResolver
            // resolves includes and imports from files.
            XsltSettings settings = XsltSettings.TrustedXslt;
            XmlResolver resolver = new XmlUrlResolver();
            transform.Load(xslPath, settings, resolver);

            // The paths are read as source, destination pairs. An odd count throws
            // IndexOutOfRangeException on the last item.
            for (int i = 0; i < paths.Length; i += 2)
            {
                string src = paths[i];
                string dest = paths[i + 1];
                XmlReader xsrc = XmlReader.Create(src);
                XmlWriterSettings xwsettings = new XmlWriterSettings();
                // Encoding, indentation and the XML declaration follow the stylesheet's xsl:output
                // settings.
                xwsettings.Encoding = transform.OutputSettings.Encoding;
                xwsettings.Indent = transform.OutputSettings.Indent;
                xwsettings.ConformanceLevel = ConformanceLevel.Document;
                xwsettings.OmitXmlDeclaration = transform.OutputSettings.OmitXmlDeclaration;
                XmlWriter xdest = XmlWriter.Create(dest, xwsettings);

                XsltArgumentList arg = new XsltArgumentList();
                if (listObj != null)
                {
                    foreach (var item in listObj)
                    {
                        // The namespace URI is the object's class name, so two objects of the same
                        // type name make AddExtensionObject throw ArgumentException.
                        arg.AddExtensionObject(item.GetType().Name, item);
                    }
                }

                // Reader and writer are disposed after each pair, which flushes that destination
                // file before the next pair starts.
                using (xsrc)
                using (xdest)
                    transform.Transform(xsrc, arg, xdest);
            }
        }
    }
}
