/*
 * Declares an enum with a single zero-valued member, and an interface that holds an error's name,
 * code and time, all as settable strings.
 */
namespace Belridor.Gulliver.Infrastructure
{
    /// <summary>
    /// CacheExceptionCodesEnum: An enum to identify the various IRS methods that are available
    /// in the proxy interfaces.
    /// </summary>
    public enum CacheExceptionCodesEnum
    {
        /// <summary>
        /// The only member, with the value 0, which is also the value of an unset field of this
        /// enum.
        /// </summary>
        x88980406 = 0
    }
    public interface ISessionExceptionCache
    {
        string ErrorName { get; set; }
        string ErrorCode { get; set; }
        string ErrorTime { get; set; }
    }
}
