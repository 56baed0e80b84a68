/*
 * Names the database a connection targets; Unknown is 0, the default.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
public enum DatabaseConnection
{
    Unknown = 0,
    Project = 1,
    RuntimeProject = 2,
    User = 3
}
}
