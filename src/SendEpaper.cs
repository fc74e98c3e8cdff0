/*
 * Sends one HTML mail through an SMTP server with the given login and SSL choice, either to one
 * recipient or to one recipient plus blind copies listed in a DataTable. The using blocks dispose
 * the message and client once Send returns or throws.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Mail;
using BraraVik.Log;

namespace BraraVik
{
    public static class SendEpaper
    {
        public static void Send(string from, string displayName, string to, string subject, string host, int port, string username, string password, string strHtml, bool enableSsl)
        {
            MailMessage message = new MailMessage();

            message.From = new MailAddress(from, displayName);
            // The string overload of Add accepts a comma-separated list, so to may name several
            // recipients.
            message.To.Add(to);
            message.IsBodyHtml = true; //设置发送内容为HTML格式
            message.Subject = subject; //邮件主题 
            message.Body = strHtml; //邮件主体

            using (message)
            using (SmtpClient smtp = new SmtpClient(host, port))
            {
                smtp.Credentials = new NetworkCredential(username, password);  //账户 
                smtp.EnableSsl = enableSsl;  //SSL加密连接，有些SMTP服务需要设置此项
                smtp.Send(message);  //现在发送电子邮件
            }
        }

        public static void SendByBcc(string from, string displayName, string to, DataTable bcc, string subject, string host, int port, string username, string password, string strHtml, bool enableSsl)
        {
            MailMessage message = new MailMessage();

            message.From = new MailAddress(from, displayName);
            // The recipient is given the same display name as the sender.
            MailAddress ma = new MailAddress(to, displayName);
            message.To.Add(ma);


            for(int i=0;i<bcc.Rows.Count;i++)
            {
                try
                {
                    // Each row's Email column is added on its own. A rejected address, including
                    // the empty text from a DBNull cell, goes to Log4Helper.Error and is skipped,
                    // so the remaining rows still receive the mail.
                    message.Bcc.Add(bcc.Rows[i]["Email"].ToString());
                }
                catch (Exception)
                {
                    Log4Helper.Error("不合法的电子邮件地址：{0}",bcc.Rows[i]["Email"].ToString());
                   
                }
            }

            message.IsBodyHtml = true; //设置发送内容为HTML格式
            message.Subject = subject; //邮件主题 
            message.Body = strHtml; //邮件主体

            using (message)
            using (SmtpClient smtp = new SmtpClient(host, port))
            {
                smtp.Credentials = new NetworkCredential(username, password);  //账户 
                smtp.EnableSsl = enableSsl;  //SSL加密连接，有些SMTP服务需要设置此项
                smtp.Send(message);  //现在发送电子邮件
            }
        }
    }
}
