/*
 * Implements IDateTimeProvider by returning the system clock's current UTC time.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class SystemDateTimeProvider : IDateTimeProvider
    {
        public DateTime UtcNow => DateTime.UtcNow;
    }
}
