/*
 * Request kinds, from create, read, update, delete and execute to the two trust replacement steps.
 */
namespace Belridor.Services.Core.LAPFramework.Enums
{
    public enum ProcessorRequestType
    {
        Create,
        Read,
        Delete,
        Execute,
        Update,
        StartTrustReplacement,
        CompleteTrustReplacement
    }
}
