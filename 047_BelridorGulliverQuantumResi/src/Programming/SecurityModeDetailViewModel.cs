/*
 * Tracks which step of the first security mode sequence is selected in the detail screen, and
 * treats the sequence's terminate step as a separate selection that excludes any step. Initialize
 * caches the sequence model view and selects its first step when the configured product type
 * qualifies; for other product types nothing is selected at startup. Each change of selection
 * publishes ObjectDeSelectedEvent for the old step and its StepPreset, then ObjectSelectedEvent
 * for the new ones, all tagged with this view model's UIContext. Selecting the terminate step
 * clears the step selection, and selecting a step clears the terminate flag, so at most one of the
 * two is active.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
   public class SecurityModeDetailViewModel : ProcessorSystemAwareViewModelBase
   {
      public override void Initialize()
      {
         base.Initialize();
         if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
         {
            securityModeSequeneModelView = ProjectModelView.GetInstance.DomainModelView.FirstSecurityModeSequenceModelView;
            // Goes through the SelectedSecurityModeSequenceStep setter, so the selection events
            // are published for the first step as well.
            SelectFirstSecurityModeSequenceStep();
         }
      }

      protected override void ConfigureCommands()
      {
         base.ConfigureCommands();
         // The command parameter is ignored, and executing the command always turns the terminate
         // selection on.
         this.SelectTerminateSequenceStepCommand = new Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<object>(SelectTerminateSequenceStep);
      }

      public System.Windows.Input.ICommand SelectTerminateSequenceStepCommand { get; private set; }

      /// <summary>
      /// Goes through the private setter, which clears any selected step and publishes
      /// ObjectSelectedEvent for the terminate preset; running it again while already selected does
      /// nothing, because the setter ignores an unchanged value.
      /// </summary>
      private void SelectTerminateSequenceStep(object parameter)
      {
         this.IsTerminateStepSelected = true;
      }

      private void SelectFirstSecurityModeSequenceStep()
      {
         // With an empty collection nothing is selected and no event is published.
         if (this.SecurityModeSequenceSteps.Count > 0)
         {
            // If the first item is not a SecurityModeSequenceStepModelView the cast yields null,
            // and the setter then treats the assignment as clearing the selection.
            SecurityModeSequenceStepModelView selectedSecurityModeSequenceStep = this.SecurityModeSequenceSteps[0] as SecurityModeSequenceStepModelView;
            this.SelectedSecurityModeSequenceStep = selectedSecurityModeSequenceStep;
         }
      }


      public SecurityModeSequenceModelView SecurityModeSequenceModelView
      {
         get
         {
            // Resolved lazily when Initialize did not cache a sequence, but only for the
            // qualifying product types; for the others it stays null. Once set it is never
            // refreshed.
            if (securityModeSequeneModelView == null && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
               securityModeSequeneModelView = ProjectModelView.GetInstance.DomainModelView.FirstSecurityModeSequenceModelView;
            }
            return securityModeSequeneModelView;
         }
      }

      public SecurityModeSequenceStepModelView SelectedSecurityModeSequenceStep
      {
         get
         {
            return selectedSecurityModeSequenceStep;
         }
         set
         {
            // Assigning the step that is already selected publishes nothing and raises no change
            // notification.
            if (this.selectedSecurityModeSequenceStep != value)
            {
               // Leaving terminate mode first publishes deselection of the terminate preset, so
               // the events arrive as terminate out, old step out, new step in.
               if (this.IsTerminateStepSelected)
               {
                  this.IsTerminateStepSelected = false;
               }
               UIEventArgs uiEventArgs = null;
               if (this.selectedSecurityModeSequenceStep != null)
               {
                  // Both the step and its StepPreset are reported deselected while the field still
                  // holds the old step.
                  uiEventArgs = new UIEventArgs(this.UIContext, this.selectedSecurityModeSequenceStep);
                  EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(uiEventArgs);
                  uiEventArgs = new UIEventArgs(this.UIContext, this.selectedSecurityModeSequenceStep.StepPreset);
                  EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(uiEventArgs);
               }
               this.selectedSecurityModeSequenceStep = value;
               this.OnPropertyChanged("SelectedSecurityModeSequenceStep");
               // Assigning null publishes only the deselection events above.
               if (this.selectedSecurityModeSequenceStep != null)
               {
                  uiEventArgs = new UIEventArgs(this.UIContext, this.selectedSecurityModeSequenceStep);
                  EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
                  uiEventArgs = new UIEventArgs(this.UIContext, this.selectedSecurityModeSequenceStep.StepPreset);
                  EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
               }
            }
         }
      }

      public SequenceStepModelViewCollection SecurityModeSequenceSteps
      {
         get
         {
            // Cached on first read and never refreshed, so it keeps the collection instance of the
            // sequence that was current at that time.
            if (securityModeSequenceSteps == null)
            {
               securityModeSequenceSteps = this.SecurityModeSequenceModelView.SequenceStepModelViewCollection;
            }
            return securityModeSequenceSteps;
         }
      }

      public bool IsTerminateStepSelected
      {
         get
         {
            return this.isTerminateStepSelected;
         }
         private set
         {
            if (this.isTerminateStepSelected != value)
            {
               UIEventArgs uiEventArgs = null;
               if (value)
               {
                  // The step is cleared before the flag is set, so the nested setter still sees
                  // the flag as false and does not call back here; it only publishes deselection
                  // for the old step and its preset.
                  this.SelectedSecurityModeSequenceStep = null;
                  this.isTerminateStepSelected = value;
                  uiEventArgs = new UIEventArgs(this.UIContext, this.SecurityModeSequenceModelView.TerminatePreset);
                  EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
               }
               else
               {
                  // Turning the flag off publishes deselection of the terminate preset but leaves
                  // the step selection unchanged; the step setter handles the new selection
                  // itself.
                  this.isTerminateStepSelected = value;
                  uiEventArgs = new UIEventArgs(this.UIContext, this.SecurityModeSequenceModelView.TerminatePreset);
                  EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(uiEventArgs);
               }
               this.OnPropertyChanged("IsTerminateStepSelected");
            }
         }
      }

      private bool isTerminateStepSelected;
      private SequenceStepModelViewCollection securityModeSequenceSteps;
      private SecurityModeSequenceStepModelView selectedSecurityModeSequenceStep;
      private SecurityModeSequenceModelView securityModeSequeneModelView;
   }
}
