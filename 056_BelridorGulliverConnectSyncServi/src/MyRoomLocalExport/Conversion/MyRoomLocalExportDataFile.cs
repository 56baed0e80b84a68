/*
 * Wraps an SQLite file path for the conversion framework, exposing it both as the file name and as
 * an ADO.NET "Data Source=" connection string.
 */
using Belridor.Gulliver.Conversion.SQLite;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using System.Data.Common;

namespace Belridor.Gulliver.ConnectSyncService.MyRoomLocalExport.Conversion
{
    public sealed class MyRoomLocalExportDataFile : ISQLiteDataFile
    {
        private readonly string _filePath;

        public MyRoomLocalExportDataFile(string filePath)
        {
            // The path is stored exactly as given, without any check, and both properties read it
            // back unchanged.
            _filePath = filePath;
        }

        #region ISystemDataFile Members

        /// <summary>
        /// Returns the name of the file.
        /// </summary>
        /// <value>Returns the file name.</value>
        public string FileName { get { return _filePath; } }

        /// <summary>
        /// Gets the connection string for the <dbfile>
        /// </summary>
        /// <value>The connection string.</value>
        public string ConnectionString { get { return @"Data Source=" + _filePath + ";"; } }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Left empty because the object holds only a path string and opens no connection or
        /// handle.
        /// </summary>
        public void Dispose()
        {

        }

        #endregion
    }
}
