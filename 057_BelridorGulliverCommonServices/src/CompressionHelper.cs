/*
 * Serializes an object to JSON with Newtonsoft.Json, encodes it as UTF-8, gzip-compresses the
 * bytes and returns them as a Base64 string for use in a text payload.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Belridor.Gulliver.CommonServices
{
    public class CompressionHelper : ICompressionHelper
    {
        public string GZipCompression<T>(T obj)
        {
            string stringContent = JsonConvert.SerializeObject(obj);
            byte[] utf8ByteArray = Encoding.UTF8.GetBytes(stringContent);
            string compressed;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress))
                {
                    gzipStream.Write(utf8ByteArray, 0, utf8ByteArray.Length);
                }
                // The gzip stream has already been disposed at this point, which flushes its final
                // block and footer. Reading the memory stream inside the inner using would give
                // incomplete data.
                compressed = Convert.ToBase64String(memoryStream.ToArray());
            }
            return compressed;
        }
    }
}
