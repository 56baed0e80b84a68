/*
 * Serializes one domain object into a big-endian binary record held in a MemoryStream, optionally
 * logging each field as it goes. The call order is Initialize(IDomainObject), then PerformWrites,
 * which has the object call back into the Write overloads, then Finalize and FinalizeWriter or
 * Dispose. Initialize looks up the per-type WriterInfoItem, starts a fresh stream and writes a
 * 2-byte version and a 4-byte header. Every overload funnels into WriteByteDataToStream, which
 * drops fields not flagged for the processor. PerformWrites then patches a 16-bit record size back
 * into the header.
 */
using System;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System.IO;
using System.Net;
using System.Text;

namespace Belridor.Gulliver.DomainObjects.NetworkFormatter
{
    /// <summary>
    /// Instance state is one record at a time: writerInfoItem, binaryWriter and
    /// currentObjectSizePosition are replaced on each Initialize, so one instance must not
    /// interleave two objects.
    /// </summary>
    public class GulliverNetworkWriter : IWriter, IDisposable
    {
        #region Member Variables
        private bool disposed = false;
        private NetworkWriterLoggingMode loggingMode;
        private BinaryWriter binaryWriter;
        private WriterInfoItem writerInfoItem;
        /// <summary>
        /// Stream offset where the current record's version bytes begin; the size patch and the
        /// logged size are both measured from here.
        /// </summary>
        private long currentObjectSizePosition;
        private Logger logger;
        /// <summary>
        /// The size field sits at record start + 4, which is the last two bytes of the 4-byte
        /// header written after these 2 version bytes.
        /// </summary>
        private const short FileVersionLength = 2;  // 2 bytes are used to write the File version 
        private const int PositionToWriteFileSize = 4;
        #endregion
        
        #region Constructors And Destructors
        public GulliverNetworkWriter(NetworkWriterLoggingMode loggingMode)
        {
            // When logging is on, a static timestamp string is set once here, so all instances
            // share it from then on.
            this.loggingMode = loggingMode;

            if(loggingMode != NetworkWriterLoggingMode.None)
            {
                Logger.SetDateTimeStampString();
            }
        }

        /// <summary>
        /// Runs only if Dispose was never called; it passes false, so the logger is left alone and
        /// only the binary writer is closed.
        /// </summary>
        ~GulliverNetworkWriter()
        {
            Dispose(false);
        }
        #endregion
        
        #region Props
        /// <summary>
        /// Valid only after an Initialize call has created binaryWriter.
        /// </summary>
        public Stream BaseStream
        {
            get { return binaryWriter.BaseStream; }
        }

        /// <summary>
        /// Static, so the flag is shared by every writer instance in the process, not kept per
        /// record.
        /// </summary>
        private static bool shouldCSVHeadersBeWritten = true;

        internal static bool ShouldWriteCSVHeaders
        {
            get
            {
                return shouldCSVHeadersBeWritten;
            }
            set
            {
                shouldCSVHeadersBeWritten = value;
            }
        }
        #endregion
        
        #region IWriter Members
        public void Write(string propertyName, PropertyDelegate<uint> propertyDel)
        {
            if (IsForProcessor(propertyName))
                Write(propertyName, propertyDel());
        }

        public void Write(string propertyName, PropertyDelegate<uint?> propertyDel)
        {
            if (IsForProcessor(propertyName))
                Write(propertyName, propertyDel());
        }

        public void Write(string propertyName, PropertyDelegate<ushort> propertyDel)
        {
            if (IsForProcessor(propertyName))
                Write(propertyName, propertyDel());
        }

        /// <summary>
        /// The enum is cast to ushort, so only its low 16 bits reach the stream, as a 2-byte
        /// big-endian value.
        /// </summary>
        public void Write(string propertyName, ObjectType objectType)
        {
            ushort type = (ushort)objectType;
            Write(propertyName, type);
        }
        
        public void Write(string propertyName, bool propertyValue)
        {
            // BitConverter yields a single byte for a bool, so the reversal in
            // WriteByteDataToStream leaves it unchanged.
            byte[] vByteArray = BitConverter.GetBytes(propertyValue);
            WriteByteDataToStream(vByteArray, TypeCode.Boolean, propertyName);
        }

