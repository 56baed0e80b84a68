/*
 * Coarse service response codes; Unknown is zero, so an unset value reads as Unknown.
 */
namespace Belridor.Torlanor.Infrastructure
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
