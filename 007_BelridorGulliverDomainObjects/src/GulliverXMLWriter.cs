/*
 * Records a domain object's property values as text through a Logger for diagnostic output.
 * Initialize(IDomainObject) creates the Logger and loads the per-type WriterInfoItem.
 * PerformWrites then lets the object call back the Write overloads, which turn each value into a
 * string and pass it to WriteDataToXML. Only properties whose metadata marks them for the database
 * or for both targets are logged, and null values are replaced by a default or by the metadata's
 * NullValue, or are skipped. FinalizeWriter clears the metadata and cleans up the writers, using
 * Logger's static cached ones when no Logger instance exists.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Net;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public class GulliverXMLWriter : IWriter
    {
        #region IWriter Members

        /// <summary>
        /// Created only by Initialize(IDomainObject); XMLFolderPath, Finalize and WriteDataToXML
        /// dereference it, so that call must come first.
        /// </summary>
        private Logger logger;
        /// <summary>
        /// Metadata for the current object type; FinalizeWriter sets it back to null, so writes
        /// need a new Initialize after that.
        /// </summary>
        private WriterInfoItem? writerInfoItem = null;

        /// <summary>
        /// Gets the XML folder path.
        /// </summary>
        /// <value>The XML folder path.</value>
        public string XMLFolderPath
        {
            get { return logger.XMLTimestampFolderPath; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public GulliverXMLWriter()
        {
            // The timestamp is set on Logger's static state once per writer instance.
            Logger.SetXMLDateTimeStampString();
        }

        #region Write methods

        public void Write(string propertyName, DateTime propertyValue)
        {
            // Formatted by DateTime.ToString, so the text follows the current culture.
            WriteDataToXML(propertyName, propertyValue.ToString());
        }

        public void Write(string propertyName, ObjectType objectType)
        {
            // The enum is logged as its numeric ushort code rather than its name.
            ushort objectTypeInt = (ushort)objectType;
            WriteDataToXML(propertyName, objectTypeInt.ToString());
        }

        public void Write(string propertyName, bool propertyValue)
        {
            WriteDataToXML(propertyName, propertyValue.ToString());
        }

        public void Write(string propertyName, bool? propertyValue)
        {
            if (propertyValue == null)
            {
                // A null bool is logged as False.
                propertyValue = false;
            }
            WriteDataToXML(propertyName, propertyValue.Value.ToString());
        }

        public void Write(string propertyName, byte propertyValue)
        {
            WriteDataToXML(propertyName, propertyValue.ToString());
        }

        public void Write(string propertyName, sbyte propertyValue)
        {
            WriteDataToXML(propertyName, propertyValue.ToString());
        }

        public void Write(string propertyName, byte[] propertyValue)
        {//not needed for the XML write
        }

        public void Write(string propertyName, byte? propertyValue)
        {
            if (propertyValue == null && IsForDatabase(propertyName))
            {
#pragma warning disable CS8629 // Nullable value type may be null.
                // A null takes the property's NullValue from the metadata. The lookup runs only for
                // a registered property, so an unregistered null byte? is skipped, and when
                // NullValue is null as well nothing is logged.
                propertyValue = (byte?)this.writerInfoItem.PropertyInfoList[propertyName].NullValue;
#pragma warning restore CS8629 // Nullable value type may be null.
            }
            if (propertyValue.HasValue)
            {
                WriteDataToXML(propertyName, propertyValue.ToString());
            }
        }

        public void Write(string propertyName, ushort propertyValue)
        {
            WriteDataToXML(propertyName, propertyValue.ToString());
        }

        public void Write(string propertyName, short propertyValue)
        {
            WriteDataToXML(propertyName, propertyValue.ToString());
        }

        public void Write(string propertyName, short? propertyValue)
        {
            if (propertyValue == null)
            {
                // A null short is logged as 0, as are null ushort? and int? values below.
                propertyValue = (short)0;
            }
            WriteDataToXML(propertyName, propertyValue.ToString());
        }

        public void Write(string propertyName, uint propertyValue)
        {
            WriteDataToXML(propertyName, propertyValue.ToString());
        }

        public void Write(string propertyName, ulong propertyValue)
        {
            WriteDataToXML(propertyName, propertyValue.ToString());
        }

        public void Write(string propertyName, int propertyValue)
        {
            WriteDataToXML(propertyName, propertyValue.ToString());
        }

        public void Write(string propertyName, string propertyValue)
        {
            WriteDataToXML(propertyName, propertyValue);
        }

        public void Write(string propertyName, string propertyValue, bool sendInAsciiFormat)
        {
            if (sendInAsciiFormat)
            {
                WriteDataToXML(propertyName, propertyValue);
            }
            else
            {
                WriteDataToXML(propertyName, propertyValue);
            }
        }

        public void Write(string propertyName, Guid propertyValue)
        {
            WriteDataToXML(propertyName, propertyValue.ToString());
        }

        public void Write(string propertyName, Guid? propertyValue)
        {
            if (propertyValue == null)
            {
                // A null Guid is logged as the text of Guid.Empty.
                propertyValue = Guid.Empty;
            }
            Write(propertyName, (Guid)propertyValue);
        }

        public void Write(string propertyName, uint[] propertyValue)
        {//not needed for XML Write
        }

        public void Write(string propertyName, IPAddress propertyValue)
        {
            // A null address throws BelridorInvalidArgumentException; otherwise its text form goes
            // through the string overload.
            if (propertyValue == null)
                throw new BelridorInvalidArgumentException(I18NStringKey._722, "propertyValue");

            Write(propertyName, propertyValue.ToString());
        }

        public void Write(string propertyName, ushort? propertyValue)
        {
            if (propertyValue == null)
            {
                propertyValue = (ushort)0;
            }
            WriteDataToXML(propertyName, propertyValue.ToString());
        }

        public void Write(string propertyName, uint? propertyValue)
        {
            // The registration check comes before the NullValue lookup, so an unregistered name is
            // skipped rather than failing on the dictionary index; a null whose NullValue is also
            // null logs nothing.
            if (IsForDatabase(propertyName))
            {
                if (propertyValue == null)
                {
                    propertyValue = this.writerInfoItem.PropertyInfoList[propertyName].NullValue;
                }
                if (propertyValue.HasValue)
                {
                    WriteDataToXML(propertyName, propertyValue.ToString());
                }
            }
        }

        public void Write(string propertyName, int? propertyValue)
        {
            if (propertyValue == null)
            {
                propertyValue = 0;
            }
            WriteDataToXML(propertyName, propertyValue.ToString());
        }

        public void Write(string propertyName, System.Drawing.Image propertyValue)
        {
            // Images cannot be logged, so any object that writes one through this writer gets
            // NotSupportedException.
            throw new NotSupportedException();
        }

        public void Write(string propertyName, DateTime? propertyValue)
        {
            if (propertyValue != null) //update the xml only if the propertyValue is not null
                WriteDataToXML(propertyName, propertyValue.ToString());
        }

        public void WriteDouble(string propertyName, double propertyValue)
        {
            WriteDataToXML(propertyName, propertyValue.ToString());
        }

        public void WriteDouble(string propertyName, double? propertyValue)
        {
            // Follows the uint? overload: registered properties only, null replaced by NullValue,
            // and nothing logged when that is null too.
            if (IsForDatabase(propertyName))
            {
                if (propertyValue == null)
                {
#pragma warning disable CS8629 // Nullable value type may be null.
                    propertyValue = writerInfoItem.PropertyInfoList[propertyName].NullValue;
#pragma warning restore CS8629 // Nullable value type may be null.
                }
                if (propertyValue.HasValue)
                {
                    WriteDataToXML(propertyName, propertyValue.ToString());
                }
            }
        }
        #endregion Write methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        public void Initialize(ObjectType objectType)
        {
            this.writerInfoItem = WriterInfo.InfoDictionary[objectType];
            // Unlike Initialize(IDomainObject), this creates no Logger instance, so FinalizeWriter
            // takes its static branch when only this overload ran.
            Logger.InitializeForObjectType();
        }

        /// <summary>
        /// Performs the writes.
        /// </summary>
        /// <param name="obj">The obj.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1")]
        public void PerformWrites(IDomainObject obj)
        {
            ((DomainObjectBase)obj).WriteProperties(this);
        }

        /// <summary>
        /// Finalizes this instance.
        /// </summary>
        /// <param name="logAFailedCondition">if set to <c>true</c> [log A failed condition].</param>
        public void Finalize(bool logAFailedCondition)
        {
            const ushort UnKnownCondition = 1;

            // Whatever logAFailedCondition holds, logging is finalized with the UnKnownCondition
            // code.
            if (logAFailedCondition == false)
            {
                logger.FinalizeLogging(UnKnownCondition);
            }
            else
            {
                logger.FinalizeLogging(UnKnownCondition);
            }
        }

        /// <summary>
        /// Logs the info  text for  the current XML.
        /// </summary>
        public void FinalizeWriter()
        {
            writerInfoItem = null;
            // With no Logger instance, the static cached text and CSV writers are cleaned up
            // instead.
            if (logger != null)
            {
                logger.CleanUpTextWriterAndStream();
                logger.CleanUpCSVWriterAndStream();
            }
            else
            {
                Logger.CleanUpCachedTextWriterAndStream();
                Logger.CleanUpCachedCSVWriterAndStream();
            }
        }


        private bool IsForDatabase(string propertyName)
        {
            // A property counts when its flags include every bit of WrittenTo.Database or every
            // bit of WrittenTo.Both; unregistered names return false.
            if (writerInfoItem!.PropertyInfoList.ContainsKey(propertyName))
                return ((writerInfoItem.PropertyInfoList![propertyName].PropertyWrittenTo & WrittenTo.Database) == WrittenTo.Database)
                    || ((writerInfoItem.PropertyInfoList![propertyName].PropertyWrittenTo & WrittenTo.Both) == WrittenTo.Both);
            return false;
        }

        private void WriteDataToXML(string propertyName, string propertyValue, bool checkForWriterInfoRegistration = true)
        {
            // Passing checkForWriterInfoRegistration as false logs the value even for a name
            // outside the metadata.
            if ((checkForWriterInfoRegistration == false) || IsForDatabase(propertyName))
            {
                this.logger.Log(propertyName, propertyValue);
            }

            // A ModelInfoID also logs the model's BelridorModelNumberBase, looked up by numeric id;
            // this runs even when the ID itself was filtered out, and Convert.ToUInt32 throws
            // FormatException when the text is not a number.
            if (propertyName.Equals("ModelInfoID", StringComparison.InvariantCultureIgnoreCase))
            {
                uint id = Convert.ToUInt32(propertyValue);
                this.logger.Log("BelridorModelNumberBase", ModelInfoController.GetController().GetModelInfo(id).BelridorModelNumberBase);
            }
        }

        /// <summary>
        /// Initializes this instance with domain object.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// Suppress since obj is proper named parameter
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0")]
        public void Initialize(IDomainObject obj)
        {
            // A new Logger is created for each object, replacing the one from any previous object.
            logger = new Logger(obj, NetworkWriterLoggingMode.XMLContainingDomainObjects);
            this.writerInfoItem = WriterInfo.InfoDictionary[obj.ObjectType];
        }

        /// <summary>
        /// Clear Objects List.
        /// </summary>
        public void ClearObjectsList()
        {
            Logger.ClearXMLDocumentsList();
        }

        public void Write(string propertyName, PropertyDelegate<uint> propertyDel)
        {
            // The delegate is invoked at once and routed to the value overload, so unlike DBWriter
            // the getter always runs; the two overloads below do the same.
            Write(propertyName, propertyDel());
        }

        public void Write(string propertyName, PropertyDelegate<uint?> propertyDel)
        {
            Write(propertyName, propertyDel());
        }

        public void Write(string propertyName, PropertyDelegate<ushort> propertyDel)
        {
            Write(propertyName, propertyDel());
        }

        public void Write<T>(string propertyName, T value, bool checkForWriterInfoRegistration)
        {
            // value.ToString() needs a non-null value; the text then goes through the same filter
            // and ModelInfoID handling as every other write.
            WriteDataToXML(propertyName, value.ToString(), checkForWriterInfoRegistration);
        }

        #endregion IWriter Members
    }
}
