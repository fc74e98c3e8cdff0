/*
 * Runs the mail senders against a local SMTP server process that the SmtpServer fixture starts
 * once for the test class and stops when the class is done. The server writes each message it
 * receives as a JSON file. Received polls for those files by subject, and the tests check envelope
 * recipients, headers, body, TLS and login flags. Failure paths are checked through return values,
 * exceptions and the log4net log file.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using BraraVik.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BraraVik.Tests
{
    /// <summary>
    /// Runs tests/smtp_server.py (python3-aiosmtpd) on 127.0.0.1 for the mail tests.
    /// </summary>
    public sealed class SmtpServer : IDisposable
    {
        public const string User = "sender@example.com", Password = "right password";
        /// <summary>
        /// Chosen when the fixture is built and passed to the script, so each run listens on a
        /// newly picked port.
        /// </summary>
        public readonly int Port = MailTests.FreePort();
        readonly string folder = FileTests.TempDir();
        readonly Process process;

        public SmtpServer()
        {
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "smtp_server.py");
            // Passes the script path, port, message folder, user and password, each quoted so that
            // paths with spaces survive.
            var start = new ProcessStartInfo("/usr/bin/python3", string.Format("\"{0}\" {1} \"{2}\" \"{3}\" \"{4}\"", script, Port, folder, User, Password))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            process = Process.Start(start);
            // Blocks until the script's first output line; anything other than "ready", including
            // end of output, stops the fixture.
            if (process.StandardOutput.ReadLine() != "ready")
                throw new InvalidOperationException("the SMTP server did not start");
        }

        /// <summary>
        /// The message received with this subject, as the server decoded it.
        /// </summary>
        public JObject Received(string subject)
        {
            // Polls up to 100 times at 100 ms, about ten seconds, and reads every JSON file in
            // each round until one has this subject.
            for (int i = 0; i < 100; i++)
            {
                foreach (string file in Directory.GetFiles(folder, "*.json"))
                {
                    JObject message = JObject.Parse(System.IO.File.ReadAllText(file));
                    if ((string)message["subject"] == subject)
                        return message;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("no message " + subject);
        }

        public void Dispose()
        {
            // Closing standard input is the stop signal given to the script, which is killed if it
            // has not exited within five seconds.
            process.StandardInput.Close();
            if (!process.WaitForExit(5000))
                process.Kill();
        }
    }

    public class MailTests : IClassFixture<SmtpServer>
    {
        readonly SmtpServer server;

        public MailTests(SmtpServer server)
        {
            this.server = server;
        }

        /// <summary>
        /// Binding to port 0 lets the system pick a free port, which is then released for the
        /// caller to use.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static string Log4netLog()
        {
            string path = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Logs", "log4net.txt");
            // Flushing puts entries from the call just made on disk, and FileShare.ReadWrite lets
            // the file open while log4net still has it open for writing.
            log4net.LogManager.Flush(1000);
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        static string[] Recipients(JObject message)
        {
            // Sorting the envelope recipients makes the order the server saw them irrelevant; Bcc
            // addresses appear here but not in the headers.
            return message["rcpt"].Select(r => (string)r).OrderBy(r => r).ToArray();
        }

        [Fact]
        public void J28_BuildAndSendMail()
        {
            // The helper sets the host and credentials, and the port is switched to the fixture's
            // afterwards.
            SmtpClient client = SendMail2.MailSmtpServer("127.0.0.1", SmtpServer.User, SmtpServer.Password);
            client.Port = server.Port;

            // A semicolon-separated To list plus a Cc gives three envelope recipients.
            SendMail2.SendMail(client, SendMail2.MailMessage2("from@example.com", "发件人", "a@example.com;b@example.com", "J28 两人", "<b>正文</b>", "cc@example.com"));
            SendMail2.SendMail(client, SendMail2.MailMessage("from@example.com", "c@example.com", "J28 bcc", "body", new[] { "cc@example.com" }, "bcc@example.com"));
            Assert.True(SendMail2.SendMailR(client, SendMail2.MailMessage("from@example.com", "d@example.com", "J28 R", "r")));

            JObject two = server.Received("J28 两人");
            Assert.Equal(new[] { "a@example.com", "b@example.com", "cc@example.com" }, Recipients(two));
            Assert.Contains("<b>正文</b>", (string)two["body"]);
            Assert.Contains("cc@example.com", (string)two["cc"]);
            JObject bcc = server.Received("J28 bcc");
            Assert.Equal(new[] { "bcc@example.com", "c@example.com", "cc@example.com" }, Recipients(bcc));
            // The Bcc address is delivered but appears in neither the To nor the Cc header.
            Assert.DoesNotContain("bcc@example.com", (string)bcc["to"] + (string)bcc["cc"]);
            Assert.Equal(new[] { "d@example.com" }, Recipients(server.Received("J28 R")));
        }

        [Fact]
        public void J28_SendToClosedPort()
        {
            SmtpClient client = SendMail2.MailSmtpServer("127.0.0.1", "u", "p");
            client.Port = FreePort();
            MailMessage message = SendMail2.MailMessage("from@example.com", "to@example.com", "s", "b");

            // On a closed port SendMailR reports false, while SendMail lets SmtpException through.
            Assert.False(SendMail2.SendMailR(client, message));
            Assert.Throws<SmtpException>(() => SendMail2.SendMail(client, message));
            Assert.Throws<FormatException>(() => SendMail2.MailMessage2("from@example.com", "f", "not an address", "s", "b"));
            // Empty entries between semicolons are skipped, which leaves two recipients.
            Assert.Equal(2, SendMail2.MailMessage2("from@example.com", "f", "a@example.com;;b@example.com;", "s", "b").To.Count);
        }

        [Fact]
        public void J29_SendGmail_OverStartTlsWithLogin()
        {
            RemoteCertificateValidationCallback previous = ServicePointManager.ServerCertificateValidationCallback;
            // The callback is process-wide, so it is restored in finally; while it is set, the
            // local server's certificate passes validation for the STARTTLS session.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
            try
            {
                Assert.True(SendMail2.SendGmail("127.0.0.1", server.Port, SmtpServer.User, "Sender", "to@example.com", "To",
                    SmtpServer.Password, "J29 sent", "<p>gmail</p>", new[] { "cc@example.com" }, "bcc@example.com"));
                // The server refuses the wrong password, so SendGmail returns false and logs the
                // failure text checked below.
                Assert.False(SendMail2.SendGmail("127.0.0.1", server.Port, SmtpServer.User, "Sender", "to@example.com", "To",
                    "wrong password", "J29 refused", "body", null));
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = previous;
            }

            JObject sent = server.Received("J29 sent");
            // The script records whether the session switched to TLS and logged in.
            Assert.True((bool)sent["tls"]);
            Assert.True((bool)sent["auth"]);
            Assert.Equal(new[] { "bcc@example.com", "cc@example.com", "to@example.com" }, Recipients(sent));
            Assert.Contains("<p>gmail</p>", (string)sent["body"]);
            Assert.Contains("发送邮件失败", Log4netLog());
        }

        [Fact]
        public void J29_SendGmail_ToClosedPort_ReturnsFalseAndLogs()
        {
            bool sent = SendMail2.SendGmail("127.0.0.1", FreePort(), "from@example.com", "From", "to@example.com", "To",
                "pw", "closed port subject", "body", null);

            Assert.False(sent);
            Assert.Contains("发送邮件失败", Log4netLog());
        }

        [Fact]
        public void J30_SendEpaper()
        {
            var bcc = new DataTable();
            bcc.Columns.Add("Email");
            bcc.Rows.Add("r1@example.com");
            bcc.Rows.Add("bad address");
            bcc.Rows.Add("r2@example.com");

            SendEpaper.Send("news@example.com", "News", "x@example.com,y@example.com", "J30 send", "127.0.0.1", server.Port, "u", "p", "<h1>报</h1>", false);
            SendEpaper.SendByBcc("news@example.com", "News", "news@example.com", bcc, "J30 bcc", "127.0.0.1", server.Port, "u", "p", "<h1>报</h1>", false);

            JObject sent = server.Received("J30 send");
            Assert.Equal(new[] { "x@example.com", "y@example.com" }, Recipients(sent));
            Assert.Contains("<h1>报</h1>", (string)sent["body"]);
            JObject byBcc = server.Received("J30 bcc");
            Assert.Equal(new[] { "news@example.com", "r1@example.com", "r2@example.com" }, Recipients(byBcc));
            Assert.DoesNotContain("r1@example.com", (string)byBcc["to"]);
            // The invalid row is skipped and logged, and the other two addresses still receive the
            // message.
            Assert.Contains("不合法的电子邮件地址：bad address", Log4netLog());
        }

        [Fact]
        public void J31_SendMailPassword_FillsTheTemplates()
        {
            var config = new MailConfig { Host = "127.0.0.1", Port = server.Port, From = "admin@example.com", UserName = "u", Password = "p" };
            var content = new MailConent { Subject = "J31 {0}" };
            // The body template sits in a CDATA section: {0} takes the name and {1} the password,
            // and the subject's {0} also takes the name.
            content.Body = new System.Xml.XmlDocument().CreateCDataSection("<p>{0}: {1}</p>");

            SendMailPassword.Send(config, content, "user@example.com", "张三", "s3cret");

            JObject sent = server.Received("J31 张三");
            Assert.Equal(new[] { "user@example.com" }, Recipients(sent));
            Assert.Contains("<p>张三: s3cret</p>", (string)sent["body"]);
        }
    }
}
