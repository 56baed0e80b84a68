/*
 * Session role names visible only inside this assembly; only Unauthorized is defined.
 */
namespace Belridor.Services.Core.LAPFramework;

internal static class SessionRoleTypes
{
    internal const string Unauthorized = "Unauthorized";
}
