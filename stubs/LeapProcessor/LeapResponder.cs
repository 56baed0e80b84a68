/*
 * Stand-in for the request handling of a lighting-control processor, which cannot be had here. It
 * keeps the processor's resources as JSON by URL and answers each LEAP request (CommuniqueType
 * ReadRequest, UpdateRequest, CreateRequest, DeleteRequest) from them: a read returns the stored
 * body, filtered by "?where=Field:Value" over the body's list; an update merges the sent body into
 * the stored one and returns the result; a network interface update with an address that does not
 * parse is refused with "400 Bad Request". LAP requests (Header.RequestType) claim the processor: a
 * StartTrustReplacement makes a key pair and a signing request, and the CompleteTrustReplacement
 * that follows is accepted only when the signed certificate carries that key and is signed by the
 * subsystem certificate's key. A created endpoint-connectivity test session tries a TCP connection to
 * each Url of the cloud service resource in the background; its status reads InProgress until every
 * endpoint has passed or failed, then Complete. A test can mark the next answer for a URL as an error.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LeapProcessor
{
    public sealed class LeapResponder
    {
        private readonly ConcurrentDictionary<string, JObject> resources = new();
        private readonly ConcurrentDictionary<string, string> markedErrors = new();
        private readonly object gate = new();
        private ECDsa loobKey;
        private string trustSessionHref;
        private int connectivityTestSessions;

        public LeapResponder(string serialNumber, double leapVersion, int clientMinorVersion)
        {
            SerialNumber = serialNumber;
            resources["/server/status/ping"] = new JObject { ["PingResponse"] = new JObject { ["LEAPVersion"] = leapVersion } };
            resources["/clientsetting"] = new JObject
            {
                ["ClientSetting"] = new JObject
                {
                    ["ClientMajorVersion"] = 1,
                    ["ClientMinorVersion"] = clientMinorVersion,
                    ["Permissions"] = new JObject { ["SessionRole"] = "Admin" },
                },
            };
        }

        public string SerialNumber { get; }

        /// <summary>Subsystem certificate that claimed this processor, or null.</summary>
        public X509Certificate2 ClaimedBy { get; private set; }

        public void SetResource(string url, object body) => resources[url] = JObject.FromObject(body);

        public JObject GetResource(string url) => resources.TryGetValue(url, out JObject body) ? (JObject)body.DeepClone() : null;

        /// <summary>The next request for this URL is answered with this status and no data.</summary>
        public void MarkNextAnswerAsError(string url, string statusCode) => markedErrors[url] = statusCode;

        public string Answer(string requestLine)
        {
            JObject request = JObject.Parse(requestLine);
            JObject header = request["Header"] as JObject ?? new JObject();
            string url = (string)header["Url"] ?? string.Empty;
            JObject body = request["Body"] as JObject;
            string communiqueType = (string)request["CommuniqueType"];

            lock (gate)
            {
                (string status, JObject answerBody) = markedErrors.TryRemove(url, out string markedStatus)
                    ? (markedStatus, new JObject { ["Message"] = $"{url} failed on the processor" })
                    : communiqueType != null ? AnswerLeap(communiqueType, url, body) : AnswerLap((string)header["RequestType"], url, body);

                var answerHeader = new JObject { ["StatusCode"] = status, ["Url"] = url };
                if (header["ClientTag"] != null)
                {
                    answerHeader["ClientTag"] = header["ClientTag"];
                }

                var answer = new JObject();
                if (communiqueType != null)
                {
                    answer["CommuniqueType"] = communiqueType.Replace("Request", "Response");
                }

                answer["Header"] = answerHeader;
                if (answerBody != null)
                {
                    answer["Body"] = answerBody;
                }

                return answer.ToString(Formatting.None);
            }
        }

        private (string, JObject) AnswerLeap(string communiqueType, string url, JObject body)
        {
            string path = url.Split('?')[0];
            if (communiqueType == "CreateRequest" && path == "/endpointconnectivitytestsession")
            {
                return StartConnectivityTest();
            }

            switch (communiqueType)
            {
                case "ReadRequest":
                    if (!resources.TryGetValue(path, out JObject stored))
                    {
                        return ("404 Not Found", new JObject { ["Message"] = $"{path} is not a resource of this processor" });
                    }

                    return ("200 OK", Filter((JObject)stored.DeepClone(), url));
                case "UpdateRequest":
                case "CreateRequest":
                    if (body == null)
                    {
                        return ("400 Bad Request", new JObject { ["Message"] = "The request has no body" });
                    }

                    string refused = RefuseAddresses(path, body);
                    if (refused != null)
                    {
                        return ("400 Bad Request", new JObject { ["Message"] = refused });
                    }

                    JObject merged = resources.TryGetValue(path, out JObject current) ? (JObject)current.DeepClone() : new JObject();
                    merged.Merge(body, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
                    resources[path] = merged;
                    return (communiqueType == "CreateRequest" ? "201 Created" : "200 OK", (JObject)merged.DeepClone());
                case "DeleteRequest":
                    return resources.TryRemove(path, out _) ? ("204 No Content", null) : ("404 Not Found", null);
                default:
                    return ("400 Bad Request", new JObject { ["Message"] = $"{communiqueType} is not a communique type" });
            }
        }

        private (string, JObject) StartConnectivityTest()
        {
            string href = $"/endpointconnectivitytestsession/{++connectivityTestSessions}";
            string[] urls = resources.TryGetValue("/service/cloud", out JObject service)
                ? service.SelectTokens("..Url").Select(url => (string)url).Where(url => url != null).ToArray()
                : Array.Empty<string>();
            SetConnectivityTestStatus(href, "InProgress", new JArray());
            _ = Task.Run(async () =>
            {
                var results = new JArray();
                foreach (string url in urls)
                {
                    results.Add(await TryEndpointAsync(url));
                }

                SetConnectivityTestStatus(href, "Complete", results);
            });
            return ("201 Created", new JObject { ["EndpointConnectivityTestSession"] = new JObject { ["href"] = href } });
        }

        private void SetConnectivityTestStatus(string href, string status, JArray results) => resources[href + "/status"] = new JObject
        {
            ["EndpointConnectivityTestSessionStatus"] = new JObject { ["href"] = href, ["Status"] = status, ["Results"] = results },
        };

        private static async Task<JObject> TryEndpointAsync(string url)
        {
            var endpoint = new JObject { ["Url"] = url };
            try
            {
                var uri = new Uri(url);
                IPAddress address = (await Dns.GetHostAddressesAsync(uri.Host)).First(a => a.AddressFamily == AddressFamily.InterNetwork);
                using var client = new TcpClient();
                await client.ConnectAsync(address, uri.Port).WaitAsync(TimeSpan.FromSeconds(5));
                endpoint["IPv4"] = address.ToString();
                return new JObject { ["Status"] = "Pass", ["Endpoint"] = endpoint };
            }
            catch (Exception)
            {
                return new JObject { ["Status"] = "Fail", ["Endpoint"] = endpoint };
            }
        }

        /// <summary>"?where=SerialNumber:123" keeps the entries of the body's lists whose field has that value.</summary>
        private static JObject Filter(JObject body, string url)
        {
            int where = url.IndexOf("?where=", StringComparison.Ordinal);
            if (where < 0)
            {
                return body;
            }

            string[] condition = url[(where + 7)..].Split(':', 2);
            foreach (JProperty property in body.Properties().Where(p => p.Value is JArray).ToList())
            {
                property.Value = new JArray(((JArray)property.Value).Where(item => (string)item[condition[0]] == condition[1]));
            }

            return body;
        }

        private static string RefuseAddresses(string path, JObject body)
        {
            if (!path.StartsWith("/networkinterface/", StringComparison.Ordinal) || body.SelectToken("NetworkInterface.IPv4Properties") is not JObject ipv4)
            {
                return null;
            }

            foreach (string field in new[] { "IP", "SubnetMask", "Gateway", "DNS1", "DNS2" })
            {
                string value = (string)ipv4[field];
                if (value != null && (!IPAddress.TryParse(value, out IPAddress address) || address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork || value.Split('.').Length != 4))
                {
                    return $"{field} '{value}' is not an IPv4 address";
                }
            }

            return null;
        }

        private (string, JObject) AnswerLap(string requestType, string url, JObject body)
        {
            string commandType = (string)body?["CommandType"];
            if (url == "/certpool/subsystem" && commandType == "StartTrustReplacement")
            {
                loobKey?.Dispose();
                loobKey = ECDsa.Create(ECCurve.NamedCurves.nistP384);
                string csr = new CertificateRequest($"CN={SerialNumber}", loobKey, HashAlgorithmName.SHA384).CreateSigningRequestPem();
                trustSessionHref = $"/certpool/subsystem/trustreplacementsession/{Guid.NewGuid():N}";
                return ("200 OK", new JObject
                {
                    ["TrustReplacementSession"] = new JObject { ["Href"] = trustSessionHref, ["LOOBK"] = new JObject { ["CSR"] = csr } },
                });
            }

            if (url == trustSessionHref && commandType == "CompleteTrustReplacement")
            {
                JToken certificates = body.SelectToken("Parameters.Subsystems[0].Certificates[0]");
                var subsystem = X509Certificate2.CreateFromPem((string)certificates?["Certificate"]);
                var signed = X509Certificate2.CreateFromPem((string)certificates?["SignedLOOBK"]?["Certificate"]);
                using ECDsa signedKey = signed.GetECDsaPublicKey();
                bool carriesLoobKey = signedKey != null && signedKey.ExportSubjectPublicKeyInfo().SequenceEqual(loobKey.ExportSubjectPublicKeyInfo());
                var parser = new Org.BouncyCastle.X509.X509CertificateParser();
                bool signedBySubsystem;
                try
                {
                    parser.ReadCertificate(signed.RawData).Verify(parser.ReadCertificate(subsystem.RawData).GetPublicKey());
                    signedBySubsystem = true;
                }
                catch (Exception)
                {
                    signedBySubsystem = false;
                }

                if (!carriesLoobKey || !signedBySubsystem)
                {
                    return ("400 Bad Request", new JObject { ["Message"] = "The signed LOOBK certificate does not answer the signing request" });
                }

                trustSessionHref = null;
                ClaimedBy = subsystem;
                return ("204 No Content", null);
            }

            if (url == "/certpool/subsystem/certificate")
            {
                switch (requestType)
                {
                    case "Create":
                        ClaimedBy = X509Certificate2.CreateFromPem((string)body?.SelectToken("Certificate.Certificate"));
                        return ("201 Created", null);
                    case "Delete" when ClaimedBy != null:
                        ClaimedBy = null;
                        return ("204 No Content", null);
                    case "Delete":
                        return ("404 Not Found", null);
                }
            }

            return ("400 Bad Request", new JObject { ["Message"] = $"{requestType} {url} is not served" });
        }
    }
}
