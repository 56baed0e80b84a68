/*
 * Names two integer error codes as members of one enum.
 */
namespace Belridor.Gulliver.CoreInfrastructure.ExceptionFramework
{
    public enum BelridorExceptionCode
    {
        SYSTEM_CANNOT_FIND_MESSAGE_TEXT_FOR_MESSAGE_NUMBER = -2147024579,
        IPL_interprocessor_connection_verification_timeout = 27022023,
    }
}
