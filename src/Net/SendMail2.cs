/*
 * Builds SmtpClient and MailMessage objects and sends mail with them. A caller first gets a client
 * from MailSmtpServer and a message from one of the MailMessage overloads, then passes both to
 * SendMail, which lets failures propagate, or to SendMailR, which turns any failure into false.
 * SendGmail does all of these steps itself: it builds an SSL client with a 20-second timeout and a
 * message, sends, logs any failure through Log4Helper and disposes both objects. The class holds
 * no state, so every call stands alone.
 */
using BraraVik.Log;
using System;
using System.Net;
using System.Net.Mail;
using System.Text;


namespace BraraVik.Net
{
    /// <summary>
    /// SendMail2 的摘要说明
    /// </summary>
    public static class SendMail2
    {
        /// <summary>
        /// 创建SMTP客户端
        /// </summary>
        /// <param name="smtpServer">SMTP服务器，如“smtp.qq.com”</param>
        /// <param name="strMailUserName">发送邮件地址用户名</param>
        /// <param name="strMailPassWord">发送邮件密码</param>
        /// <returns>SMTP客户端</returns>
        public static SmtpClient MailSmtpServer(string smtpServer, string strMailUserName, string strMailPassWord)
        {
            // Port and EnableSsl are left unset, so the SmtpClient defaults apply to them.
            var smtpClient = new SmtpClient();
            smtpClient.Host = smtpServer;
            //不使用默认证书
            smtpClient.UseDefaultCredentials = false;
            //验证发件人身份
            smtpClient.Credentials = new NetworkCredential(strMailUserName, strMailPassWord);
            // Network delivery sends the message over SMTP to Host instead of writing it to a
            // pickup directory.
            smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
            return smtpClient;
        }

        /// <summary>
        /// 创建发送邮件信息
        /// </summary>
        /// <param name="strSendAddress">发送人地址</param>
        /// <param name="strRecieveAddress">接收人地址</param>
        /// <param name="strSubject">邮件标题，如“邮件标题”</param>
        /// <param name="strBody">邮件正文，如“<b>邮件正文</b>”</param>
        /// <param name="strCCAddress">抄送（可以多个收件人邮箱地址）</param>
        /// <returns>邮件信息</returns>
        public static MailMessage MailMessage(string strSendAddress, string strRecieveAddress, string strSubject, string strBody, params string[] strCCAddress)
        {
            // The sender address is passed as both the address and the display name, so recipients
            // see the bare address as the sender's name.
            return MailMessage2(strSendAddress, strSendAddress, strRecieveAddress, strSubject, strBody, strCCAddress);
        }

        /// <summary>
        /// 创建发送邮件信息
        /// </summary>
        /// <param name="strSendAddress">发送人地址（账号）</param>
        /// <param name="strSendDisplayName">发送人地址（昵称）</param>
        /// <param name="strRecieveAddress">接收人地址（账号），多个以“,”或“;”分隔</param>
        /// <param name="strSubject">邮件标题，如“邮件标题”</param>
        /// <param name="strBody">邮件正文，如“<b>邮件正文</b>”</param>
        /// <param name="strCCAddress">抄送（可以多个收件人邮箱地址）</param>
        /// <returns>邮件信息</returns>
        public static MailMessage MailMessage2(string strSendAddress, string strSendDisplayName, string strRecieveAddress, string strSubject, string strBody, params string[] strCCAddress)
        {
            // MailAddress throws FormatException on a malformed address, so a bad sender stops the
            // build before any message exists.
            MailAddress senderAddress = new MailAddress(strSendAddress, strSendDisplayName);
            MailMessage message = new MailMessage();
            message.From = senderAddress;
            string[] strReceiveAddress = strRecieveAddress.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string address in strReceiveAddress)
            {
                MailAddress recAddress = new MailAddress(address);
                message.To.Add(recAddress);
            }
            message.Subject = strSubject;
            // UTF-8 on both subject and body keeps non-ASCII text such as Chinese intact in
            // transit.
            message.SubjectEncoding = Encoding.GetEncoding("utf-8");
            message.BodyEncoding = Encoding.GetEncoding("utf-8");
            message.Body = strBody;
            message.IsBodyHtml = true;
            // With no CC arguments the params array is empty, not null, so the loop simply does
            // nothing; null arrives only when a caller passes it explicitly.
            if (strCCAddress != null)
            {
                for (int i = 0; i < strCCAddress.Length; i++)
                {
                    // MailAddressCollection.Add(string) parses its argument, so one element may
                    // hold several comma-separated addresses.
                    message.CC.Add(strCCAddress[i].ToString());
                }
            }
            return message;
        }

