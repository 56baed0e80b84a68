/*
 * Ranks connection error codes by a fixed priority so they can be compared as numbers. The order
 * is MaxLimitExceeded 4, AlreadyAssigned 3, IncompatibleConnection 2, NoError 1 and Unknown 0. For
 * example, comparing AlreadyAssigned with IncompatibleConnection gives 3 against 2.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides extension method relate to <see cref="ConnectionErrorCode"/>.
    /// </summary>
    public static class ConnectionErrorCodeExtension
    {
        /// <summary>
        /// Gets the priority of the connection error code.
        /// </summary>
        /// <param name="errorCode">The connection error code.</param>
        /// <returns>A short integer value representing the priority of the connection error code.</returns>
        public static short GetPriority(this ConnectionErrorCode errorCode)
        {
            // A code the switch does not match keeps this starting value of 0, the same rank as
            // Unknown.
            short priority = 0;

            switch (errorCode)
            {
                case ConnectionErrorCode.AlreadyAssigned:
                    {
                        priority = 3;
                        break;
                    }

                case ConnectionErrorCode.IncompatibleConnection:
                    {
                        priority = 2;
                        break;
                    }

                case ConnectionErrorCode.MaxLimitExceeded:
                    {
                        priority = 4;
                        break;
                    }

                case ConnectionErrorCode.NoError:
                    {
                        priority = 1;
                        break;
                    }

                case ConnectionErrorCode.Unknown:
                    {
                        priority = 0;
                        break;
                    }
            }

            return priority;
        }
    }
}
