/*
 * Constants for message limits, plus bit masks that split a header type byte and an address byte
 * into fields.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    public class CommunicationManagerGeneral
    {
        public const int MaxNumberOfProcessors = 128;
        public const int NumberOfMessageTypes = 6;              /*The number of message types is 6*/
        public const int AcknowledgementSetSize = 16; /*16-bit is used for acknowledgement set size*/
        public const int HeaderLengthWorstCase = 48;  /*48 bytes are used for header length*/
        public const UInt16 MessageIdWrapComparisonThreshold = 6553;

    }

    public class CommunicationManagerTypeVersionMask
    {
        /// <summary>
        /// The four masks do not overlap, so one byte holds all four fields; for example 0x3B
        /// splits into version 0x20, receiver processing 0x10, attempt 0x08 and type 0x03 (Event).
        /// </summary>
        public const byte Version = 0xe0;         /* 11100000b */
        public const byte ReceiverProcessing = 0x10;   /* 00010000b */
        public const byte Attempt = 0x08;         /* 00001000b */
        public const byte Type = 0x07;            /* 00000111b */
    }

    public class CommunicationManagerAddressTypeMask
    {
        public const byte TypeGroup = 0x80;       /* 10000000b */
        /// <summary>
        /// The low seven bits give addresses 0 to 127, the same count as MaxNumberOfProcessors.
        /// </summary>
        public const byte SingleProcessor = 0x7f; /* 01111111b */
        public const byte AllProcessors = 0xff;   /* 11111111b */
    }
}