        /// <summary>
        /// 创建发送邮件信息
        /// </summary>
        /// <param name="strSendAddress">发送人地址</param>
        /// <param name="strRecieveAddress">接收人地址</param>
        /// <param name="strSubject">邮件标题，如“邮件标题”</param>
        /// <param name="strBody">邮件正文，如“<b>邮件正文</b>”</param>
        /// <param name="strCCAddress">抄送（可以多个收件人邮箱地址）</param>
        /// <param name="strBCCAddress">密送（可以多个收件人邮箱地址）</param>
        /// <returns>邮件信息</returns>
        public static MailMessage MailMessage(string strSendAddress, string strRecieveAddress, string strSubject, string strBody, string[] strCCAddress, params string[] strBCCAddress)
        {
            // No splitting is done here; the recipient string goes straight to the MailMessage
            // constructor, which parses it as a comma-separated list.
            MailMessage message = new MailMessage(strSendAddress, strRecieveAddress);
            message.Subject = strSubject;
            message.SubjectEncoding = Encoding.GetEncoding("utf-8");
            message.BodyEncoding = Encoding.GetEncoding("utf-8");
            message.Body = strBody;
            message.IsBodyHtml = true;
            if (strCCAddress != null)
            {
                for (int i = 0; i < strCCAddress.Length; i++)
                {
                    message.CC.Add(strCCAddress[i].ToString());
                }
            }
            // The BCC addresses travel only in the SMTP envelope, so To and CC recipients do not
            // see them.
            if (strBCCAddress != null)
            {
                for (int i = 0; i < strBCCAddress.Length; i++)
                {
                    message.Bcc.Add(strBCCAddress[i].ToString());
                }
            }
            return message;
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="client">smptServer</param>
        /// <param name="message">gmail消息</param>
        public static void SendMail(SmtpClient client, MailMessage message)
        {
            try
            {
                client.Send(message);
            }
            catch
            {
                // A bare throw rethrows the original exception with its stack trace intact, so
                // callers see the SmtpClient's own error.
                throw;
            }
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="client">smptServer</param>
        /// <param name="message">gmail消息</param>
        /// <returns>是否发送成功</returns>
        public static bool SendMailR(SmtpClient client, MailMessage message)
        {
            try
            {
                client.Send(message);
                return true;
            }
            catch
            {
                // Every exception, including a bad address or an unreachable server, becomes the
                // same false, and no detail is kept.
                return false;
            }
        }

        /// <summary>
        /// 发送Gmail实现方法
        /// </summary>
        /// <returns></returns>
        public static bool SendGmail(
            string Host,
            int Port,
            string FromMail,
            string FromName,
            string ToMail,
            string ToName,
            string fromPassword,
            string subject,
            string body,
            string[] strCCAddress, params string[] strBccAddress
            )
        {
            // FromMail also serves as the login user name for the credentials below.
            MailAddress fromAddress = new
                MailAddress(FromMail, FromName);
            MailAddress toAddress = new MailAddress(ToMail, ToName);

            // Both using blocks dispose the client and the message once the send finishes, whether
            // it succeeds or fails; Timeout is 20000 ms, that is 20 seconds for the Send call.
            using (SmtpClient smtp = new SmtpClient
            {
                Host = Host,
                Port = Port,
                EnableSsl = true,
                DeliveryMethod = SmtpDeliveryMethod.Network,
                Credentials = new NetworkCredential(fromAddress.Address,
                    fromPassword),
                Timeout = 20000
            })
            using (var message = new MailMessage(fromAddress, toAddress)
            {
                Subject = subject,
                Body = body
            })
            {
                try
                {
                    // The CC and BCC additions sit inside the try, so a malformed copy address is
                    // logged and returns false instead of throwing.
                    message.IsBodyHtml = true;
                    if (strCCAddress != null)
                    {
                        for (int i = 0; i < strCCAddress.Length; i++)
                        {
                            message.CC.Add(strCCAddress[i].ToString());
                        }
                    }
                    if (strBccAddress != null)
                    {
                        for (int i = 0; i < strBccAddress.Length; i++)
                        {
                            message.Bcc.Add(strBccAddress[i].ToString());
                        }
                    }
                    smtp.Send(message);
                    return true;
                }
                catch (Exception e)
                {
                    // e.ToString() records the exception type, its message and the stack trace.
                    Log4Helper.Error("发送邮件失败:" + e.ToString());
                    return false;
                }
            }
        }
    }
}
