using System;

using Belridor.Gulliver.Infrastructure.ClientServerFramework;

namespace RuntimeServer.Database
{
    /// <summary>
    /// This interface holds the helper methods needed by the database file server. 
    /// The purpose of this interface is to expose the database file api to 
    /// the network client
    /// </summary>
    internal interface IDatabaseFileServerHelper
    {
        /// <summary>
        /// Method to check if the database exists. If the database doesn't exist,
        /// the Network client should publish the configuration
        /// </summary>
        /// <returns>true, if the database exists</returns>
        bool DatabaseExists();

        /// <summary>
        /// Method to check if the database exists in the specified connection string. 
        /// </summary>
        /// <param name="connectionString">the ado.net connection string</param>
        /// <returns>true, if the database exists in the specified connection string</returns>
        bool DatabaseExists(String connectionString);

        /// <summary>
        /// Archives the database in the file system. Note that the database could be 
        /// archived even when the server has connections to it as we use 
        /// database.detach and then copy the content.
        /// </summary>
        void BackupDatabase();

        /// <summary>
        /// Moves the database into an archive folder in the database folder.
        /// The database must be offline for this to work. In case there is an
        /// existing archive of the same name, then this archive is 
        /// deleted without any backup
        /// </summary>
        void ArchiveDatabaseFile();

        /// <summary>
        /// Method to load the database file and send the xml over to the server
        /// </summary>
        /// <returns>Returns the result of the load.</returns>
        FilePublishResult LoadDatabase();

        /// <summary>
        /// Method to set  database state to awaiting logging table transition
        /// </summary>
        void SetLoggingTransitionNeeded();

        /// <summary>
        /// Changes the database file name to the other one
        /// so this name must be valid database name
        /// </summary>
        /// <param name="filePath">the new database file path</param>
        void SetDatabaseFileName(String filePath);

        /// <summary>
        /// This method sets the database state so as not to 
        /// transfer or transition during the next runtimeserver-
        /// litening role
        /// </summary>
        void SetNeedsTransferFalse();

        /// <summary>
        /// This method sets the guid of the database to that of the
        /// control station DB. This can then be used to procceed with
        /// normal runtimeserver operation.
        /// </summary>
        void SetPublishGuid();

        /// <summary>
        /// Method to clear connection pool associated with the current connection
        /// </summary>
        void ClearConnectionPool();
    }
}