        public void Write(string propertyName, bool? propertyValue)
        {
            // A null bool goes out as false, so the processor cannot tell it apart from an
            // explicit false.
            if (propertyValue == null)
            {
                propertyValue = false;
            }
            Write(propertyName, propertyValue.Value);
        }
        
        public void Write(string propertyName, byte propertyValue)
        {
            WriteByteDataToStream(new byte[1] { propertyValue }, TypeCode.Byte, propertyName);
        }

        public void Write(string propertyName, sbyte propertyValue)
        {
            WriteByteDataToStream(new byte[] { (byte)propertyValue }, TypeCode.SByte, propertyName);
        }

        public void Write(string propertyName, Byte[] propertyValue)
        {
              // On a little-endian host the array is reversed here and reversed again in
              // WriteByteDataToStream, because it is tagged Byte, so the bytes reach the stream in
              // the caller's order.
              if (BitConverter.IsLittleEndian && IsForProcessor(propertyName))
              {
                  Array.Reverse(propertyValue);
              }
              WriteByteDataToStream(propertyValue, TypeCode.Byte, propertyName);
        }

        public void Write(string propertyName, byte? propertyValue)
        {
            // Unlike the bool, short and int nullable overloads, a null here is replaced by the
            // property's configured NullValue; if that is also null, the field is omitted from the
            // record entirely.
            if (IsForProcessor(propertyName))
            {
                if (propertyValue == null)
                {
                    // The key is known to exist because IsForProcessor checked it just above.
                    uint? temp = writerInfoItem.PropertyInfoList[propertyName].NullValue;
                    // The cast to byte keeps only the low 8 bits of NullValue.
                    propertyValue = (temp == null) ? null : (byte?) temp;
                }

                if (propertyValue != null)
                    WriteByteDataToStream(new byte[1] { (byte)propertyValue }, TypeCode.Byte, propertyName);
            }
        }

        public void Write(string propertyName, ushort propertyValue)
        {
            byte[] shortByte = BitConverter.GetBytes(propertyValue);

            WriteByteDataToStream(shortByte, TypeCode.UInt16, propertyName);
        }

        public void Write(string propertyName, short propertyValue)
        {
            byte[] shortByte = BitConverter.GetBytes(propertyValue);

            WriteByteDataToStream(shortByte, TypeCode.Int16, propertyName);
        }

        public void Write(string propertyName, short? propertyValue)
        {
            // Null is sent as 0; no per-property NullValue is consulted for this type.
            if (propertyValue == null)
            {
                propertyValue = 0;
            }
            byte[] shortByte = BitConverter.GetBytes(propertyValue.Value);

            WriteByteDataToStream(shortByte, TypeCode.Int16, propertyName);
        }

        public void Write(string propertyName, uint propertyValue)
        {
            // Four bytes in host order; WriteByteDataToStream flips them to big-endian, so 1 is
            // sent as 00 00 00 01.
            byte[] intByte = BitConverter.GetBytes(propertyValue);
            WriteByteDataToStream(intByte, TypeCode.UInt32, propertyName);
        }

        public void Write(string propertyName, ulong propertyValue)
        {
        }

        public void Write(string propertyName, int propertyValue)
        {
            byte[] intByte = BitConverter.GetBytes(propertyValue);
            WriteByteDataToStream(intByte, TypeCode.Int32, propertyName);
        }

        public void WriteFixedLengthString(string propertyName, string propertyValue)
        {
            byte[] byteArray = null;
            // A maximum of 0 means the property has no text slot, so nothing is written and
            // EncodeString's zero-length exception is never reached from here.
            int maxNumberOfCharacters = writerInfoItem.GetMaxUnicodeCharacters(propertyName);
            
            if(maxNumberOfCharacters == 0)
                return;

            // The name comparison is case-insensitive through ToUpper, so NOTES text is cut to 50
            // characters before the length check in EncodeString can reject it.
            if (propertyName.ToUpper() == "NOTES" && propertyValue != null && propertyValue.Length > 50)
                propertyValue = propertyValue.Substring(0, 50);

            byteArray = EncodeString(propertyValue, maxNumberOfCharacters);

            WriteByteDataToStream(byteArray, TypeCode.String, propertyName);
        }

