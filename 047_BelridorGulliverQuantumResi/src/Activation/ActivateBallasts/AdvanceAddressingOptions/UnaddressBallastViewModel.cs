/*
 * Drives the ballast un-addressing screen. It starts with all five DALI statuses selected as
 * filters and appends a localized progress message at each stage: entering addressing mode,
 * fetching, and un-addressing. When un-addressing completes it finalizes addressing straight away.
 * It counts as active only while the selected addressing mode is UnAddressBallast.
 */
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    public class UnaddressBallastViewModel : UnaddressBallastViewModelBase
    {
        protected override void InitializeStatusFilters()
        {
            // Every status, including Good, starts selected, so the filter covers all ballasts
            // until the user deselects some.
            SelectedBallastStatuses.Add(DaliBallastStatus.Good);
            SelectedBallastStatuses.Add(DaliBallastStatus.ControlFailure);
            SelectedBallastStatuses.Add(DaliBallastStatus.LampFailure);
            SelectedBallastStatuses.Add(DaliBallastStatus.MIA);
            SelectedBallastStatuses.Add(DaliBallastStatus.PowerFailure);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // These two commands toggle a single status or select every status.
            SelectDeselectBallastStatusCommand = new DelegateCommand<object>(SelectDeselectBallastStatus);
            SelectAllBallastStatusCommand = new DelegateCommand<object>(SelectAllBallastStatus);
        }

        protected override void OnUnassigningBallastsCompleteted()
        {
            // Unlike the replaced-ballast screen, completion finalizes addressing directly and
            // publishes no event.
            FinalizeBallastAddressing();
        }

        protected override void OnUnAddressingBallastsStarted()
        {
            // The previous activity is marked succeeded before the next stage's message is
            // appended, so the list reads in order.
            UpdateStatusOfLastActivity(ActivityTaskStatus.Succeeded);

            // Each stage appends a localized message looked up by its numeric key.
            ActivityMessageCollection.Add(new ActivityMessage
                (
                    languageManager.GetString((I18NStringKey)27817)
                ));
        }

        protected override void RecalculateCommandsExecutionState()
        {
            base.RecalculateCommandsExecutionState();
            // UnAddressSelectedBallastCommand is rechecked along with the base commands whenever
            // execution state is recalculated.
            RaiseCanExecuteChanged(UnAddressSelectedBallastCommand);
        }

        protected override void OnEnteringActivationMode()
        {
            ActivityMessageCollection.Add(new ActivityMessage
            (
                languageManager.GetString((I18NStringKey)27814)
            ));
        }

        protected override void OnBallastsFetched()
        {
            base.OnBallastsFetched();

            ActivityMessageCollection.Add(new ActivityMessage
            (
                languageManager.GetString((I18NStringKey)27818)
            ));
        }

        protected override bool IsCurrentViewActive()
        {
            return SelectedBallastAddressingMode == BallastAddressingMode.UnAddressBallast;
        }
    }
}
