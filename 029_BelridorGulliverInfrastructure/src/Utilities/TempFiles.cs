/*
 * Holds a list of temp file paths that is saved to and loaded from XML with XmlSerializer.
 * WriteToFile stores the list in a fresh GUID-named .XML file in the application temp directory
 * and returns its path; the string constructor reads such a file back. The class only keeps the
 * paths and does not delete the files.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using System.Xml.Serialization;

using SystemIO = System.IO;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    [Serializable()]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class TempFiles
    {
        #region Constructors

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances during
        /// deserialization.
        /// </summary>
        public TempFiles()
        { }

        public TempFiles(string sourceFile)
        {
            // Deserializes into a separate instance and copies only the path list across.
            TempFiles temp = this.ReadFromFile(sourceFile);

            this.TempFilePaths = temp.TempFilePaths;
        }

        #endregion

        #region Serialized Data

        public List<String> TempFilePaths
        {
            get;set;
        }

        #endregion

        #region Methods

        public TempFiles ReadFromFile(String sourceFile)
        {
            TempFiles temp = null;

            XmlSerializer serializer = new XmlSerializer(typeof(TempFiles));

            using (TextReader reader = new SystemIO.StreamReader(sourceFile))
            {
                temp = (TempFiles)serializer.Deserialize(reader);

                reader.Close();
            }

            return temp;
        }

        public String WriteToFile()
        {
            String tempFile = TempFile.GetTempFileName(".XML");

            if (File.Exists(tempFile))
            {
                File.Delete(tempFile);
            }

            XmlSerializer serializer = new XmlSerializer(typeof(TempFiles));

            using (TextWriter writer = new SystemIO.StreamWriter(tempFile))
            {
                serializer.Serialize(writer, this);

                writer.Close();
            }

            return tempFile;
        }

        #endregion
    }
}
