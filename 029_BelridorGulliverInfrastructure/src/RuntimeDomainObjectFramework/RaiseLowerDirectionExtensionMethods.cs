/*
 * Builds the integer data sent for a raise or lower command by combining the direction's integer
 * value with other bits through OR. One overload picks the extra bits from the configured product
 * type. The other combines the direction with the lower and raise preference settings it is given.
 */
#pragma warning disable 1591

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    public static class RaiseLowerDirectionExtensionMethods
    {
        #region extension methods
        public static int RaiseLowerData(this RaiseLowerDirection raiseLowerDirection, ObjectType objectType)
        {
            // Starting at zero means that a product type with no case here returns 0, which drops
            // the direction entirely.
            int preferenceRaiseRange = 0; 
            switch (GulliverConfiguration.Instance.ProductType)
            {
                case ProductType.Quantum:
                case ProductType.MyRoom:
                    // The extra bits are added with OR, so bits already set in the direction are
                    // kept; for a direction whose integer value is 1, this gives 3.
                    preferenceRaiseRange = 2 | (int)raiseLowerDirection;
                    break;
                case ProductType.RadioRA2:
                case ProductType.QuantumResi:
                    preferenceRaiseRange = 6 | (int)raiseLowerDirection;
                    break;
                case ProductType.Gulliver:
                    // The object type matters only in this case. For a direction with value 1, a
                    // single-scene model gives 4|1|2 = 7, and any other type gives 5.
                    preferenceRaiseRange = 4 | (int)raiseLowerDirection;
                    // if the keypad button is not capable ON.
                    if (objectType == ObjectType.SingleSceneRaiseLowerProgrammingModel)
                    {
                        preferenceRaiseRange = 2 | preferenceRaiseRange;
                    }

                    break;
            }
            return preferenceRaiseRange;
        }
        
        /// <summary>
        /// Raises the lower data.
        /// </summary>
        /// <param name="raiseLowerDirection">
        /// The raise lower direction.
        /// </param>
        /// <param name="objectType">
        /// The object type.
        /// </param>
        /// <param name="preferenceLowerSetting">Uses the settings from the button and subscriptions</param>
        /// <param name="preferenceRaiseSetting">Uses the settings from the button and subscriptions</param>
        /// <returns>
        /// Returns the data to send on the gullver protocol 
        /// </returns>
        public static int RaiseLowerData(this RaiseLowerDirection raiseLowerDirection, ObjectType objectType,RaiseLowerDirection preferenceLowerSetting, RaiseLowerDirection preferenceRaiseSetting)
        {
            // The object type is not used here. Because the values are combined with OR,
            // overlapping bits simply merge and the order of the operands makes no difference.
            return (int)preferenceLowerSetting | (int)preferenceRaiseSetting |(int) raiseLowerDirection;
        }
        #endregion
    }
}
