/*
 * Stand-in for the cloud firmware management service and the file server behind it, which cannot be
 * had here. It listens on loopback and answers what 029's FirmwareFileServiceManager and
 * FirmwareFileProvider ask, written from those callers: a form post naming a device class gets, when
 * it holds the firmware file it was given for that class, Status Success and the address of the
 * folder that serves it; any other device class gets Status Failed with a message and no address.
 * The folder serves the package index Packages.gz (gzip text whose rootfs package carries the
 * version it was given) and the firmware file itself. It verifies no credentials: it has none to
 * check the form's against.
 */
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace CloudServices
{
    public sealed class FirmwareServiceStandIn : LoopbackHttpService
    {
        private readonly string deviceClass;
        private readonly string version;
        private readonly byte[] firmwareFile;

        /// <summary>Starts the service with the firmware file, and its version, for one device class.</summary>
        public FirmwareServiceStandIn(string deviceClass, string version, byte[] firmwareFile)
        {
            this.deviceClass = deviceClass;
            this.version = version;
            this.firmwareFile = firmwareFile;
        }

        private string Folder => $"firmware/{deviceClass}";

        protected override void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.Trim('/');
            if (path == "" && context.Request.HttpMethod == "POST")
            {
                var form = System.Web.HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
                Write(context, 200, form["deviceclass"] == deviceClass
                    ? new JsonObject { ["Status"] = "Success", ["Url"] = BaseUrl + Folder, ["Message"] = "" }
                    : new JsonObject { ["Status"] = "Failed", ["Message"] = $"No firmware for device class {form["deviceclass"]}" });
            }
            else if (path == $"{Folder}/Packages.gz")
            {
                using var index = new MemoryStream();
                using (var gzip = new GZipStream(index, CompressionMode.Compress))
                {
                    gzip.Write(Encoding.UTF8.GetBytes($"Package: rootfs\nVersion: {version}\n\n"));
                }

                WriteBytes(context, index.ToArray());
            }
            else if (path == $"{Folder}/belridor_firmware")
            {
                WriteBytes(context, firmwareFile);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        private static void WriteBytes(HttpListenerContext context, byte[] bytes)
        {
            context.Response.ContentType = "application/octet-stream";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes);
        }
    }
}
