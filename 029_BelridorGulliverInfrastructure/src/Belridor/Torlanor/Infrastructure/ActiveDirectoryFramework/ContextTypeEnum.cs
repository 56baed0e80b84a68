/*
 * Directory context kinds, with NotDefined as the zero default.
 */
namespace Belridor.Torlanor.Infrastructure.ActiveDirectoryFramework
{
    public enum ContextTypeEnum
    {
        NotDefined,
        Domain,
        Machine,
        ApplicationDirectory
    }
}
