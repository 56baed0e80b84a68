/*
 * Drives the wizard's page navigation and its closing. A page can be chosen in two ways. Clicking
 * a page that is not Open goes through SelectPageCommand. A SelectWizardPage event carrying a page
 * index moves to the earliest still-Open page up to that index and marks it Visiting. Finishing
 * and cancelling both push each window type's presets onto its shade groups, publish
 * CloseHyperionSettingsPopup so the settings popup reloads its presets, and then close the wizard
 * popup.
 */
using System.Windows.Input;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// A ViewModel which gets data for views Facing Direction,Window Type,Click On Page,Instruction Image,Help text and Control page.
    /// </summary>
    public class HyperionSettingsWizardViewModel : WizardViewModel
    {
        /// <summary>
        /// Gets the <see cref="ICommand"/> used to select the controling page.
        /// </summary>
        public ICommand SelectPageCommand { get; private set; }
#region Inherited methods

        #region Command configuration methods
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The command parameter is expected to be the clicked PageInfo; SelectPage ignores any
            // other parameter.
            SelectPageCommand = new DelegateCommand<object>(SelectPage);
        }
        #endregion // Command configuration methods

        #region Event subscription methods
        /// <summary>
        /// Configures the event subscriptions for this <see cref="uiContext"/> by creating the <see cref="EventRelay"(s)/> and associating them with client method delegates as necessary.
        /// </summary>
        /// <remarks>
        /// This method is called immediately before the ViewModelBase.Initialize method.
        /// </remarks>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Page requests arrive as events with the page index in Data, and OnSelectWizardPage
            // handles them.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSelectWizardPage, QuantumResiUICommunicationType.SelectWizardPage);
        }
        #endregion // Event subscription methods
        #endregion // Inherited methods


        /// <summary>
        /// Determines whether <see cref="SelectPageCommand"/> can execute.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        protected bool CanSelectPage(object sender)
        {
            
            //Can select page if current page is not first page.
           
            bool result = false;
            if (CurrentPageIndex > 0)
            {
                result = true;
            }

            return result; 
        }

        /// <summary>
        /// Select Page method which changes the current page when user clicks on pages.
        /// </summary>
        protected void SelectPage(object parameter)
        {
            if (parameter is PageInfo p)
            {
                // Open pages are the ones OnSelectWizardPage has not yet moved to Visiting, so
                // clicking them does nothing; Visiting and later pages can be revisited.
                if (p.PageState != PageState.NotVisited)
                {
                    CurrentPageIndex = Pages.IndexOf(p);
                }
            }
        }
        /// <summary>
        /// Changes the Selected wizard page to send if it is not closed.
        /// </summary>
        private void OnSelectWizardPage(UIEventArgs args)
        {
            //This method is used when a page is visited and clicked on Enter Key.Here a visited page index is send and 
            //if a page number before the send one is not visited it will go to that page index.
            bool result = false;
            if (args.Data != null)
            {
                //Gets page number.
                //Checks for an open page before the current page and goes to that page index if it is not visited.
                int currentPageNumber = (int)args.Data;
                //Determines if the selected page is valid.
                //If the page is invalid it will find the first valid page.
                for (int index = 0; index <= currentPageNumber; index++)
                {
                    // Example: with states [Complete, Visiting, Open, Open] and Data 3 the loop
                    // stops at index 2, the first Open page, so the user cannot skip past an
                    // unvisited page. The loop includes the requested index itself.
                    if (Pages[index].PageState == PageState.NotVisited)
                    {
                        CurrentPageIndex = index;
                        result = true;
                        break;
                    }
                }
                // This branch runs when no page up to the requested index is Open, for example
                // states [Complete, Complete, Visiting] with Data 2; the requested page is then
                // used directly.
                if (!result)
                {
                    //Change CurrentPage Index to current page.
                    CurrentPageIndex = currentPageNumber;
                }
                //If Pages before the current page are visited or complete, then they remain the same
                //and current page changes its state to visiting.
                if (Pages[CurrentPageIndex].PageState == PageState.NotVisited)
                {
                    Pages[CurrentPageIndex].PageState = PageState.Visiting;
                }
                //Notify the changes on Pages.
                OnPropertyChanged("Pages");
            }
        }

        /// <summary>
        /// Finish Method which closes the view.
        /// </summary>
        protected override void Finish(object parameter)
        {
            // Cancel forwards here as well, so the preset update and the close event run however
            // the wizard ends.
            AddUpdatePresetsOnHyperionWizardClosing();
            ClosePopupView("HyperionSettingsWizardView");
        }

        /// <summary>
        /// Adds Or Updates Presets On HyperionWizard Closing.
        /// </summary>
        private void AddUpdatePresetsOnHyperionWizardClosing()
        {
            // Shade groups are updated first, so the popup that handles the event below reads
            // presets that already include the window type changes.
            UpdateShadeGroupPresetsWithWindowTypePresets();
            //Post an event to update the Preset changes done on Shade Alignment Page of Hyperion Wizard.
            //Acts as a trigger for updation of Preset list obtained from shade group presets and preset assigned to selected shade group.
            //The event will be captured in the HyperionSettings Popup Control.
            var args = new UICommunicationEventArgs(QuantumResiUICommunicationType.CloseHyperionSettingsPopup);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }
        private static void UpdateShadeGroupPresetsWithWindowTypePresets()
        {
            // Reads the current project's Hyperion info. When it is null nothing is applied;
            // otherwise every window type pushes its presets to its shade groups, with no
            // filtering.
            HyperionInfoModelView? hyperionInfoModelView = ProjectModelView.GetInstance.DomainModelView.HyperionInfoModelView;
            if (hyperionInfoModelView != null)
            {
                foreach (var windowType in hyperionInfoModelView.WindowTypeModelViewCollection)
                {
                    windowType.WindowType.ApplyPresetsToShadeGroups();
                }
            }
        }
        protected override void Cancel(object parameter)
        {
            // Cancelling does not discard edits: it runs the same preset update, close event and
            // popup close as Finish.
            Finish(parameter);
        }

        
    }
}