        public void WriteVariableLengthString(string propertyName, string propertyValue)
        {
            byte[] byteArray = null;
            if (string.IsNullOrEmpty(propertyValue))
                propertyValue = string.Empty;

            // The count includes a terminator character; Convert.ToUInt16 throws if the string has
            // 65535 or more characters.
            ushort stringLength = Convert.ToUInt16(propertyValue.Length + 1);
            if (propertyValue.Length > 0)
            {
                // Layout is a 2-byte length prefix then UTF-16 text plus a 2-byte terminator; for
                // "Hi" the count is 3 and the array is 3*2+2 = 8 bytes.
                byteArray = new byte[(stringLength * 2) + 2];

                byte[] propertyByteArray = BitConverter.GetBytes(stringLength);
                // BitConverter gives the low byte first on a little-endian host; the reversal puts
                // the high byte first, so a count of 3 becomes 00 03.
                Array.Reverse(propertyByteArray);
                Array.Copy(propertyByteArray, byteArray, 2);

                // EncodeString with a maximum equal to the string length returns exactly
                // length*2+2 bytes, text then a zero terminator, which fills the rest of the
                // array; for "Hi", 6 bytes land at offset 2.
                Array.Copy(EncodeString(propertyValue, propertyValue.Length), 0, byteArray, 2, (propertyValue.Length * 2) + 2);
            }
            else
            {
                byteArray = new byte[2];
                // An empty string is sent as only a zero length prefix, two zero bytes, with no
                // terminator.
                byte[] propertyByteArray = BitConverter.GetBytes(stringLength - 1);
                Array.Reverse(propertyByteArray);
                Array.Copy(propertyByteArray, byteArray, 2);
            }
            // Tagged String so WriteByteDataToStream does not reverse the already ordered bytes.
            WriteByteDataToStream(byteArray, TypeCode.String, propertyName);
        }

        public void Write(string propertyName, string propertyValue)
        {
            // The per-type WriterInfoItem decides the string layout for every string of that
            // object type.
            if (writerInfoItem.IsUsingVariableLengthString)
            {
                WriteVariableLengthString(propertyName, propertyValue);
            }
            else
            {
                WriteFixedLengthString(propertyName, propertyValue);
            }
        }

        public void Write(string propertyName, string propertyValue, bool sendInAsciiFormat)
        {
            if (!sendInAsciiFormat)
            {
                Write(propertyName, propertyValue);
                return;
            }
            byte[] byteArray = null;
            // The ASCII path reads GetMaxCharacters, a separate limit from the Unicode maximum
            // used by WriteFixedLengthString.
            int maxNumberOfCharacters = writerInfoItem.GetMaxCharacters(propertyName);
            if (maxNumberOfCharacters == 0)
                return;
            byteArray = EncodeStringInAscii(propertyValue, maxNumberOfCharacters);
            WriteByteDataToStream(byteArray, TypeCode.String, propertyName);
        }
        public void Write(string propertyName, Guid propertyValue)
        {
            // Tagged Object, so the 16 bytes go out in Guid.ToByteArray order with no endian
            // reversal.
            WriteByteDataToStream(propertyValue.ToByteArray(), TypeCode.Object, propertyName);
        }

         public void Write(string propertyName, Guid? propertyValue)
         {
             // A null Guid is sent as sixteen zero bytes.
             if (propertyValue == null)
                 propertyValue = Guid.Empty;
             Write(propertyName, propertyValue.Value);
         }

