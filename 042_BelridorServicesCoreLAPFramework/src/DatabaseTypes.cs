/*
 * String names of database kinds; only Project is defined.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public static class DatabaseTypes
    {
        public const string Project = "Project";
    }
}
