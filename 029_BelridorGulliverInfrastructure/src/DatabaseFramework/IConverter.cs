namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
/// <summary>
/// Defines the supported interface for objects that convert runtime data between versions.
/// </summary>
public interface IConverter
{
    /// <summary>
    /// Gets a value indicating the version of Gulliver that the database it is associated with.
    /// </summary>
    ApplicationVersion CurrentSoftwareVersion { get; }
        
    /// <summary>
    /// Gets a value indicating the version of the database that this converter is associated with.
    /// </summary>
    ApplicationVersion CurrentDatabaseVersion { get; }
}
}
