/*
 * Hashes strings. A subclass constructor assigns the concrete HashAlgorithm, GetHash encodes the
 * text and hashes the bytes, and Dispose releases the algorithm. One algorithm instance is created
 * and reused for every call, so an instance should not hash from several threads at once. It must
 * not be used after Dispose, because the field is then cleared.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Belridor.Services.Core.LAPFramework
{
    public abstract class HashGeneratorBase : IDisposable
    {
        protected bool disposed;

        /// <summary>
        /// Assigned only by derived constructors; the base class never creates it.
        /// </summary>
        protected HashAlgorithm hashGenerator;

        /// <summary>
        /// Gets the hash of string which is encoded with UTF-8 encoding
        /// </summary>
        /// <param name="message">Message to hash</param>
        /// <returns>Byte array of hashed message</returns>
        public byte[] GetHash(string message)
        {
            return GetHash(message, Encoding.UTF8);
        }

        /// <summary>
        /// Gets the hash of string which is encoded at provided encoding
        /// </summary>
        /// <param name="message">Message to hash</param>
        /// <param name="encoding">Encoding type</param>
        /// <returns>Byte array of hashed message</returns>
        public byte[] GetHash(string message, Encoding encoding)
        {
            byte[] hash = null;
            // A null message skips hashing and returns null instead of throwing.
            if (message != null)
            {
                var encodedBytes = encoding.GetBytes(message);
                hash = hashGenerator.ComputeHash(encodedBytes);
            }

            return hash;
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the hash algorithm when disposing
        /// </summary>
        /// <param name="disposing">True when called from Dispose</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The disposed flag makes repeated Dispose calls harmless, and clearing the field
                // lets the algorithm be collected.
                if (disposing && hashGenerator != null)
                {
                    hashGenerator.Dispose();
                    hashGenerator = null;
                }

                disposed = true;
            }
        }
    }
}
