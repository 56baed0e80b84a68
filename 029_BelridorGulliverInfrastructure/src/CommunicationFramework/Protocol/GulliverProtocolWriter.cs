using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Text;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol
{
    [BelridorLogging]
    public class GulliverProtocolWriter : BinaryWriter
    {
        private bool align;

        private const int BYTE_SIZE = 1;
        private const int SHORT_SIZE = 2;
        private const int INT_SIZE = 4;

        public GulliverProtocolWriter(Stream stream) :
            this(stream, false)
        {
        }
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        public GulliverProtocolWriter(Stream stream, bool useAlignment) :
            base(stream, System.Text.Encoding.BigEndianUnicode)
        {
            this.align = useAlignment;
        }

        //16 bits for number of elements
        public virtual void WriteVariableLengthArray(UInt16 numberOfElements)
        {
            Write(numberOfElements);
        }

        //16 bits for size
        public virtual void WriteEnum(UInt16 value)
        {
            Write(value);
        }

        public virtual void WriteVariableLengthString(string value)
        {
            WriteVariableLengthString(value, 0);
        }

        /// <summary>
        /// Writes a variable length string to the buffer.  The string is length
        /// preceded by a writen 16 bit unsigned length.  This method zero pads
        /// the end of the string (regardless if there is a maximum length), to
        /// ensure the string terminates at the end of the message.
        /// </summary>
        /// <param name="value">The string to write.</param>
        /// <param name="maxLength">The maximum length of the string or 0 if there
        /// is no maximum length for the string.</param>
        public virtual void WriteVariableLengthString(string value, UInt16 maxLength)
        {
            if (string.IsNullOrEmpty(value))
            {
                Write((UInt16)0);
                return;
            }

            if (maxLength != 0 && value.Length > maxLength)
            {
                throw new ProtocolException(stringManager.GetExceptionString(I18NStringKey.MaximumStringLengthExceeded));
            }

            Write((UInt16)value.Length);

            for (int i = 0; i < value.Length; i++)
            {
                base.Write(value[i]);
            }

            Write((byte)0);
            Write((byte)0);
        }

        /// <summary>
        /// Writes a fixed length string to the buffer.  This method zero pads the
        /// end of the string to ensure the string terminates at the end of the message.
        /// </summary>
        /// <param name="value">The string to write.</param>
        /// <param name="length">The fixed length of the string.</param>
        public virtual void WriteFixedLengthString(string value, ushort length)
        {
            if (!string.IsNullOrEmpty(value) && value.Length > length)
            {
                throw new ProtocolException(stringManager.GetExceptionString(I18NStringKey.FixedStringLengthExceeded));
            }

            ushort count = 0;
            if (!string.IsNullOrEmpty(value))
            {
                count = (ushort)value.Length;
                for (int i = 0; i < count; i++)
                {
                    base.Write(value[i]);
                }
            }
            for (int i = count; i < length; i++)
            {
                Write((byte)0);
                Write((byte)0);
            }
        }

        /// <summary>
        /// Writes an object id as four big-endian bytes.
        /// </summary>
        /// <param name="value">The object id to write.</param>
        public virtual void WriteObjectId(uint value)
        {
            alignOn(1);

            Write((byte)((value & 0xFF000000) >> 24));
            Write((byte)((value & 0x00FF0000) >> 16));
            Write((byte)((value & 0x0000FF00) >> 8));
            Write((byte)((value & 0x000000FF)));
        }

        #region Overridden Write Functions

        public override void Write(bool value)
        {
            alignOn(BYTE_SIZE);
            base.Write(value);
        }

        public override void Write(byte value)
        {
            alignOn(BYTE_SIZE);
            base.Write(value);
        }

        /// <summary>
        /// Writes a byte to the buffer and optionally writes the size.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <param name="writeSize">True to write the size.</param>
        public void Write(byte value, bool writeSize)
        {
            if (writeSize)
            {
                Write((byte)BYTE_SIZE);
            }

            Write(value);
        }

        public override void Write(byte[] buffer)
        {
            Write(buffer, 1);
        }

        /// <summary>
        /// Writes an array of bytes to the buffer and writes the size
        /// if indicated.
        /// </summary>
        /// <param name="buffer">The array of bytes to write.</param>
        /// <param name="writeSize">True to write the length of the array.</param>
        public void Write(byte[] buffer, bool writeSize)
        {
            if (writeSize)
            {
                Write((byte)buffer.Length);
            }

            Write(buffer);
        }

        public virtual void Write(byte[] buffer, UInt16 firstByteAlignment)
        {
            alignOn(firstByteAlignment);

            base.Write(buffer);
        }

        public override void Write(byte[] buffer, int index, int count)
        {
            Write(buffer, index, count, 1);
        }

        public virtual void Write(byte[] buffer, int index, int count, UInt16 firstByteAlignment)
        {
            alignOn(firstByteAlignment);

            base.Write(buffer, index, count);
        }

        public override void Write(char ch)
        {
            alignOn(SHORT_SIZE);
            base.Write(ch);
        }

        public override void Write(char[] chars)
        {
            notImplemented();
        }

        public override void Write(char[] chars, int index, int count)
        {
            notImplemented();
        }

        public override void Write(decimal value)
        {
            notImplemented();
        }

        public override void Write(double value)
        {
            notImplemented();
        }

        public override void Write(float value)
        {
            base.Write(value);
        }

        public override void Write(int value)
        {
            notImplemented();
        }

        public override void Write(long value)
        {
            notImplemented();
        }

        public override void Write(sbyte value)
        {
            alignOn(BYTE_SIZE);
            base.Write(value);
        }

        public override void Write(short value)
        {
            notImplemented();
        }

        public override void Write(string value)
        {
            WriteVariableLengthString(value);
        }

        public override void Write(uint value)
        {
            alignOn(INT_SIZE);

            Write((byte)((value & 0xFF000000) >> 24));
            Write((byte)((value & 0x00FF0000) >> 16));
            Write((byte)((value & 0x0000FF00) >> 8));
            Write((byte)((value & 0x000000FF)));
        }

        /// <summary>
        /// Writes an unsigned int to the buffer and optionally writes the size.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <param name="writeSize">True to write the size.</param>
        public void Write(uint value, bool writeSize)
        {
            if (writeSize)
            {
                Write((byte)INT_SIZE);
            }
            Write(value);
        }

        public override void Write(ulong value)
        {
            alignOn(8);

            Write((byte)((value & 0xFF00000000000000) >> 56));
            Write((byte)((value & 0x00FF000000000000) >> 48));
            Write((byte)((value & 0x0000FF0000000000) >> 40));
            Write((byte)((value & 0x000000FF00000000) >> 32));
            Write((byte)((value & 0x00000000FF000000) >> 24));
            Write((byte)((value & 0x0000000000FF0000) >> 16));
            Write((byte)((value & 0x000000000000FF00) >> 8));
            Write((byte)((value & 0x00000000000000FF)));
        }

        /// <summary>
        /// Writes an unsigned ulong to the buffer and optionally writes the size.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <param name="writeSize">True to write the size.</param>
        public void Write(ulong value, bool writeSize)
        {
            if (writeSize)
            {
                Write((byte)sizeof(ulong));
            }
            Write(value);
        }

        public override void Write(ushort value)
        {
            alignOn(SHORT_SIZE);

            Write((byte)((value & 0xFF00) >> 8));
            Write((byte)((value & 0x00FF)));
        }

        /// <summary>
        /// Writes an unsigned short to the buffer and optionally writes the size.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <param name="writeSize">True to write the size.</param>
        public void Write(ushort value, bool writeSize)
        {
            if (writeSize)
            {
                Write((byte)SHORT_SIZE);
            }
            Write(value);
        }

        #endregion

        private void alignOn(ushort size)
        {
            if (align)
            {
                while (BaseStream.Position % size != 0)
                {
                    Write((byte)0);
                }
            }
        }

        private static void notImplemented()
        {
            throw new NotSupportedException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.SomeClass_SomeMethod_NotImplemented,nameof(GulliverProtocolWriter), nameof(notImplemented)));
        }

        /// <summary>
        /// Gets the Belridor logger for this class using BelridorLogging
        /// </summary>
        private static ILogger<GulliverProtocolWriter> Log
        {
            get
            {
                return BelridorLogging<GulliverProtocolWriter>.Log;
            }
        }
    }
}
