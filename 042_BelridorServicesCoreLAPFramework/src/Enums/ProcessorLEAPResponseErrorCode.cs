/*
 * Numeric LEAP error code for an operation that is still in progress.
 */
namespace Belridor.Services.Core.LAPFramework.Enums
{
    public static class ProcessorLEAPResponseErrorCode
    {
        public const int InProgress = 2;
    }
}
