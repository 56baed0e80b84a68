/*
 * Stand-in for the cloud file storage that 057's FileUploadService and FileDownloadService reach
 * through pre-signed addresses (the blob references and upload addresses that the cloud services hand
 * out), which cannot be had here. It listens on loopback; an address it signed (PreSign, which the test
 * calls as the service that hands addresses out would) allows one verb on one file name, any other is
 * 403. PUT keeps the body and the x-amz-meta-* headers sent with it; GET answers the kept file with its
 * length, or 404. While the test has made it unavailable (AnswerUnavailable), it answers 503 to that
 * many requests, as busy storage does.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;

namespace CloudServices
{
    public sealed class FileStorageStandIn : LoopbackHttpService
    {
        private const string MetadataPrefix = "x-amz-meta-";
        private readonly ConcurrentDictionary<string, string> grants = new();
        private readonly ConcurrentDictionary<string, byte[]> files = new();
        private readonly ConcurrentDictionary<string, Dictionary<string, string>> metadata = new();
        private int unavailable;
        private int requestCount;

        /// <summary>How many requests reached the storage so far.</summary>
        public int RequestCount => requestCount;

        /// <summary>An address that allows the verb on the file name.</summary>
        public string PreSign(string method, string name)
        {
            string signature = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            grants[signature] = $"{method} {name}";
            return $"{BaseUrl}{name}?sig={signature}";
        }

        /// <summary>The next requests, this many, are answered 503.</summary>
        public void AnswerUnavailable(int requests) => unavailable = requests;

        /// <summary>The file kept under the name, or null.</summary>
        public byte[] File(string name) => files.GetValueOrDefault(name);

        /// <summary>The x-amz-meta-* headers sent with the file, without their prefix.</summary>
        public IReadOnlyDictionary<string, string> Metadata(string name) => metadata.GetValueOrDefault(name) ?? new();

        protected override void Answer(HttpListenerContext context)
        {
            Interlocked.Increment(ref requestCount);
            HttpListenerRequest request = context.Request;
            string name = request.Url.AbsolutePath.Trim('/');
            if (!grants.TryGetValue(request.QueryString["sig"] ?? "", out string grant) || grant != $"{request.HttpMethod} {name}")
            {
                context.Response.StatusCode = 403;
                return;
            }

            if (Interlocked.Decrement(ref unavailable) >= 0)
            {
                context.Response.StatusCode = 503;
                return;
            }
            unavailable = 0;

            if (request.HttpMethod == "PUT")
            {
                using var body = new MemoryStream();
                request.InputStream.CopyTo(body);
                files[name] = body.ToArray();
                metadata[name] = request.Headers.AllKeys.Where(k => k.StartsWith(MetadataPrefix, StringComparison.OrdinalIgnoreCase))
                    .ToDictionary(k => k[MetadataPrefix.Length..].ToLowerInvariant(), k => request.Headers[k]);
                context.Response.StatusCode = 201;
            }
            else if (files.TryGetValue(name, out byte[] file))
            {
                context.Response.ContentLength64 = file.Length;
                context.Response.OutputStream.Write(file);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }
    }
}
