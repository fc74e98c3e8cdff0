/*
 * Checks TcpHelper's text exchange against a one-shot TCP listener thread, and
 * RemotingClientHelper's proxies against an Adder published over a .NET Remoting TCP channel on
 * loopback. Each test picks its own port and tears down its listener or channel in finally.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Text;
using System.Threading;
using Xunit;

namespace BraraVik.Tests
{
    public class NetTests
    {
        [Fact]
        public void J32_TcpText_SendsAndReadsTheReply()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the system choose, and the actual port is read back from LocalEndpoint.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            string request = null;
            var server = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    var received = new MemoryStream();
                    byte[] buffer = new byte[256];
                    // Reads until the UTF-16 text ends with a blank line, which TcpText appends to
                    // the request.
                    while (!Encoding.Unicode.GetString(received.ToArray()).EndsWith("\r\n\r\n"))
                        received.Write(buffer, 0, stream.Read(buffer, 0, buffer.Length));
                    request = Encoding.Unicode.GetString(received.ToArray());
                    // The reply echoes the trimmed request behind a prefix; its first 4 bytes are
                    // the two UTF-16 characters of that prefix.
                    byte[] reply = Encoding.Unicode.GetBytes("回答 " + request.Trim());
                    // The reply comes in two writes, apart in time.
                    stream.Write(reply, 0, 4);
                    Thread.Sleep(300);
                    // The connection closes after this write, so TcpText has to gather both parts
                    // to return the whole reply.
                    stream.Write(reply, 4, reply.Length - 4);
                }
            });
            server.Start();
            try
            {
                string reply = TcpHelper.TcpText("127.0.0.1", port, "{\"q\":1}", Encoding.Unicode, 5000);

                Assert.Equal("{\"q\":1}\r\n\r\n", request);
                Assert.Equal("回答 {\"q\":1}", reply);
                // Passing a string where the timeout goes makes TcpText throw
                // InvalidCastException.
                Assert.Throws<InvalidCastException>(() => TcpHelper.TcpText("127.0.0.1", port, "x", "not a timeout"));
            }
            finally
            {
                server.Join(5000);
                listener.Stop();
            }
        }

        public interface IAdder
        {
            int Add(int a, int b);
        }

        public class Adder : MarshalByRefObject, IAdder
        {
            /// <summary>
            /// Counts calls on the served instance, which proves that the proxy reached it.
            /// </summary>
            public int Calls;

            public int Add(int a, int b)
            {
                Calls++;
                return a + b;
            }
        }

        [Fact]
        public void J33_GetRemotingInterface_OneProxyPerUrl()
        {
            int port = MailTests.FreePort();
            IDictionary props = new Hashtable();
            // Each registered channel needs a distinct name, so the port is added to it; bindTo
            // and machineName keep the channel on loopback and make the ObjRef point at 127.0.0.1.
            props["name"] = "BraraVikTests" + port;
            props["port"] = port;
            props["bindTo"] = "127.0.0.1";
            props["machineName"] = "127.0.0.1";
            var channel = new TcpChannel(props, null, null);
            ChannelServices.RegisterChannel(channel, false);
            var adder = new Adder();
            ObjRef served = RemotingServices.Marshal(adder, "adder");
            try
            {
                string url = "tcp://127.0.0.1:" + port + "/adder";
                IAdder proxy = RemotingClientHelper.GetRemotingInterface<IAdder>(url);

                Assert.True(RemotingServices.IsTransparentProxy(proxy));
                Assert.Equal(5, proxy.Add(2, 3));
                Assert.Equal(1, adder.Calls);
                // A second request for the same URL returns the very same proxy instance.
                Assert.Same(proxy, RemotingClientHelper.GetRemotingInterface<IAdder>(url));
            }
            finally
            {
                // Disconnecting and unregistering free the port and the channel name for the rest
                // of the process.
                RemotingServices.Disconnect(adder);
                ChannelServices.UnregisterChannel(channel);
            }
        }
    }
}
