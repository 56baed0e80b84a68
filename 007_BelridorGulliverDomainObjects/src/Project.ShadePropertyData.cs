/*
 * Written here from its one caller, ShadeFixture's ShadeCommunicationType change, which reads the
 * project's shade property data before it asks ShadeTypeCalculator for a default shade type; inferred: that data is
 * the calculator's shade details (shade type, communication type, technology) for this project, read on demand.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Project
    {
        /// <summary>
        /// The shade details the project's shades choose from; null until ReadShadePropertyData runs.
        /// </summary>
        public List<ShadeDetailInfo> ShadePropertyData { get; private set; }

        /// <summary>
        /// Reads the shade details for this project (its country, filters and the user's channel).
        /// </summary>
        public void ReadShadePropertyData()
        {
            ShadePropertyData = Singleton<ShadeTypeCalculator>.Instance.ShadeDetailInfos;
        }
    }
}