         public void Write(string propertyName, uint[] propertyValue)
         {
             if(propertyValue == null)
                 throw new BelridorInvalidArgumentException(I18NStringKey.CommonArgumentsBelridorInvalidArgument, "propertyValue");

             // The whole array is written as one field with no count prefix, so the processor must
             // know the element count.
             byte[] byteArray = new byte[propertyValue.Length * 4]; //4 bytes per uint 

             for (int i = 0; i < propertyValue.Length; i++)
             {
                 byte[] uintByte = BitConverter.GetBytes(propertyValue[i]);
                 // Each element is made big-endian here because the Object tag stops
                 // WriteByteDataToStream from reversing; [1, 2] becomes 00 00 00 01 00 00 00 02.
                 if (BitConverter.IsLittleEndian)
                        Array.Reverse(uintByte);

                 uintByte.CopyTo(byteArray, i*4);
             }
             
             WriteByteDataToStream(byteArray, TypeCode.Object, propertyName);
         }

        public void Write(string propertyName, IPAddress propertyValue)
        {
            if (propertyValue == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.CommonArgumentsBelridorInvalidArgument, "propertyValue");
            // GetAddressBytes is already in network order, 4 bytes for IPv4 and 16 for IPv6, so
            // the Object tag keeps it unreversed.
            WriteByteDataToStream(propertyValue.GetAddressBytes(), TypeCode.Object, propertyName);
        }

        public void Write(string propertyName, ushort? propertyValue)
        {
            if (propertyValue == null)
            {
                propertyValue = 0;
            }
            byte[] shortByte = BitConverter.GetBytes(propertyValue.Value);

            WriteByteDataToStream(shortByte, TypeCode.UInt16, propertyName);
        }

        public void Write(string propertyName, uint? propertyValue)
        {
            if (IsForProcessor(propertyName))
            {
                if (propertyValue == null)
                {
                    // As with byte? and double?, null falls back to the configured NullValue, and
                    // a null NullValue leaves the field out of the record.
                    propertyValue = writerInfoItem.PropertyInfoList[propertyName].NullValue;
                }

                if (propertyValue != null)
                {
                    byte[] intByte = BitConverter.GetBytes(propertyValue.Value);
                    WriteByteDataToStream(intByte, TypeCode.UInt32, propertyName);
                }
            }
        }

        public void Write(string propertyName, int? propertyValue)
        {
            if (propertyValue == null)
            {
                propertyValue = 0;
            }
            byte[] intByte = BitConverter.GetBytes(propertyValue.Value);
            WriteByteDataToStream(intByte, TypeCode.Int32, propertyName);
        }

        public void WriteDouble(string propertyName, double propertyValue)
        {
            if (IsForProcessor(propertyName))
            {
                // The 8 IEEE 754 bytes are reversed to big-endian in WriteByteDataToStream on
                // little-endian hosts.
                byte[] dByte = BitConverter.GetBytes(propertyValue);
                WriteByteDataToStream(dByte, TypeCode.Double, propertyName);
            }
        }
        
        public void WriteDouble(string propertyName, double? propertyValue)
        {
            if (IsForProcessor(propertyName))
            {
                if (propertyValue == null)
                {
                    uint? temp = writerInfoItem.PropertyInfoList[propertyName].NullValue;
                    // The fallback is the integer NullValue converted to double, so a NullValue of
                    // 5 is sent as 5.0.
                    propertyValue = (temp == null) ? null : (double?)temp;
                }

                if (propertyValue != null)
                {
                    byte[] byteArray = BitConverter.GetBytes((double)propertyValue);
                    WriteByteDataToStream(byteArray, TypeCode.Double, propertyName);
                }
            }
        }
        #endregion

        #region IWriter Creation Members
        public void Write(string propertyName, DateTime propertyValue)
        {
            Write(propertyName, (DateTime?)propertyValue);
        }

        /// <summary>
        /// The image goes out as the bytes of its PNG encoding in one field, as a byte array does.
        /// </summary>
        public void Write(string propertyName, System.Drawing.Image propertyValue)
        {
            if (IsForProcessor(propertyName))
            {
                using (MemoryStream imageStream = new MemoryStream())
                {
                    propertyValue.Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
                    Write(propertyName, imageStream.ToArray());
                }
            }
        }

