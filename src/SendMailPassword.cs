/*
 * Sends one HTML mail using the server, login and sender from MailConfig and the subject and body
 * templates from MailConent, with a 3000 millisecond timeout.
 */
using System.Net.Mail;

namespace BraraVik
{
    public class SendMailPassword
    {

        public static void Send(MailConfig config, MailConent content, string to, string userName, string password)
        {


            System.Net.NetworkCredential pwd = new System.Net.NetworkCredential();
            pwd.UserName = config.UserName;
            pwd.Password = config.Password;

            SmtpClient client = new SmtpClient();
            client.Host = config.Host;
            client.Port = config.Port;
            client.Credentials = pwd;

            MailMessage msg = new MailMessage();
            msg.From = new MailAddress(config.From);
            msg.To.Add(new MailAddress(to));
            msg.IsBodyHtml = true;
            // userName fills {0} and password fills {1} in both templates, so a literal brace in a
            // template must be doubled or Format throws.
            msg.Body = string.Format(content.Body.Data, userName, password);
            msg.Subject = string.Format(content.Subject, userName, password);
            client.Timeout = 3000;
            client.Send(msg);
        }


    }
}
