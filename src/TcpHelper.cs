/*
 * Sends one text request over TCP and reads the reply until it ends with CRLFCRLF or the server
 * closes the connection. Extra arguments are optional: an Encoding replaces UTF-8, and any other
 * value is unboxed as an int timeout in milliseconds, used for both send and receive.
 */
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.IO;

namespace BraraVik
{
    public class TcpHelper
    {
        public static string TcpText(string host, int port, string json, params object[] plst) 
        {
            // Defaults are 3000 ms and UTF-8.
            int timeout = 3000;

            Encoding encoding = Encoding.UTF8;

            foreach (var item in plst)
            {
                if (item is Encoding)
                {
                    encoding = item as Encoding;
                }
                else
                {
                    // A non-Encoding argument must be a boxed int; a long or a string throws
                    // InvalidCastException. Later arguments override earlier ones.
                    timeout = (int)item;
                }
            }

            string rtnResult = null;
            // The constructor connects synchronously, before the timeouts are set.
            using (TcpClient client = new TcpClient(host, port))
            {
                client.SendTimeout = timeout;
                client.ReceiveTimeout = timeout;
                using (NetworkStream stream = client.GetStream())
                {
                    // The request ends with the same CRLFCRLF marker that the reply is checked
                    // for.
                    string s = json + "\r\n\r\n";
                    byte[] data = encoding.GetBytes(s);
                    stream.Write(data, 0, data.Length);

                    // When ReceiveTimeout elapses with no data, Read throws IOException instead of
                    // returning.
                    byte[] buffer = new byte[1024];
                    MemoryStream msResult = new MemoryStream();
                    while (true)
                    {
                        // Read returns 0 at end of stream.
                        int rsize = stream.Read(buffer, 0, buffer.Length);

                        if (rsize <= 0)
                        {
                            break;
                        }

                        msResult.Write(buffer, 0, rsize);

                        // The reply may come in several reads; CRLFCRLF at its end ends it.
                        byte[] reply = msResult.GetBuffer();
                        long end = msResult.Length;
                        if (end >= 4
                            && reply[end - 4] == '\r'
                            && reply[end - 3] == '\n'
                            && reply[end - 2] == '\r'
                            && reply[end - 1] == '\n')
                        {
                            ////遇到2个回车换行后退出循环
                            break;
                        }

                    }
                    // The returned text still holds the trailing CRLFCRLF; if the server closes
                    // without sending anything, it is an empty string.
                    rtnResult = encoding.GetString(msResult.ToArray());
                    msResult.Dispose();
                }
            }

            return rtnResult;
        }
    }
}
