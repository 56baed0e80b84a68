/*
 * Notification frequency flags stored in a byte; Daily|Weekly gives 3, Mixed uses the top bit 128,
 * and None is zero.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.AlertFramework
{
    [Flags]
    public enum UserNotificationFrequency : byte
    {
        None = 0,
        [I18NInformation(20943)]
        Daily = 1,
        [I18NInformation(20975)]
        Weekly = 2,
        [I18NInformation(20976)]
        Monthly = 4,
        [I18NInformation(20942)]
        Immediately = 8,
        Mixed = 128,
        // members named by 007, written here; numbers not in the first commit (bits no first-commit frequency has)
        GroupCollision = 16,
        Normal = 32
    }
}
