/*
 * Lets the installer fine-tune a daylighting target light level on a wizard page and then saves
 * it. Entering the page puts the area into daylighting fade and off-delay timing, drives the
 * lights to the stored set-point level and enables navigation. Each change to LevelValue sends the
 * lights straight to the new level. Moving forward writes the chosen level back, sets the area to
 * ProjectDesign state and publishes a save-project request. Closing the wizard restores normal
 * timing.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Threading;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class FineTuneLightLevelViewModel : DaylightingCalibrationViewModel
    {
        #region Members

        /// <summary>
        /// Backing field for LevelValue; OnBeforeMoveToNextPage copies it to
        /// SetPointLevelAssignment.Level.
        /// </summary>
        private ushort levelValue;

        #endregion

        public ushort LevelValue
        {
            get { return levelValue; }
            // Acts only when the level really changes, so setting the same value sends nothing to
            // the lights.
            set
            {
                if (levelValue != value)
                {
                    // Disposing the handle restores the default cursor even if sending the light
                    // state throws.
                    using (new DisposableHandle(() => UtilityFunctions.SetDefaultCursor()))
                    {
                        UtilityFunctions.SetWaitCursor();
                        SelectedArea.SendLightsToState(value,
                                           8,
                                           0,
                                           null,
                                           null,
                                           DomainObjectUtilities.DefaultVibrancy,
                                           null,
                                           DomainObjectUtilities.DefaultCCT);
                    }
                    // Stored only after the send returns, so a failed send leaves the old level
                    // and raises no change notification.
                    levelValue = value;
                    OnPropertyChanged(nameof(LevelValue));
                }
            }
        }

        /// <summary>
        /// Target light level plus LOff, with the target taken as 0 when there is no area; e.g.
        /// target 300 and LOff 20 give 320.
        /// </summary>
        public uint DesiredLightLevelForFineTuneCalibration => (uint)(SelectedArea?.TargetLightLevel ?? 0) + LOff;

        #region DaylightingCalibrationViewModel

        public override void OnPageSelected()
        {
            base.OnPageSelected();
            SubscribeRTDOPropChange();
            SetAreaRuntimeDaylightingFadeTime(FadeTime.AreaRuntimeDaylighting);
            SetAreaRuntimeDelayTimeToOff(DelayTimeToOffEnum.AreaRuntimeDaylighting);
            // If the stored level equals the current field, the setter sends nothing, so the
            // explicit send below is needed to drive the lights on every page entry.
            LevelValue = (ushort)SetPointLevelAssignment.Level;
            SelectedArea.SendLightsToState(LevelValue,
                                           8,
                                           0,
                                           null,
                                           null,
                                           DomainObjectUtilities.DefaultVibrancy,
                                           null,
                                           DomainObjectUtilities.DefaultCCT);
            // Waits the configured command delay on the calling thread before navigation is
            // enabled.
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            CanMoveNext = true;
            CanMoveBack = true;
            UpdateGainGroupLightLevels();
            OnPropertyChanged(nameof(DesiredLightLevelForFineTuneCalibration));
        }

        public override bool OnBeforeMoveToPreviousPage()
        {
            // Re-running page entry re-applies daylighting timing and resends the current level
            // before the base handles the move back.
            OnPageSelected();
            return base.OnBeforeMoveToPreviousPage();
        }

        public override bool OnBeforeMoveToNextPage()
        {
            if (CanMoveNext)
            {
                // Cleared first, so a second move-next request while this one runs returns false
                // instead of saving twice.
                CanMoveNext = false;
                SetPointLevelAssignment.Level = levelValue;
                SelectedArea.SetDaylightingState(DaylightingStateEnum.ProjectDesign);

                var message = new UICommunicationEventArgs(UICommunicationType.SaveProject);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(message);
                return base.OnBeforeMoveToNextPage();
            }
            return false;
        }

        public override void OnWizardClosed()
        {
            base.OnWizardClosed();
            UnSubscribeRTDOPropChange();
            // Reverses the daylighting fade and off-delay timing set on page entry.
            SetAreaRuntimeDaylightingFadeTime(FadeTime.Normal);
            SetAreaRuntimeDelayTimeToOff(DelayTimeToOffEnum.Normal);
        }

        #endregion
    }
}
