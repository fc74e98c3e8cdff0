using System.IO;
using System.Net;
using System.Net.Sockets;
using BraraVik.Net;
using Xunit;

namespace BraraVik.Tests
{
    public class MailTests
    {
        static int ClosedPort()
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
            log4net.LogManager.Flush(1000);
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        [Fact]
        public void J29_SendGmail_ToClosedPort_ReturnsFalseAndLogs()
        {
            bool sent = SendMail2.SendGmail("127.0.0.1", ClosedPort(), "from@example.com", "From", "to@example.com", "To",
                "pw", "closed port subject", "body", null);

            Assert.False(sent);
            Assert.Contains("发送邮件失败", Log4netLog());
        }
    }
}
