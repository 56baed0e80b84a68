/*
 * Directory context kinds, with NotDefined as the zero default.
 */
namespace Belridor.Gulliver.Infrastructure.ActiveDirectoryFramework
{
    public enum ContextTypeEnum
    {
        NotDefined,
        Domain,
        Machine,
        ApplicationDirectory
    }
}
