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
        InvalidUser,
        // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
        PartialSuccess = 5,
        // members named by 047, written here; numbers not in the first commit
        Error = 6
    }
}
