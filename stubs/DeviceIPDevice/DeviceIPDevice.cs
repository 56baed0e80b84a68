/*
 * Stand-in for a DeviceIP device on the network (a processor, repeater or bridge). It keeps its tags in
 * the order it reports them and answers the DeviceIP text protocol: a discovery command (<BELRIDOR=1>)
 * gets <BELRIDOR=2><TAG=value>...</BELRIDOR>, and an update command (<BELRIDOR=3>...</BELRIDOR>) that
 * names its MAC address is applied and answered with <BELRIDOR=4><MACADDR=..><RESULT=..></BELRIDOR>.
 * Listen joins a multicast group on the loopback interface only, so it hears nothing from other machines;
 * the stand-in processor hands commands to Answer directly.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Belridor.DeviceIP.StandIns
{
    public sealed class DeviceIPDevice : IDisposable
    {
        private readonly List<KeyValuePair<string, string>> tags = new List<KeyValuePair<string, string>>();
        private readonly object tagsLock = new object();
        private UdpClient udpClient;
        private Thread listenThread;

        public DeviceIPDevice(string macAddress, string productType, string ipAddress, string deviceAddress)
        {
            this["MACADDR"] = macAddress;
            this["PRODFAM"] = "DeviceIP";
            this["PRODTYPE"] = productType;
            this["CODEVER"] = "4.2.1";
            this["DEVADDR"] = deviceAddress;
            this["IPADDR"] = ipAddress;
            this["SUBNETMK"] = "255.255.255.0";
            this["GATEADDR"] = "0.0.0.0";
            this["DHCP"] = "0";
        }

        /// <summary>
        /// A tag's value as the device holds it; setting an unknown tag adds it at the end.
        /// </summary>
        public string this[string tag]
        {
            get
            {
                lock (tagsLock)
                {
                    int index = tags.FindIndex(pair => pair.Key == tag);
                    return index < 0 ? null : tags[index].Value;
                }
            }
            set
            {
                lock (tagsLock)
                {
                    int index = tags.FindIndex(pair => pair.Key == tag);
                    if (index < 0)
                    {
                        tags.Add(new KeyValuePair<string, string>(tag, value));
                    }
                    else
                    {
                        tags[index] = new KeyValuePair<string, string>(tag, value);
                    }
                }
            }
        }

        /// <summary>
        /// Answers one command, or returns null when the command is not for this device.
        /// </summary>
        public string Answer(string command)
        {
            List<KeyValuePair<string, string>> received = Parse(command);
            if (received.Count == 0 || received[0].Key != "BELRIDOR")
            {
                return null;
            }
            StringBuilder reply = new StringBuilder();
            switch (received[0].Value)
            {
                case "1":
                    reply.Append("<BELRIDOR=2>");
                    lock (tagsLock)
                    {
                        foreach (KeyValuePair<string, string> tag in tags)
                        {
                            reply.AppendFormat("<{0}={1}>", tag.Key, tag.Value);
                        }
                    }
                    break;
                case "3":
                    if (!received.Exists(pair => pair.Key == "MACADDR" && pair.Value == this["MACADDR"]))
                    {
                        return null;
                    }
                    string result = "OK";
                    foreach (KeyValuePair<string, string> tag in received.Skip(1))
                    {
                        if (tag.Key == "MACADDR" || tag.Key == "/BELRIDOR" || tag.Key.StartsWith("TELNET", StringComparison.Ordinal))
                        {
                            continue;
                        }
                        if (this[tag.Key] == null)
                        {
                            result = "UNKNOWN TAG " + tag.Key;
                            break;
                        }
                        this[tag.Key] = tag.Value;
                    }
                    reply.AppendFormat("<BELRIDOR=4><MACADDR={0}><RESULT={1}>", this["MACADDR"], result);
                    break;
                default:
                    return null;
            }
            reply.Append("</BELRIDOR>");
            return reply.ToString();
        }

        /// <summary>
        /// Listens for commands sent to the group on this machine's loopback interface and answers each
        /// sender directly.
        /// </summary>
        public void Listen(IPEndPoint multicastGroup)
        {
            udpClient = new UdpClient();
            udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udpClient.Client.Bind(new IPEndPoint(IPAddress.Any, multicastGroup.Port));
            udpClient.JoinMulticastGroup(multicastGroup.Address, IPAddress.Loopback);
            listenThread = new Thread(ListenRoutine) { IsBackground = true };
            listenThread.Start();
        }

        private void ListenRoutine()
        {
            try
            {
                while (true)
                {
                    IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                    byte[] datagram = udpClient.Receive(ref sender);
                    string reply = Answer(Encoding.ASCII.GetString(datagram));
                    if (reply != null)
                    {
                        udpClient.Send(Encoding.ASCII.GetBytes(reply), reply.Length, sender);
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (NullReferenceException)
            {
                // Closed while a receive was starting: UdpClient.Close drops its socket under the waiting call.
            }
        }

        private static List<KeyValuePair<string, string>> Parse(string command)
        {
            List<KeyValuePair<string, string>> parsed = new List<KeyValuePair<string, string>>();
            foreach (string part in command.Split('>'))
            {
                string tag = part.Trim().TrimStart('<');
                if (tag.Length == 0)
                {
                    continue;
                }
                int separator = tag.IndexOf('=');
                parsed.Add(separator < 0
                    ? new KeyValuePair<string, string>(tag, null)
                    : new KeyValuePair<string, string>(tag.Substring(0, separator), tag.Substring(separator + 1)));
            }
            return parsed;
        }

        public void Dispose()
        {
            udpClient?.Close();
            listenThread?.Join(1000);
        }
    }
}
