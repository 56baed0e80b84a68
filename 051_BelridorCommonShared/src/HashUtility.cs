/*
 * Returns the 16-byte MD5 digest of a stream, read from its current position to the end.
 */
using System.IO;
using System.Security.Cryptography;

namespace Belridor.Common.Shared
{
    public class HashUtility
    {
        public byte[] ComputeHash(Stream content)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(content);
            }
        }
    }
}
