/*
 * Carries the user identity and channel list used to decide whether channel activity is logged for
 * a user.
 */
using System.Collections.Generic;

namespace Belridor.AppMonitorServices
{
    /// <summary>
    /// Structure containing user information and channels supported.
    /// </summary>
    public struct UserInfo
    {
        /// <summary>
        /// Together with AccountNumber, this forms the reference that analytics compares to detect
        /// a change of user.
        /// </summary>
        public string Username { get; set; }
        public string AccountNumber { get; set; }
        public List<string> Channels { get; set; }
    }
}
