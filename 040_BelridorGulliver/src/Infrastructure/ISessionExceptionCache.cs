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
        /// The HResult 0x88980406 by the name that LastSessionExceptionCacheManager parses, with the
        /// value 0, which is also the value of an unset field of this enum.
        /// </summary>
        x88980406 = 0,

        /// <summary>
        /// The same code under the name that the cache manager's switch uses.
        /// </summary>
        RenderThreadFailure = x88980406
    }
    public interface ISessionExceptionCache
    {
        string ErrorName { get; set; }
        string ErrorCode { get; set; }
        string ErrorTime { get; set; }
    }
}
