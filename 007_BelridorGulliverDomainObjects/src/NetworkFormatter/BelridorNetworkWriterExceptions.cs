/*
 * Written for the build: the two exceptions GulliverNetworkWriter throws when it encodes a string
 * field (a field whose maximum length is zero, and text longer than the field's maximum), which the
 * first commit names and declares nowhere.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects.NetworkFormatter
{
    public class BelridorNetworkWriterZeroLengthBufferException : BelridorException
    {
        public BelridorNetworkWriterZeroLengthBufferException()
            : base("The string field has a maximum length of zero characters.")
        {
        }
    }

    public class BelridorNetworkWriterStringBufferTooSmallException : BelridorException
    {
        public BelridorNetworkWriterStringBufferTooSmallException()
            : base("The string is longer than the maximum length of its field.")
        {
        }
    }
}
