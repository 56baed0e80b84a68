/*
 * User-defined fixture schedule for the Quantum product. It fixes which columns can be edited:
 * load type, lamp wattage and lamp quantity are locked, while dimming range, lamp type and ballast
 * are supported.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class QuantumUserDefinedFixtureScheduleViewModel : UserDefinedFixtureScheduleViewModel
    {
        /// <summary>
        /// The three Customizable flags below all return false, so those columns cannot be
        /// customized for this product.
        /// </summary>
        public override bool IsLoadTypeCustomizable
        {
            get
            {
                return false;
            }
        }

        public override bool IsLampWattageCustomizable
        {
            get
            {
                return false;
            }
        }

        public override bool IsLampQuantityCustomizable
        {
            get
            {
                return false;
            }
        }

        public override bool IsDimmingRangeSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsLampTypeSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsBallastSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns null rather than an empty dictionary, so this schedule supplies no
        /// column-preference map.
        /// </summary>
        public override Dictionary<PreferenceInfoType, GlobalPreferenceModelView> CustomizeColumnFixturesPreferences
        {
            get
            {
                return null;
            }
        }
    }
}
