/*
 * Holds the SMTP host, port, sender address and login used to send mail. Load and Save move the
 * whole object to and from a file through XMLHelper, and SendMailPassword reads every property to
 * build its client and message.
 */
namespace BraraVik
{
    public class MailConfig
    {
        private string _Host;
        private int _Port;
        private string _From;
        private string _UserName;
        private string _Password;

        public static MailConfig Load(string path)
        {
            // The result of Deserialize is cast, so anything other than a MailConfig or null
            // throws InvalidCastException.
            MailConfig config = (MailConfig)XMLHelper.Deserialize(path, typeof(MailConfig));
            return config;
        }

        public static void Save(string path, MailConfig config)
        {
            XMLHelper.Serialize(path, config);
        }

        public string Host
        {
            get { return _Host; }
            set { _Host = value; }
        }

        public int Port
        {
            get { return _Port; }
            set { _Port = value; }
        }

        public string From
        {
            get { return _From; }
            set { _From = value; }
        }

        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }
    }
}
