/*
 * Fixture schedule for the Quantum product. White-tuning and LSI fixtures are always supported,
 * and the fixture tab is always shown because its visibility follows the white-tuning support,
 * which is fixed at true.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using SmartLampModelView = Belridor.Gulliver.ModelViews.SmartLampModelView;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class QuantumFixtureScheduleViewModel : FixtureScheduleViewModel
    {
        public override bool IsWhiteTuningFixtureSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Visibility depends only on white-tuning support, so the tab shows whenever that support
        /// is on, which here is always.
        /// </summary>
        public override bool IsFixtureTabVisible
        {
            get
            {
                return IsWhiteTuningFixtureSupported;
            }
        }

        public override bool IsLSIFixtureSupported
        {
            get
            {
                return true;
            }
        }
    }
}
