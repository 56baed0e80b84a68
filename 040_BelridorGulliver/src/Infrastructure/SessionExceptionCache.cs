/*
 * Serializable record of one cached crash: its name, its code string, and the local time it was
 * created, stored as text.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public class SessionExceptionCache : ISessionExceptionCache
    {
        /// <summary>
        /// Day first, with a twelve-hour clock and an AM/PM marker.
        /// </summary>
        protected const string datetimeFormat = "dd-MM-yyyy hh:mm:ss tt";

        public string ErrorName { get; set; }

        public string ErrorCode { get; set; }

        public string ErrorTime { get; set; }

        public SessionExceptionCache(string errorName, string errorCode)
        {
            this.ErrorName = errorName;
            this.ErrorCode = errorCode;
            this.ErrorTime = DateTime.Now.ToString(SessionExceptionCache.datetimeFormat);
        }
    }
}