        public void Write(string propertyName, DateTime? propertyValue)
        {
            if (IsForProcessor(propertyName))
            {
                // A null DateTime? converts to an empty string, which the string overloads then
                // encode as an empty string; the text form follows the current culture.
                Write(propertyName, propertyValue.ToString());
            }
        }
        #endregion
        
        #region Public Methods
        /// <summary>
        /// Sets up the per-type info and a fresh stream but writes no version or header and creates
        /// no instance logger, so logging writes through WriteByteDataToStream would have no logger
        /// to use.
        /// </summary>
        public void Initialize(ObjectType objectType)
        {
            writerInfoItem = WriterInfo.InfoDictionary[objectType];

            if (loggingMode != NetworkWriterLoggingMode.None)
            {
                Logger.InitializeForObjectType();
            }
            InitializeBinaryWriter();
        }

        public NetworkWriterLoggingMode Initialize(ObjectType objectType, NetworkWriterLoggingMode customLoggingModeForObjectType)
        {
            // The previous mode is returned, not restored, so the caller must put it back if the
            // override should apply to one object only.
            NetworkWriterLoggingMode cachedLogModeToRevertTo = loggingMode;
            loggingMode = customLoggingModeForObjectType;
            
            Initialize(objectType);

            return cachedLogModeToRevertTo;
        }

        /// <summary>
        /// Write properties for the object 
        /// This method is for the GulliverNetworkWriter class only  
        /// </summary>
        public void PerformWrites(IDomainObject obj)
        {
            ((DomainObjectBase)obj).WriteProperties(this);
            // Must follow Initialize(IDomainObject); it measures from currentObjectSizePosition,
            // so every byte the object wrote, plus the 6 leading bytes, counts toward the size.
            PopulateTransferSize(this.binaryWriter, this.currentObjectSizePosition);
        }
        public void FinalizeWriter()
        {
            if (binaryWriter != null)
            {
                // Closing the BinaryWriter also closes its MemoryStream, so BaseStream contents
                // must be read before this call.
                binaryWriter.Close();
            }

            // Clearing the info item means any later Write call fails until Initialize runs again.
            writerInfoItem = null;

            if (logger != null)
            {
                logger.CleanUpTextWriterAndStream();
                logger.CleanUpCSVWriterAndStream();
            }
            else
            {
                // With no instance logger, the static cached logging streams are released instead.
                Logger.CleanUpCachedTextWriterAndStream();
                Logger.CleanUpCachedCSVWriterAndStream();
            }
        }
        /// <summary>
        /// Starts a new record: optional logger, per-type info, a fresh stream, then version and
        /// header bytes in that order, since the size patch expects the header at record start + 2.
        /// </summary>
        public void Initialize(IDomainObject obj)
        {
            if (loggingMode != NetworkWriterLoggingMode.None)
            {
                logger = new Logger(obj, loggingMode);
            }

            // The object must implement IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>
            // or this cast throws.
            writerInfoItem = WriterInfo.InfoDictionary[((IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>)obj).ObjectType];

            InitializeBinaryWriter();

            // On a fresh MemoryStream this is 0, so the size patch lands at offset 4.
            currentObjectSizePosition = binaryWriter.BaseStream.Position;

            AddFlatFileVersion(binaryWriter.BaseStream);

            AddHeaderToMemoryStream(binaryWriter.BaseStream, obj.IsDeleted);
        }

        private void AddFlatFileVersion(Stream baseStream)
        {

            // Adding file version information 
            byte[] byteData = new byte[GulliverNetworkWriter.FileVersionLength] { 0, 1 };
            
            baseStream.Write(byteData, 0, byteData.Length);            
        }

        public void Finalize(bool logAFailedCondition)
        {
            if (loggingMode != NetworkWriterLoggingMode.None)
            {
                // The size is measured from the record start to the current position and cast to
                // ushort without the range check that PopulateTransferSize applies.
                ushort fileSize = (ushort)(binaryWriter.BaseStream.Position - currentObjectSizePosition);
                if (!logAFailedCondition)
                {
                    // Requires the logger created by Initialize(IDomainObject) when logging is on.
                    logger.FinalizeLogging(fileSize);
                }
                else
                {
                    logger.FinalizeLogging(fileSize);
                }

            }
        }

