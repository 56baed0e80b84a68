/*
 * Splits a SavingsByStrategyTypes flag combination into its defined values, skipping None and All;
 * All itself comes back as a one-item list.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    public static class SavingsByStrategyExtensions
    {
        /// <summary>
        /// Since <see cref="SavingsByStrategyTypes"/> is a flags type, there can be multiple values.
        /// This converts the Value of the SavingsByStrategyTypes flag into a List.
        /// </summary>
        /// <param name="savingsType"></param>
        /// <returns></returns>
        public static List<SavingsByStrategyTypes> AsList(this SavingsByStrategyTypes savingsType)
        {
            List<SavingsByStrategyTypes> savingsByStrategyTypes = new List<SavingsByStrategyTypes>();
            // All is kept whole rather than expanded into its members.
            if (savingsType == SavingsByStrategyTypes.All)
            {
                savingsByStrategyTypes.Add(savingsType);
            }
            else
            {
                // Enum.GetValues returns values in ascending order, so an input of A|B gives [A,
                // B], and None gives an empty list.
                foreach (SavingsByStrategyTypes typesEnum in Enum.GetValues(typeof(SavingsByStrategyTypes)))
                {
                    switch (typesEnum)
                    {
                        case SavingsByStrategyTypes.None:
                        case SavingsByStrategyTypes.All:
                            break;

                        default:
                            // A value is included only when all its bits are set in the input, so
                            // a defined combination of several flags is listed too when present.
                            if ((typesEnum & savingsType) == typesEnum)
                            {
                                savingsByStrategyTypes.Add(typesEnum);
                            }
                            break;
                    }
                }
            }
            return savingsByStrategyTypes;
        }
    }
}
