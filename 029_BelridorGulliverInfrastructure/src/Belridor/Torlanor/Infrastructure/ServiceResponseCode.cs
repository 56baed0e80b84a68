/*
 * Coarse service response codes; Unknown is zero, so an unset value reads as Unknown.
 */
namespace Belridor.Gulliver.Infrastructure
{

    public enum ServiceResponseCode
    {
        Unknown,
        Success,
        Failure,
        Warning,
        InvalidUser
    }
}
