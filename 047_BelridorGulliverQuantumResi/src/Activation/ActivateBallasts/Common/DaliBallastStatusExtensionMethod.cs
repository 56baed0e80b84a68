/*
 * Flag helpers for DaliBallastStatus. IsGood means no bit of Bad is set, and IsMIA means every bit
 * of MIA is set. GetErrorString lists each individual status whose bits are all present, skipping
 * Good and Bad themselves.
 */
using System;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common
{
    public static class DaliBallastStatusExtensionMethod
    {
        public static bool IsGood(this DaliBallastStatus status)
        {
            return (status & DaliBallastStatus.Bad) == 0;
        }

        public static bool IsMIA(this DaliBallastStatus status)
        {
            return (status & DaliBallastStatus.MIA) == DaliBallastStatus.MIA;
        }

        public static string GetErrorString(this DaliBallastStatus ballastStatus)
        {
            var includedStatuses = Enum.GetValues(typeof(DaliBallastStatus))
                .Cast<DaliBallastStatus>()
                .Where(status =>
                {
                    switch (status)
                    {
                        case DaliBallastStatus.Good:
                        case DaliBallastStatus.Bad:
                            {
                                return false;
                            }
                    }

                    // A status value is kept when all its bits lie within the given status; for a
                    // status with flags A and B set, both are kept and, after GetValueString turns
                    // each into text, joined as "A, B".
                    return ((status & ballastStatus) == status);
                })
                .ToList();

            var localizedError = includedStatuses
                .Select(error => error.GetValueString());

            // When no flag matches, the result is an empty string.
            return string.Join(", ", localizedError);
        }   
    }
}
