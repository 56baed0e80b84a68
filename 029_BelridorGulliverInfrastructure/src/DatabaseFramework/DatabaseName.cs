/*
 * Names the project, global and user databases; Project is 0, the default.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
public enum DatabaseName
{
    Project = 0,
    Global,
    User
}
}
