/*
 * Writes per-object diagnostic logs of a transfer in up to five formats chosen by the
 * NetworkWriterLoggingMode flags: raw bytes, a readable hex text dump, hex CSV rows, an XML layout
 * of property sizes, and an XML that groups the properties of domain objects by type. The static
 * setters first pick the timestamp that names the run's folders and reset the per-type counter. A
 * Logger is then built for each object, which creates the folders and opens or reuses its writers.
 * Log is called once per property, then FinalizeLogging or FinalizeXMLLogging closes out the
 * object, and writeCSVTuple writes the queued CSV row. The text and CSV writers, the CSV queues,
 * the folder cache and the generated XML documents are static, so consecutive loggers share them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DomainObjects.NetworkFormatter
{
    /// <summary>
    /// One instance serves one domain object, but much of its state is static, so instances must be
    /// used one after another rather than overlapping.
    /// </summary>
    internal class Logger : IDisposable
    {
        private BinaryWriter binaryWriter;
        private StreamWriter textWriter;
        private StreamWriter csvWriter;
        /// <summary>
        /// Despite its name this is an XmlDocument holding this object's property layout; its root
        /// element is only attached to it when logging is finalized.
        /// </summary>
        private XmlDocument xmlTextWriter = new XmlDocument();
        private XmlElement xmlRootElement;
        private FileStream binaryFileStream;
        private FileStream textFileStream;
        private FileStream csvFileStream;
        private NetworkWriterLoggingMode loggingMode;
        private bool disposed = false;
        /// <summary>
        /// Shared by every logger and appended to each base folder to form the run folder. If
        /// neither setter has run it is null, and string concatenation then adds nothing.
        /// </summary>
        private static string dateTimeStampString;
        /// <summary>
        /// Counts loggers built since the last InitializeForObjectType, so binary file names stay
        /// unique within one object type.
        /// </summary>
        private static int objectCount;
        private string path;
        /// <summary>
        /// Static running index used as ByteOrder in the XML layout; each constructor in an XML
        /// mode resets it to zero.
        /// </summary>
        private static int propertyCount;
        /// <summary>
        /// The shared per-type document that Log(string, string) appends Property elements to; it
        /// is set by InitializeDomainObjectToXMLWriter.
        /// </summary>
        private XmlDocument currentXMLObjectToWrite;

        private IDomainObject currentDomainObjectToWrite;
        private string xmlTimestampFolderPath;
        /// <summary>
        /// Set only in XMLContainingDomainObjects mode, and only when an XML base folder is
        /// configured; otherwise it stays null.
        /// </summary>
        public string XMLTimestampFolderPath
        {
            get
            {
                return xmlTimestampFolderPath;
            }
            private set
            {
                if (xmlTimestampFolderPath != value)
                {
                    xmlTimestampFolderPath = value;
                }
            }
        }

        /// <summary>
        /// writeCSVTuple and writeNewLineForNewTupleBeginning write through this field, so a
        /// CSV-mode logger must have opened it before they are called, or they hit a null
        /// reference.
        /// </summary>
        internal static System.IO.StreamWriter cachedCSVWriter = null;
        /// <summary>
        /// Full path the cached CSV writer is open on; empty means no writer is cached, which
        /// forces the next InitializeCSVWriter to open a new stream.
        /// </summary>
        private static string cachedCSVWriterFileName = string.Empty;
        private static System.IO.StreamWriter cachedTextWriter = null;
        private static string cachedTextWriterFileName = string.Empty;
        private static FileStream cachedCSVFileStream = null;
        /// <summary>
        /// Filled by Log in CSV mode and emptied by writeCSVTuple. Being static, values from
        /// several loggers build up into one row until it is written.
        /// </summary>
        private static Queue<string> csvHeaderTupleBuffer = new Queue<string>();
        private static Queue<byte[]> csvTupleBuffer = new Queue<byte[]>();

        private static FileStream cachedTextFileStream = null;
        /// <summary>
        /// Cache of folders already checked or created: both the base format folders and the run
        /// folders, compared as case-sensitive strings.
        /// </summary>
        private static List<string> verifiedDirectories = new List<string>();
        /// <summary>
        /// One document per object type in domain-object XML mode, reused by later loggers of the
        /// same type until ClearXMLDocumentsList runs.
        /// </summary>
        private static List<XmlDocument> xmlDocumentsGenerated = new List<XmlDocument>();

        internal static void SetDateTimeStampString()
        {
            // The sortable "s" pattern is culture-invariant and uses dashes in the date, so in
            // practice only the colons of the time part change, becoming dots so the result is a
            // valid folder name.
            dateTimeStampString = DateTime.Now.ToString("s");
            dateTimeStampString = dateTimeStampString.Replace("/", "_");
            dateTimeStampString = dateTimeStampString.Replace(":", ".");
        }

        internal static void InitializeForObjectType()
        {
            // Restarts the numeric suffix in binary file names at 1 for the next object type.
            objectCount = 0;
        }

        private static void Clear()
        {
            // Each getter creates its base folder if it is missing, then the whole folder tree is
            // deleted recursively.
            DeleteAllFilesUnderFolder(GetBinaryFilePath());
            DeleteAllFilesUnderFolder(GetTextFilePath());
            DeleteAllFilesUnderFolder(GetXmlFilePath());
        }

        /// <summary>
        /// write either the CSV column names or the CSV column data as one row
        /// </summary>
        /// <param name="shouldHeadersBeWritten"></param>
        internal static void writeCSVTuple(bool shouldHeadersBeWritten)
        {
            //write out the column names to the file
            if (shouldHeadersBeWritten)
            {
                // Header mode joins the queued names with commas, with no comma after the last.
                // Example: queue "A", "B" gives "A,B".
                while (csvHeaderTupleBuffer.Count > 0)
                {
                    if (csvHeaderTupleBuffer.Count == 1)
                    {
                        cachedCSVWriter.Write(csvHeaderTupleBuffer.Dequeue());
                    }
                    else
                    {
                        cachedCSVWriter.Write(csvHeaderTupleBuffer.Dequeue() + ",");
                    }
                }
            }
            else
            {
                //write out the column data 
                while (csvTupleBuffer.Count > 0)
                {

                    // The last value in the queue ends without a comma, and each byte is followed
                    // by a space. Earlier values separate bytes with spaces and end in a comma.
                    // Example: {01,0A} then {FF} writes "01 0A,FF ".
                    if (csvTupleBuffer.Count == 1)
                    {
                        byte[] finalByte = csvTupleBuffer.Dequeue();
                        for (int i = 0; i < finalByte.GetLength(0); i++)
                        {
                            cachedCSVWriter.Write(finalByte[i].ToString("X2", I18NManager.InvariantCulture) + " ");
                        }
                    }
                    else
                    {
                        // An empty array at this position writes only the separating comma.
                        byte[] tempByte = csvTupleBuffer.Dequeue();
                        int i = 0;
                        for (; i < tempByte.GetLength(0) - 1; i++)
                        {
                            cachedCSVWriter.Write(tempByte[i].ToString("X2", I18NManager.InvariantCulture) + " ");
                        }
                        cachedCSVWriter.Write((tempByte.Length > 0 ? tempByte[i].ToString("X2", I18NManager.InvariantCulture) : string.Empty) + ",");
                    }
                }
            }

            // Write new line to have new row of tuple 
            writeNewLineForNewTupleBeginning();
        }

        /// <summary>
        /// Clear the list of XML documents generated by XML logger
        /// This function is used by tests to specify the start of reading the XML files generated by Logger
        /// </summary>
        public static void ClearXMLDocumentsList()
        {
            // After clearing, the next domain-object logger of any type starts a fresh document,
            // so earlier documents are no longer extended or saved.
            xmlDocumentsGenerated.Clear();
        }

        internal static void SetXMLDateTimeStampString()
        {
            //serialize date time to xml type dateTime format : https://www.w3.org/TR/xmlschema11-2/#dateTime

            dateTimeStampString = DateTime.Now.ToString("yyy-MM-ddTHH:mm:ss.ffffff");
            // Overwrites the same shared stamp that SetDateTimeStampString sets. Colons become
            // dots so the value can be used in a folder path.
            dateTimeStampString = dateTimeStampString.Replace("/", "_");
            dateTimeStampString = dateTimeStampString.Replace(":", ".");
        }

        public Logger(IDomainObject obj, NetworkWriterLoggingMode loggingMode)
        {
            string rmsname;
            string fileName;
            string temp;

            // A null object leaves every field at its default, so no writer or document is opened
            // for this instance.
            if (obj != null)
            {
                this.loggingMode = loggingMode;
                objectCount++;

                // The cast throws InvalidCastException if the object does not derive from
                // DomainObjectBase.
                rmsname = ((DomainObjectBase)obj).Name;
                if (rmsname != null)
                {
                    // Example: type Valve, third logger of the run, name "A/B", Id 42 gives
                    // "Valve3_AB_42".
                    temp = obj.ObjectType.ToString() + objectCount.ToString() + "_" + RemoveSpecialCharacters(rmsname.ToString())
                                            + "_" + obj.Id.ToString();
                }
                else
                {
                    // A null name leaves an empty field between the underscores, so the name keeps
                    // the same layout.
                    temp = obj.ObjectType.ToString() + objectCount.ToString() + "__" + obj.Id.ToString();

                }

                // A null base path disables a format silently. The binary path adds its own
                // backslash before the stamp, while the other formats append the stamp straight
                // after the base path's trailing backslash.
                if (((this.loggingMode & NetworkWriterLoggingMode.BinaryFiles) == NetworkWriterLoggingMode.BinaryFiles) && (GetBinaryFilePath() != null))
                {
                    fileName = temp + ".bin";
                    // Binary output is one file per object. Text, CSV and XML output is one file
                    // per object type inside the run folder.
                    InitializeBinaryWriter(GetBinaryFilePath() + "\\" + dateTimeStampString, fileName);
                }
                if (((this.loggingMode & NetworkWriterLoggingMode.TextFiles) == NetworkWriterLoggingMode.TextFiles) && (GetTextFilePath() != null))
                {
                    fileName = obj.ObjectType.ToString() + ".txt";
                    InitializeTextWriter(GetTextFilePath() + dateTimeStampString, fileName);
                    // Each object adds its own block to the shared per-type text file, so blank
                    // lines and a rule separate it from the previous object.
                    textWriter.WriteLine();
                    textWriter.WriteLine();
                    textWriter.WriteLine();
                    textWriter.WriteLine("************************************************************************************");
                    textWriter.WriteLine("--------- Readable Object Information ---------");
                    textWriter.WriteLine("Name:  " + rmsname);
                    textWriter.WriteLine("ID:    " + obj.Id.ToString());
                    textWriter.WriteLine("Type:  " + obj.ObjectType.ToString());
                    textWriter.WriteLine(" ");
                    textWriter.WriteLine("Object Transferred to: ");
                    textWriter.WriteLine("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
                    textWriter.WriteLine("Processor Id                  System Id        ");
                    textWriter.WriteLine("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
                    foreach (var processorId in obj.ProcessorsToTransferToIds)
                    {
                        // Processors with no mapped system id are left out of the table.
                        var systemId = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ProcessorToSystemMap.Instance.GetSystemIdForProcessor(processorId);

                        if (systemId != null)
                        {
                            // Padding to 30 characters lines the system id up under the header
                            // columns above.
                            textWriter.WriteLine(processorId.ToString().PadRight(30) + systemId.Value.ToString());
                        }
                    }
                    textWriter.WriteLine("~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~");
                    textWriter.WriteLine(" ");
                    textWriter.WriteLine("-----------------------------------------------");
                    textWriter.WriteLine();
                }
                if (((this.loggingMode & NetworkWriterLoggingMode.CSVFiles) == NetworkWriterLoggingMode.CSVFiles) && (GetCSVFilePath() != null))
                {
                    fileName = obj.ObjectType.ToString() + ".csv";
                    InitializeCSVWriter(GetCSVFilePath() + dateTimeStampString, fileName);
                }
                if ((this.loggingMode & NetworkWriterLoggingMode.XMLFiles) == NetworkWriterLoggingMode.XMLFiles)
                {
                    if (GetXmlFilePath() != null)
                    {
                        fileName = obj.ObjectType.ToString() + ".xml";
                        InitializeXmlWriter(GetXmlFilePath() + dateTimeStampString, fileName, obj);
                    }
                    // Reset even when no XML folder is configured, so ByteOrder always starts at
                    // zero for each object.
                    propertyCount = 0;
                }
                if ((this.loggingMode & NetworkWriterLoggingMode.XMLContainingDomainObjects) == NetworkWriterLoggingMode.XMLContainingDomainObjects)
                {
                    if (GetXmlFilePath() != null)
                    {
                        fileName = obj.ObjectType.ToString() + ".xml";
                        // Exposes the run folder so callers can locate the domain-object XML
                        // output.
                        XMLTimestampFolderPath = GetXmlFilePath() + dateTimeStampString;
                        InitializeXmlWriter(XMLTimestampFolderPath, fileName, obj);
                    }
                    propertyCount = 0;
                }
            }
        }

        public string RemoveSpecialCharacters(string originalName)
        {
            // Removes the characters Windows forbids in file names. Example: "Pump: A/1" becomes
            // "Pump A1".
            StringBuilder removedSpecialCharactersName = new StringBuilder(originalName);
            string[] charactersToBeRemoved = new string[]{"\\","/",":","?","*","<",">","|","\""};
            foreach (string charStr in charactersToBeRemoved)
            {
                removedSpecialCharactersName.Replace(charStr, string.Empty);
            }
            return removedSpecialCharactersName.ToString();
        }

        public void CleanUpTextWriterAndStream()
        {
            // The writer is usually the same object as the static cache, and another logger may
            // already have closed it, so ObjectDisposedException is ignored.
            if (textWriter != null)
            {
                try
                {
                    textWriter.Flush();
                    textWriter.Close();
                }
                catch (ObjectDisposedException)
                {
                }
                textWriter = null;
                // The cache is cleared along with the field so a later logger of the same type
                // does not reuse a closed writer.
                cachedTextWriter = null;
            }

            if (textFileStream != null)
            {
                try
                {
                    textFileStream.Close();
                }
                catch (ObjectDisposedException)
                {
                }
                textFileStream = null;
                cachedTextFileStream = null;
            }

            // Also closes a cached writer that differs from this instance's and resets the cached
            // path, so the next text logger opens a new stream.
            CleanUpCachedTextWriterAndStream();
        }

        public void CleanUpCSVWriterAndStream()
        {
            // Unlike the text version, this leaves the cache fields for
            // CleanUpCachedCSVWriterAndStream below, which flushes again and ignores the resulting
            // ObjectDisposedException.
            if (csvWriter != null)
            {
                try
                {
                    csvWriter.Flush();
                    csvWriter.Close();
                }
                catch (ObjectDisposedException)
                {
                }
                csvWriter = null;
            }

            if (csvFileStream != null)
            {
                try
                {
                    csvFileStream.Close();
                }
                catch (ObjectDisposedException)
                {
                }
                csvFileStream = null;
            }

            CleanUpCachedCSVWriterAndStream();
        }

        public static void CleanUpCachedCSVWriterAndStream()
        {
            if (cachedCSVWriter != null)
            {
                try
                {
                    cachedCSVWriter.Flush();
                    cachedCSVWriter.Close();
                }
                catch (ObjectDisposedException)
                {
                }
                cachedCSVWriter = null;
            }

            if (cachedCSVFileStream != null)
            {
                try
                {
                    cachedCSVFileStream.Close();
                }
                catch (ObjectDisposedException)
                {
                }
                cachedCSVFileStream = null;
            }
            // An empty name makes the next InitializeCSVWriter open a new append-mode stream even
            // for the same path.
            cachedCSVWriterFileName = string.Empty;
        }

        public static void CleanUpCachedTextWriterAndStream()
        {
            if (cachedTextWriter != null)
            {
                try
                {
                    cachedTextWriter.Flush();
                    cachedTextWriter.Close();
                }
                catch (ObjectDisposedException)
                {
                }
                cachedTextWriter = null;
            }

            if (cachedTextFileStream != null)
            {
                try
                {
                    cachedTextFileStream.Close();
                }
                catch (ObjectDisposedException)
                {
                }
                cachedTextFileStream = null;
            }
            cachedTextWriterFileName = string.Empty;
        }

        public void Log(string propertyName, string propertyValue)
        {
            // String values are recorded only in domain-object XML mode; every other mode ignores
            // them. InitializeDomainObjectToXMLWriter must have run, or currentXMLObjectToWrite is
            // null.
            if ((loggingMode & NetworkWriterLoggingMode.XMLContainingDomainObjects) == NetworkWriterLoggingMode.XMLContainingDomainObjects)
            {
                XmlElement propertyElement = currentXMLObjectToWrite.CreateElement("Property");

                propertyElement.SetAttribute("Name", propertyName);


                if (propertyValue == null)
                {
                    // Null gets IsNull="True" and no trimming; the checks below then leave it as
                    // it is.
                    propertyElement.SetAttribute("IsNull", "True");
                }
                else
                {
                    propertyValue = propertyValue.Trim();
                }

                // Whitespace-only values are empty after trimming and are marked IsNull="False",
                // which tells them apart from null.
                if (propertyValue == string.Empty)
                {
                    propertyElement.SetAttribute("IsNull", "False");
                }
                else if (propertyValue != null)
                {
                    propertyValue = propertyValue.Replace(Environment.NewLine, "\n");
                }

                propertyCount++;
                propertyElement.InnerText = propertyValue;

                // The document's last child is the DomainObjects root, and its last child is the
                // DomainObject element added for this logger.
                currentXMLObjectToWrite.LastChild.LastChild.AppendChild(propertyElement);
            }
        }

        public void Log(string propertyName, byte[] propertyValue)
        {
            // The same bytes go to every enabled format. The binary file receives the raw bytes
            // back to back with no separators.
            if ((loggingMode & NetworkWriterLoggingMode.BinaryFiles) == NetworkWriterLoggingMode.BinaryFiles)
            {
                binaryWriter.Write(propertyValue);
            }
            if ((loggingMode & NetworkWriterLoggingMode.TextFiles) == NetworkWriterLoggingMode.TextFiles)
            {
                // Example: name "Speed" with bytes {01,0A} writes "Speed:   01,0A," and then a
                // blank line.
                textWriter.Write(propertyName + ":   ");
                for (int i = 0; i < propertyValue.GetLength(0); i++)
                {
                    textWriter.Write(propertyValue[i].ToString("X2", I18NManager.InvariantCulture) + ",");
                }
                textWriter.WriteLine();
                textWriter.WriteLine();
            }
            if ((loggingMode & NetworkWriterLoggingMode.CSVFiles) == NetworkWriterLoggingMode.CSVFiles)
            {
                // Names are queued only while the shared header flag is set, so the header row
                // lines up with the values queued next to them.
                if (GulliverNetworkWriter.ShouldWriteCSVHeaders)
                {
                    csvHeaderTupleBuffer.Enqueue(propertyName);
                }
                csvTupleBuffer.Enqueue(propertyValue);
            }
            if ((loggingMode & NetworkWriterLoggingMode.XMLFiles) == NetworkWriterLoggingMode.XMLFiles)
            {
                XmlElement propertyElement;
                propertyElement = xmlTextWriter.CreateElement("Property");
                propertyElement.SetAttribute("Name", propertyName);
                XmlElement supplementaryPropertyElement;
                supplementaryPropertyElement = xmlTextWriter.CreateElement("ByteOrder");
                // ByteOrder is the property's position among this object's logged properties, not
                // a byte offset. Example: a second property of 4 bytes gets ByteOrder 1 and
                // TransmitSizeInBytes 4.
                supplementaryPropertyElement.InnerText = propertyCount.ToString();
                propertyCount++;
                propertyElement.AppendChild(supplementaryPropertyElement);
                supplementaryPropertyElement = xmlTextWriter.CreateElement("PropertyName");
                supplementaryPropertyElement.InnerText = propertyName;
                propertyElement.AppendChild(supplementaryPropertyElement);
                supplementaryPropertyElement = xmlTextWriter.CreateElement("TransmitSizeInBytes");
                supplementaryPropertyElement.InnerText = propertyValue.Length.ToString();
                propertyElement.AppendChild(supplementaryPropertyElement);
                xmlRootElement.AppendChild(propertyElement);
            }
        }

        public XmlDocument FinalizeXMLLogging(ushort numberOfBytesTransferred, bool logAFailedCondition)
        {
            // Throws unless one of the XML modes is set. Nothing is saved here; the document is
            // returned to the caller.
            if ((loggingMode & NetworkWriterLoggingMode.XMLFiles) != NetworkWriterLoggingMode.XMLFiles && (loggingMode & NetworkWriterLoggingMode.XMLContainingDomainObjects) != NetworkWriterLoggingMode.XMLContainingDomainObjects)
            {
                throw new BelridorException(I18NStringKey.Network_Writer_Type_Not_Opened);
            }

            // When both XML flags are set, domain-object mode wins and the returned document holds
            // every object of this type logged so far.
            if ((loggingMode & NetworkWriterLoggingMode.XMLContainingDomainObjects) == NetworkWriterLoggingMode.XMLContainingDomainObjects)
            {
                return currentXMLObjectToWrite;
            }
            else
            {
                xmlTextWriter.AppendChild(xmlRootElement);
                return xmlTextWriter;
            }
        }

        /// <summary>
        /// This should be called at the end of a transfer
        /// </summary> 
        public void FinalizeLogging(ushort numberOfBytesTransferred, bool logAFailedCondition)
        {
            // Binary output is closed per object, while the text and CSV writers stay open because
            // the next object of the same type appends to the same file, unless a failed text log
            // is renamed, which closes the text writer first.
            if ((loggingMode & NetworkWriterLoggingMode.BinaryFiles) == NetworkWriterLoggingMode.BinaryFiles)
            {
                GulliverNetworkWriter.PopulateTransferSize(binaryWriter, 0L);
                binaryWriter.Close();
                binaryFileStream.Close();
                // The stream's Name is still readable after Close. Example: "Valve3_AB_42.bin"
                // becomes "Valve3_AB_42.bin.FAILED".
                if (logAFailedCondition && new FileInfo(binaryFileStream.Name).Exists)
                {
                    File.Move(binaryFileStream.Name, binaryFileStream.Name + ".FAILED");
                }
            }
            if ((loggingMode & NetworkWriterLoggingMode.TextFiles) == NetworkWriterLoggingMode.TextFiles)
            {
                textWriter.WriteLine("-----------------------------------------------");
                // The size comes from the caller's parameter and is not counted by this class.
                textWriter.Write("Size of Transfered data:   " + numberOfBytesTransferred.ToString());
                textWriter.Flush();

                if (logAFailedCondition && new FileInfo(textFileStream.Name).Exists)
                {
                    string textFileName = textFileStream.Name;
                    CleanUpTextWriterAndStream();
                    File.Move(textFileName, textFileName + ".FAILED");
                }
            }

            if ((loggingMode & NetworkWriterLoggingMode.XMLFiles) == NetworkWriterLoggingMode.XMLFiles)
            {
                xmlTextWriter.AppendChild(xmlRootElement);
                // Saves to the per-type path set in InitializeXmlWriter and overwrites the file.
                // Since each logger has its own document, the file ends up holding the last
                // object's layout.
                xmlTextWriter.Save(path);
            }

            if ((loggingMode & NetworkWriterLoggingMode.XMLContainingDomainObjects) == NetworkWriterLoggingMode.XMLContainingDomainObjects)
            {
                // Finds the shared document by reference and rewrites the whole file with every
                // object of this type. If the list was cleared after this logger was built, Find
                // returns null.
                xmlDocumentsGenerated.Find(xmlDoc => xmlDoc == currentXMLObjectToWrite).Save(path);
            }
        }

        public void FinalizeLogging(ushort numberOfBytesTransferred)
        {
            // Overload for a transfer that succeeded, so no file is renamed.
            FinalizeLogging(numberOfBytesTransferred, false);
        }
        /// <summary>
        /// returns the most recently verified output directory.
        /// </summary>
        /// <returns>the last verified directory, or null</returns>
        public static string GetCurrentOutputFolder()
        {
            // Returns a value only once at least two folders have been cached. Entries are added
            // in the order they were first checked, so the last one is the most recent folder
            // added.
            if (verifiedDirectories != null && verifiedDirectories.Count > 1)
            {
                //get last item, both are dirs. hence same template is used to create
                return verifiedDirectories[verifiedDirectories.Count - 1];
            }
            return null;
        }

        private void InitializeBinaryWriter(string directoryPath, string fileName)
        {
            // Throws if the binary flag is not set in the mode.
            if ((loggingMode & NetworkWriterLoggingMode.BinaryFiles) == 0)
            {
                throw new BelridorException(I18NStringKey.Collection_Not_Saved);
            }
            if (directoryPath != null)
            {
                CreateDirectory(directoryPath, fileName);
                var filePath = GetFilePath(directoryPath, fileName);
                // FileMode.Create replaces an existing file with the same name rather than
                // appending to it.
                binaryFileStream = new FileStream(filePath, FileMode.Create);
                binaryWriter = new BinaryWriter(binaryFileStream);
                GulliverNetworkWriter.AddHeaderToMemoryStream(binaryFileStream);
            }
        }

        private static string GetFilePath(string dierctoryPath, string fileName)
        {
            // Plain concatenation with a backslash; the path is not normalized, so doubled
            // separators are kept as they are.
            return dierctoryPath + "\\" + fileName;
        }

        private void InitializeTextWriter(string directoryPath, string fileName)
        {
            if ((loggingMode & NetworkWriterLoggingMode.TextFiles) == 0)
            {
                throw new BelridorException(I18NStringKey.Network_Writer_Logging_Mode_Not_Set);
            }
            if (directoryPath != null)
            {
                CreateDirectory(directoryPath, fileName);
                var filePath = GetFilePath(directoryPath, fileName);


                // All objects of one type in the same run folder share one writer. A different
                // path closes the previous writer first.
                if (cachedTextWriterFileName.Equals(filePath))
                {
                    //already same dir
                    textFileStream = cachedTextFileStream;
                    textWriter = cachedTextWriter;
                    return;
                }
                if (cachedTextWriter != null)
                {
                    cachedTextWriter.Flush();
                    cachedTextWriter.Close();
                    cachedTextWriter = null;
                }
                if (cachedTextFileStream != null)
                {
                    cachedTextFileStream.Close();
                    cachedTextFileStream = null;
                }
                // Append mode lets a later run that uses the same stamp folder extend the existing
                // file.
                textFileStream = new FileStream(filePath, FileMode.Append);
                textWriter = new StreamWriter(textFileStream);
                cachedTextFileStream = textFileStream;
                cachedTextWriter = textWriter;
                cachedTextWriterFileName = filePath;
            }
        }

        private void InitializeCSVWriter(string directoryPath, string fileName)
        {
            if ((loggingMode & NetworkWriterLoggingMode.CSVFiles) == 0)
            {
                throw new BelridorException(I18NStringKey.Network_Writer_Logging_Mode_Not_Set);
            }
            if (directoryPath != null)
            {
                CreateDirectory(directoryPath, fileName);
                var filePath = GetFilePath(directoryPath, fileName);


                // Same caching rule as the text writer, so one CSV file per type collects the rows
                // of every object of that type.
                if (cachedCSVWriterFileName.Equals(filePath))
                {
                    //already same dir
                    csvFileStream = cachedCSVFileStream;
                    csvWriter = cachedCSVWriter;
                    return;
                }
                if (cachedCSVWriter != null)
                {
                    cachedCSVWriter.Flush();
                    cachedCSVWriter.Close();
                    cachedCSVWriter = null;
                }
                if (cachedCSVFileStream != null)
                {
                    cachedCSVFileStream.Close();
                    cachedCSVFileStream = null;
                }
                csvFileStream = new FileStream(filePath, FileMode.Append);
                csvWriter = new StreamWriter(csvFileStream);
                cachedCSVFileStream = csvFileStream;
                cachedCSVWriter = csvWriter;
                cachedCSVWriterFileName = filePath;
            }
        }

        private void InitializeDomainObjectToXMLWriter(string filePath, IDomainObject objectToLog)
        {
            // Documents are matched only by the root's Type attribute, not by folder, so a type
            // seen in an earlier run keeps extending the old document until the list is cleared.
            foreach (XmlDocument doc in xmlDocumentsGenerated)
            {
                string objectType = objectToLog.ObjectType.ToString();
                if (doc.DocumentElement.GetAttribute("Type").Equals(objectType))
                {
                    XmlElement DomainObjectElement = doc.CreateElement("DomainObject");
                    doc.LastChild.AppendChild(DomainObjectElement);
                    currentXMLObjectToWrite = doc;
                    currentDomainObjectToWrite = objectToLog;
                    return;
                }
            }

            XmlDocument xmlDoc = new XmlDocument();

            XmlDeclaration xmldecl;
            // The declaration gives version 1.0 and no encoding or standalone attribute.
            xmldecl = xmlDoc.CreateXmlDeclaration("1.0", null, null);
            xmlDoc.AppendChild(xmldecl);

            XmlElement root = xmlDoc.CreateElement("DomainObjects");
            root.SetAttribute("Type", objectToLog.ObjectType.ToString());
            xmlDoc.AppendChild(root);

            XmlElement DomainObjectElem;
            DomainObjectElem = xmlDoc.CreateElement("DomainObject");
            xmlDoc.LastChild.AppendChild(DomainObjectElem);

            currentXMLObjectToWrite = xmlDoc;
            currentDomainObjectToWrite = objectToLog;
            xmlDocumentsGenerated.Add(xmlDoc);
        }

        private void InitializeXmlWriter(string directoryPath, string fileName, IDomainObject objectToLog)
        {
            if (((loggingMode & NetworkWriterLoggingMode.XMLFiles) == 0) && ((loggingMode & NetworkWriterLoggingMode.XMLContainingDomainObjects) == 0))
            {
                // Throws unless one of the two XML modes is set.
                throw new BelridorException(I18NStringKey.DB_Writer_EXE_Directory_Path_Empty);
            }

            string filePath = GetFilePath(directoryPath, fileName);
            if (directoryPath != null)
            {
                // path is set only for a non-null folder; FinalizeLogging saves to it.
                path = filePath;
                CreateDirectory(directoryPath, fileName);
            }

            if ((loggingMode & NetworkWriterLoggingMode.XMLContainingDomainObjects) == NetworkWriterLoggingMode.XMLContainingDomainObjects)
            {
                InitializeDomainObjectToXMLWriter(filePath, objectToLog);
            }

            if ((loggingMode & NetworkWriterLoggingMode.XMLFiles) == NetworkWriterLoggingMode.XMLFiles && xmlRootElement == null)
            {
                // The root element is named after the object type and is attached to xmlTextWriter
                // only at finalize time.
                xmlRootElement = xmlTextWriter.CreateElement(objectToLog.ObjectType.ToString());
            }
        }

        private static void CreateDirectory(string directoryPath, string fileName)
        {
            //contains is case sensetive so following code is safe as the formatting is done once and only once
            if (!verifiedDirectories.Contains(directoryPath))
            {
                // Ensures the file's parent folder exists. Directory.CreateDirectory also creates
                // any missing intermediate folders.
                FileInfo info = new FileInfo(GetFilePath(directoryPath, fileName));
                if (info.Directory.Exists == false)
                {
                    Directory.CreateDirectory(info.Directory.FullName);
                }
                //only once, bcz the fileName is the transfer hence the directory is subprocessor/key/iterations/transfertype/transfer_tick
                verifiedDirectories.Add(info.DirectoryName);
            }
        }

        /// <summary>
        /// TransferLogFileDirectory is concatenated directly, so it must end with a separator. A
        /// null setting returns null, which turns off binary logging in the constructor.
        /// </summary>
        public static string GetBinaryFilePath()
        {
            string path = null;
            if (GulliverCoreConfiguration.Instance.TransferLogFileDirectory != null)
            {
                path = GulliverCoreConfiguration.Instance.TransferLogFileDirectory + "BinaryFiles\\";
            }

            if (path != null)
            {
                //if dir is not verified, lets ensure.
                if (!verifiedDirectories.Contains(path))
                {
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    //ensures future non recursive calls that the folder exists.
                    verifiedDirectories.Add(path);
                }
            }
            return path;
        }

        public static string GetTextFilePath()
        {
            // Same rule as the binary getter: null turns off text logging, and the folder is
            // checked only once.
            string path = null;
            if (GulliverCoreConfiguration.Instance.TransferLogFileDirectory != null)
            {
                path = GulliverCoreConfiguration.Instance.TransferLogFileDirectory + "TextFiles\\";
            }

            if (path != null)
            {
                //if dir is not verified, lets ensure.
                if (!verifiedDirectories.Contains(path))
                {
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    //ensures future non recursive calls that the folder exists.
                    verifiedDirectories.Add(path);
                }
            }
            return path;
        }

        public static string GetCSVFilePath()
        {
            // Same rule: null turns off CSV logging, and the folder is checked only once.
            string path = null;
            if (GulliverCoreConfiguration.Instance.TransferLogFileDirectory != null)
            {
                path = GulliverCoreConfiguration.Instance.TransferLogFileDirectory + "CSVFiles\\";
            }

            if (path != null)
            {
                //if dir is not verified, lets ensure.
                if (!verifiedDirectories.Contains(path))
                {
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    //ensures future non recursive calls that the folder exists.
                    verifiedDirectories.Add(path);
                }
            }
            return path;
        }

        public static string GetXmlFilePath()
        {
            // Same rule, and the result is shared by both XML modes.
            string path = null;
            if (GulliverCoreConfiguration.Instance.TransferLogFileDirectory != null)
            {
                path = GulliverCoreConfiguration.Instance.TransferLogFileDirectory + "XmlFiles\\";
            }

            if (path != null)
            {
                //if dir is not verified, lets ensure.
                if (!verifiedDirectories.Contains(path))
                {
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    //ensures future non recursive calls that the folder exists.
                    verifiedDirectories.Add(path);
                }
            }
            return path;
        }

        private static void DeleteAllFilesUnderFolder(string path)
        {
            // Delete(true) removes the folder itself and everything under it, and throws if the
            // folder does not exist.
            if (path != null)
            {
                DirectoryInfo folder = new DirectoryInfo(path);
                folder.Delete(true);
            }
        }

        public void Dispose()
        {
            // Finalization is suppressed because everything is already released by the call above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // These calls also clear the static caches, so the next logger opens new text
                    // and CSV streams.
                    CleanUpTextWriterAndStream();
                    CleanUpCSVWriterAndStream();
                    if (binaryFileStream != null)
                    {
                        binaryFileStream.Dispose();
                    }
                }

                // Closing a BinaryWriter that FinalizeLogging has already closed does nothing
                // more.
                if (binaryWriter != null)
                {
                    binaryWriter.Close();
                }

                disposed = true;
            }
        }

        internal static void writeNewLineForNewTupleBeginning()
        {
            // The line break that ends a CSV row is written only while the network writer reports
            // CSV mode.
            if (GulliverNetworkWriter.isLoggingModeCSV())
            {
                cachedCSVWriter.WriteLine();
            }
        }
    }
}
