/*
 * Holds a mail subject and body template that Load and Save move to and from a file through
 * XMLHelper. The body is exposed as an XmlCDataSection node over a stored string.
 */
namespace BraraVik
{
    public class MailConent
    {
        private string _Body;
        private string _Subject;

        public static MailConent Load(string path)
        {
            MailConent config = (MailConent)XMLHelper.Deserialize(path, typeof(MailConent));
            return config;
        }

        public static void Save(string path, MailConent config)
        {
            XMLHelper.Serialize(path, config);
        }

        public System.Xml.XmlCDataSection Body
        {
            get
            {
                // A new document and node are built on every get; the setter keeps only the node's
                // text, never the node itself.
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                System.Xml.XmlCDataSection value = doc.CreateCDataSection(_Body);
                return value;
            }
            set
            {
                _Body = value.Value;
            }
        }
        public string Subject
        {
            get { return _Subject; }
            set { _Subject = value; }
        }
    }
}
