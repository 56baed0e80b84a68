/*
 * Fixture schedule for standalone QS projects. Each product-family tab (LED, Belridor, ecosystem
 * embedded, Limelight) needs both project support and a user who is not restricted to the LSI
 * channel alone. LSI and white-tuning support are fixed at true.
 */
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class StandaloneQSFixtureScheduleViewModel : FixtureScheduleViewModel
    {
        public override bool IsLEDFixtureSupported
        {
            get
            {
                return ProjectModelView.GetInstance.IsLEDFixtureSupported && ShowAllOtherSupportedTabsWithCustomAndLSITab;
            }
        }

        public override bool IsBelridorFixtureSupported
        {
            get
            {
                return ProjectModelView.GetInstance.IsBelridorFixtureSupported && ShowAllOtherSupportedTabsWithCustomAndLSITab;
            }
        }

        public override bool IsEcosystemEmbeddedFixtureSupported
        {
            get
            {
                return ProjectModelView.GetInstance.IsEcosystemEmbeddedFixtureSupported && ShowAllOtherSupportedTabsWithCustomAndLSITab;
            }
        }

        public override bool IsLSIFixtureSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsLimelightFixtureSupported
        {
            get
            {
                return ProjectModelView.GetInstance.IsLimelightFixtureSupported && ShowAllOtherSupportedTabsWithCustomAndLSITab;
            }
        }

        /// <summary>
        /// Because IsLSIFixtureSupported and IsWhiteTuningFixtureSupported always return true, this
        /// condition always holds and the tab is always visible.
        /// </summary>
        public override bool IsFixtureTabVisible
        {
            get
            {
                if (IsLEDFixtureSupported ||
                    IsEcosystemEmbeddedFixtureSupported ||
                    IsBelridorFixtureSupported ||
                    IsWhiteTuningFixtureSupported ||
                    IsLSIFixtureSupported||
                    IsLimelightFixtureSupported
                    )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public override bool IsWhiteTuningFixtureSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// False when the current user's channel types are only LSI. That hides the family tabs
        /// that depend on it, while LSI and white tuning stay shown.
        /// </summary>
        private bool ShowAllOtherSupportedTabsWithCustomAndLSITab =>
            !UserManager.Instance.GetCurrentUser().ChannelTypes.IsOnlyLSIChannel();
    }
}