        public static void PopulateTransferSize(BinaryWriter binaryWriter, long startPosition)
        {
            //Populate the file Size value in an uint16 value
            if (binaryWriter.BaseStream.Position - startPosition > UInt16.MaxValue)
                throw new BelridorException(I18NStringKey.NetworkFramework_GulliverNetworkWriter_SerializationFailed);
            
            // For a 6-byte preamble and 10 bytes of fields the size is 16, stored host-ordered as
            // 16, 0 on a little-endian host.
            byte[] byteArray = BitConverter.GetBytes((ushort)(binaryWriter.BaseStream.Position - startPosition));

            //Set the current position of the stream to the BeginingOfStream + 4 bytes - this is where we have to insert the file size
            binaryWriter.BaseStream.Position = startPosition + GulliverNetworkWriter.PositionToWriteFileSize;

            int lsb = 0;
            int msb = 1;
            // Index 1 holds the high byte on a little-endian host, so writing byteArray[1] first
            // gives big-endian; 16 is written as 0, 16.
            if (BitConverter.IsLittleEndian)
            {
                lsb = 1;
                msb = 0;
            }

            binaryWriter.BaseStream.WriteByte(byteArray[lsb]);
            binaryWriter.BaseStream.WriteByte(byteArray[msb]);

            //Reset the position to the end of the stream
            binaryWriter.BaseStream.Position = binaryWriter.BaseStream.Length;
        }

        public static void AddHeaderToMemoryStream(Stream stream)
        {
            AddHeaderToMemoryStream(stream, false);
        }

        public static void AddHeaderToMemoryStream(Stream stream, bool deleteObject)
        {
            byte[] byteData;

            // A live object gets a leading byte of 16 and a deleted one gets 0; the last two
            // header bytes are placeholders overwritten by the size.
            if (!deleteObject)
            {
                byteData = new byte[GulliverNetworkWriter.PositionToWriteFileSize] { 16, 0, 0, 0 };
            }
            else
            {
                byteData = new byte[GulliverNetworkWriter.PositionToWriteFileSize] { 0, 0, 0, 0 };
            }

            stream.Write(byteData, 0, byteData.Length);
        }

        public static string GetCurrentOutputFolder()
        {
            return Logger.GetCurrentOutputFolder();
        }

        public static void writeToCSV(bool shouldHeadersBeWritten)
        {
            Logger.writeCSVTuple(shouldHeadersBeWritten);
        }

        public static bool isLoggingModeCSV()
        {
            // A plain substring test on the configured mode text, so any value containing CSVFiles
            // counts as CSV logging.
            return GulliverConfiguration.Instance.NetworkWriterLoggingMode.Contains("CSVFiles");
        }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Each call replaces binaryWriter with one over a new empty stream; every write in this
        /// class passes byte arrays, so the encoding given here does not shape the output.
        /// </summary>
        private void InitializeBinaryWriter()
        {
            //The MemoryStream sent to the BinaryWriter disposes of the Stream
            binaryWriter = new BinaryWriter(new MemoryStream(), System.Text.Encoding.BigEndianUnicode);
        }

        private void WriteByteDataToStream(byte[] dataByteArray, TypeCode dataType, string propertyName)
        {
            // Fields not listed for the object type or not flagged for the processor are dropped
            // silently, in the stream and in the log.
            if (IsForProcessor(propertyName))
            {
                // Numeric types are flipped to big-endian here; String and Object callers must
                // supply bytes already in wire order.
                if (dataType != TypeCode.String && dataType != TypeCode.Object && BitConverter.IsLittleEndian)
                    Array.Reverse(dataByteArray);

                binaryWriter.Write(dataByteArray, 0, dataByteArray.Length);

                if (loggingMode != NetworkWriterLoggingMode.None)
                {
                    // The log receives the bytes after reversal, matching what was written to the
                    // stream.
                    logger.Log(propertyName, dataByteArray);
                }
            }
        }

