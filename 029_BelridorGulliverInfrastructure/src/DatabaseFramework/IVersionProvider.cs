namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
/// <summary>
/// Defines the interface for providers of version information for the local application environment.
/// </summary>
public interface IVersionProvider
{
    /// <summary>
    /// Gets a value indicating the version of the current software.
    /// </summary>
    ApplicationVersion CurrentSoftwareVersion { get; }

    /// <summary>
    /// Gets a value indicating the version of the database being utilized.
    /// </summary>
    /// <remarks>
    /// This version number may not be the version number that the current software was designed to use, if differing software 
    /// versions can utilize the same database.
    /// </remarks>
    ApplicationVersion CurrentDatabaseVersion { get; }

    /// <summary>
    /// Gets a value indicating the original version of the database being utilized (prior to any possible conversion).
    /// </summary>
    ApplicationVersion CurrentDatabaseOriginalVersion { get; }
    
    /// <summary>
    /// Gets a value indicating the version of the database expected by the assembly the instance is associated with.
    /// </summary>
    DatabaseVersion AssemblyDatabaseVersion { get; }

    /// <summary>
    /// Gets a value indicating the version of the database found with the <see cref="IVersionProvider"/>
    /// should be able to intelligently locate the version of the database to retrieve.
    /// </summary>
    ApplicationVersion GetVersion(string databasePath);
}
}
