/*
 * A piece of BallastCalculator, written here: the one-argument GetFilteredBallastList that
 * IsDimmingRangeAndWattageCompatibleWithBallastDriver calls (every candidate ballast for a load type).
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class BallastCalculator
    {
        /// <summary>
        /// The candidates for the load type with no lamp filter: a zero wattage, lamp count, dimming
        /// range and lamp type add no term to the select expression.
        /// </summary>
        public static ReadOnlyCollection<ModelInterfaceInfoPair> GetFilteredBallastList(LoadType loadType)
        {
            return GetFilteredBallastList(loadType, 0, 0, 0, 0);
        }
    }
}
