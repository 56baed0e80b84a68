/*
 * Runs the lights-on step of daylight calibration. On arrival it clears the region's LOn. It then
 * enables Next once an LOn change reports a positive value, and it warns without blocking when
 * that value is below the area's target level. Closing the wizard shows the change link again and
 * disables Next.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class LightsOnMeasurementViewModel : DaylightingCalibrationViewModel
    {
        /// <summary>
        /// Starts true and is set true again when the wizard closes.
        /// </summary>
        private bool showChangeLink = true;
        public override bool ShowChangeLink
        {
            get
            {
                return this.showChangeLink;
            }

            set
            {
                this.showChangeLink = value;
                // Raises a change notification so the bound view shows or hides the link.
                this.OnPropertyChanged("ShowChangeLink");
            }
        }

        public override void OnPageSelected()
        {
            base.OnPageSelected();
            // Cleared after the base selection logic, so every visit needs a fresh lights-on
            // reading.
            this.SelectedDaylightingRegion.LOn = 0;
        }

        public override void OnWizardClosed()
        {
            base.OnWizardClosed();
            this.ShowChangeLink = true;
            // Next stays disabled until a positive LOn arrives on a later visit.
            this.CanMoveNext = false;
        }

        public override void OnSelectedDaylightingRegionPropertyChanged(PropertyChangeEventArgs eventArgument)
        {
            base.OnSelectedDaylightingRegionPropertyChanged(eventArgument);

            // Reacts only to LOn changes raised by a DaylightingRegionModelView sender.
            if ((eventArgument.Sender is DaylightingRegionModelView) 
                && (eventArgument.Value.PropertyName == "LOn"))
            {
                // Any positive LOn enables Next; the target comparison below only chooses the
                // warning.
                if (((DaylightingRegionModelView)eventArgument.Sender).LOn > 0)
                {
                    this.CanMoveNext = true;
                    //Display a warning if Lights On value is < Target light level.
                    if (((DaylightingRegionModelView)eventArgument.Sender).LOn < this.SelectedArea.TargetLightLevel)
                    {
                        this.CanMoveNext = true;
                        this.WarningMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DaylightingWizard_Warning_LightsOnLightLevelNotAchieved, this.SelectedArea.TargetLightLevel);
                    }
                    else
                    {
                        this.CanMoveNext = true;
                        this.WarningMessage = string.Empty;
                    }
                }
                else
                {
                    // A zero LOn, such as the reset done on arrival, disables Next and clears any
                    // warning.
                    this.CanMoveNext = false;
                    this.WarningMessage = string.Empty;
                }
            }
        }
    }
}
