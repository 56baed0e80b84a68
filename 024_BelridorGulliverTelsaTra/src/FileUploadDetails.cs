/*
 * Presigned URL plus the headers to send with the upload.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    public class FileUploadDetails
    {
        public Dictionary<string, string> Headers { get; set; }

        public string PreSignedURL { get; set; }
    }
}