        private static byte[] EncodeString(string propertyValue, int maxNumberOfCharacters)
        {
            if (maxNumberOfCharacters == 0)
            {
                throw new BelridorNetworkWriterZeroLengthBufferException();
            }
            // Null or empty becomes a single NUL character, so it encodes to 2 zero bytes.
            if (string.IsNullOrEmpty(propertyValue))
            {
                propertyValue = (char)0x0 + String.Empty;
            }

            byte[] stringByteArray;
            
            // The UTF-16 encoding is picked by host byte order: BigEndianUnicode on little-endian
            // hosts, Encoding.Unicode otherwise.
            if (BitConverter.IsLittleEndian)
            {
                stringByteArray = Encoding.BigEndianUnicode.GetBytes(propertyValue.ToCharArray());
            }
            else
            {
                stringByteArray = Encoding.Unicode.GetBytes(propertyValue.ToCharArray());
                
            }

            int byteArrayLength = (maxNumberOfCharacters * 2);
            if (maxNumberOfCharacters * 2 >= stringByteArray.Length)
            {
                // The buffer is maximum*2 + 2 bytes and the tail stays zero; a maximum of 4 with
                // "AB" gives 10 bytes, 4 of text and 6 zeros, which supply the terminator and
                // padding.
                byteArrayLength = (maxNumberOfCharacters * 2) + 2;
            }
            else
            {
                // Text needing more than maximum*2 bytes is rejected, not truncated.
                throw new BelridorNetworkWriterStringBufferTooSmallException();
            }

            byte[] byteArray = new byte[byteArrayLength];
            stringByteArray.CopyTo(byteArray, 0);

            return byteArray;
        }

        private static byte[] EncodeStringInAscii(string propertyValue, int maxNumberOfCharacters)
        {
            if (maxNumberOfCharacters == 0)
            {
                throw new BelridorNetworkWriterZeroLengthBufferException();
            }
            if (string.IsNullOrEmpty(propertyValue))
            {
                propertyValue = (char)0x0 + String.Empty;
            }

            byte[] stringByteArray;

            // Characters outside ASCII are encoded with the ASCII encoder's replacement byte, so
            // each still takes one byte.
            stringByteArray = Encoding.ASCII.GetBytes(propertyValue.ToCharArray());
            
            // The buffer holds the maximum plus one terminator byte; a maximum of 5 with "ABC"
            // gives 6 bytes, the three letters then three zeros.
            int byteArrayLength = (maxNumberOfCharacters == 0) ? maxNumberOfCharacters : maxNumberOfCharacters + 1;
            
            // A string longer than the maximum throws rather than being cut.
            if (maxNumberOfCharacters < stringByteArray.Length)
            {
                throw new BelridorNetworkWriterStringBufferTooSmallException();
            }
            
            byte[] byteArray = new byte[byteArrayLength];
            stringByteArray.CopyTo(byteArray, 0);

            return byteArray;
        }
        #endregion

        #region Helper Methods
        private bool IsForProcessor(string propertyName)
        {
            // Both conditions are required: a listed name and the Processor bit in its WrittenTo
            // flags.
            return writerInfoItem.PropertyInfoList.ContainsKey(propertyName) && (writerInfoItem.PropertyInfoList[propertyName].PropertyWrittenTo & WrittenTo.Processor) == WrittenTo.Processor;
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Standard dispose pattern: the disposed flag makes repeated calls do nothing, and managed
        /// logger cleanup runs only when called from Dispose, not from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (logger != null)
                    {
                        logger.CleanUpTextWriterAndStream();
                        logger.CleanUpCSVWriterAndStream();
                        // The logger is emptied of its writers and streams before it is disposed
                        // itself.
                        logger.Dispose();
                    }
                    else
                    {
                        Logger.CleanUpCachedTextWriterAndStream();
                        Logger.CleanUpCachedCSVWriterAndStream();
                    }
                }
                
                if (binaryWriter != null)
                {
                    // The binary writer is closed on both paths, so a record not read out before
                    // disposal is lost.
                    binaryWriter.Close();
                }

                disposed = true;
            }
        }

        #endregion
    }
}
