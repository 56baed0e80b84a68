/*
 * Backs the popup in which a user chooses the areas an RFI is attached to. A UI communication
 * event supplies the RFI and works out whether it sits only on root areas, meaning the project.
 * The assign command then either toggles the project assignment or toggles one area. Assigning to
 * the project while narrower areas are attached asks Yes/No. Assigning a sheet, a floor or a
 * top-level area asks OK/Cancel when one of its descendants is already attached. Autosave is
 * disabled around these changes and re-enabled in finally blocks, and a PreValidationException
 * raised while assigning is shown as an error dialog.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi
{
    public class RFIAreaTreeViewModel : ViewModelBase
    {
        #region Fields.

        private RFI selectedRFI;
        /// <summary>
        /// Means every area attached to the selected RFI is root. AssignRFIOnProject also reads it
        /// as the state the user just requested, and it is reset when that request is declined or
        /// fails.
        /// </summary>
        private bool isRFIAssignedOnProject;

        #endregion

        /// <summary>
        /// Property whose value is set to 'true' if RFI is assigned to Project
        /// else value is as 'false'
        /// </summary>
        public bool IsRFIAssignedOnProject
        {
            get { return isRFIAssignedOnProject; }
            set
            {
                // Notifies only on a real change, unlike SelectedRFI.
                if (isRFIAssignedOnProject != value)
                {
                    isRFIAssignedOnProject = value;
                    OnPropertyChanged("IsRFIAssignedOnProject");
                }
            }
        }

        #region Properties
        /// <summary>
        /// Gets or sets currently selected RFI
        /// </summary>
        public RFI SelectedRFI
        {
            get
            {
                return selectedRFI;
            }
            set
            {
                // Notifies even when the same RFI is set again, and AssignUnassignAreaFromRFI
                // raises this notification directly after changing assignments so bindings re-read
                // the RFI's areas.
                selectedRFI = value;
                OnPropertyChanged("SelectedRFI");
            }
        }

        /// <summary>
        /// Returns Collection of areas
        /// </summary>
        public IEnumerable<Area> SourceCollection => Project.Fetch().GetRootArea().ObservableAreas;
        #endregion
        #region Commands
        /// <summary>
        /// Provides assign area for given RFI
        /// </summary>
        public ICommand AssignUnassignAreaFromRFICommand { get; private set; }

        /// <summary>
        /// Provides done editing command
        /// </summary>
        public ICommand DoneEditingCommand { get; private set; }
        #endregion

        #region Overrides
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only events of the RFIAreaTree communication type reach OnEditRFIAreaTreeView.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnEditRFIAreaTreeView, QuantumResiUICommunicationType.RFIAreaTree);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            AssignUnassignAreaFromRFICommand = new DelegateCommand<object>(AssignUnassignAreaFromRFI);

            DoneEditingCommand = new DelegateCommand<object>(DoneEditing);
        }

        /// <summary>
        /// Handles UI communication event that selects the RFI whose areas are edited
        /// </summary>
        private void OnEditRFIAreaTreeView(UICommunicationEventArgs args)
        {
            // Data that is not an RFI is ignored, and the previous selection and flag stay as they
            // were.
            var rfi = args.Data as RFI;
            if (rfi != null)
            {
                // All returns true on an empty sequence, so an RFI with no areas counts as
                // assigned on the project.
                SelectedRFI = rfi;

                // Check if RFI is assigned to project.
                IsRFIAssignedOnProject = SelectedRFI.GetAreasAssociatedWithRFI().All(area => area.IsRoot);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Method to assign/Unassign area from RFI
        /// </summary>
        /// <param name="parameter"> Area object</param>
        private void AssignUnassignAreaFromRFI(object parameter)
        {
            // Any parameter that is not an Area, including null, is treated as the project-level
            // toggle.
            if (parameter is Area)
            {
                AssignRFIOnArea((Area)parameter);
            }
            else
            {
                AssignRFIOnProject();
            }
            OnPropertyChanged("SelectedRFI");
        }

        /// <summary>
        /// Method to assign or unassign RFI from the project
        /// </summary>
        private void AssignRFIOnProject()
        {
            if (SelectedRFI == null)
            {
                return;
            }
            
            // True means the user asked to attach the RFI to the project, and false means detach
            // it from the root area.
            if (IsRFIAssignedOnProject )
            {
                // Autosave stays off while the dialog is open and the assignment is made, and
                // finally turns it back on after Yes, No or an exception.
                AutoSaveManager.Instance.Disable();
                try
                {
                    // The confirmation and the root assignment happen only when at least one
                    // non-root area is attached.
                    bool hasAnyAreaAssigned = SelectedRFI.GetAreasAssociatedWithRFI()
                                                         .Where(assignedArea => !assignedArea.IsRoot)
                                                         .ToList()
                                                         .Any();

                    if (hasAnyAreaAssigned)
                    {
                        var msg = languageManager.GetString(I18NStringKey.IDS_RFI_LRF_Assigning_RFI_on_Project);
                        CustomDialogResults customDialogResults = MessageDialogService.ShowYesNo(msg,
                            CustomDialogIcons.Question);
                        if (customDialogResults == CustomDialogResults.Yes)
                        {
                            SelectedRFI.AssignArea(Project.Fetch().GetRootArea());
                        }
                        else
                        {
                            // Declining resets the flag so the bound control shows the unchanged
                            // state.
                            IsRFIAssignedOnProject = false;
                        }
                    }
                }
                catch (PreValidationException ex)
                {
                    ShowErrorMessage(ex);
                    IsRFIAssignedOnProject = false;
                }
                finally
                {
                    AutoSaveManager.Instance.Enable();
                }
            }
            else
            {
                try
                {
                    SelectedRFI.UnassignArea(Project.Fetch().GetRootArea());
                }
                catch (PreValidationException ex)
                {
                    ShowErrorMessage(ex);
                    // The unassign failed, so the flag is restored to match the RFI, which is
                    // still on the project.
                    IsRFIAssignedOnProject = true;
                }
            }
        }



        /// <summary>
        /// Method to assign or unassign RFI from the Area 
        /// </summary>
        /// <param name="area"> Area</param>
        private void AssignRFIOnArea(Area area)
        {
            try
            {
                bool rfiNotAssociatedWithArea = true;

                 if (SelectedRFI == null)
                 {
                    return;
                 }   
                    // If the clicked area is already attached, the click unassigns it, and
                    // otherwise the click assigns it.
                    if (SelectedRFI.GetAreasAssociatedWithRFI().Any(a=>a==area))
                {
                    rfiNotAssociatedWithArea = false;
                }
                if (rfiNotAssociatedWithArea)
                {
                    AutoSaveManager.Instance.Disable();
                    // Choosing a specific area while the RFI is on the project assigns that area
                    // without a prompt and clears the project flag.
                    if (IsRFIAssignedOnProject)
                    {
                        SelectedRFI.AssignArea(area);
                        IsRFIAssignedOnProject = false;
                    }
                    else
                    {
                        bool showAssigningWarning = false;
                        // Example: if a room below floor F is attached and the user clicks F, some
                        // child of F is attached, so the floor/room message appears. An area with
                        // no attached descendants is assigned straight away.
                        if (area.IsSheet() || area.IsFloor() || area.BelridorParent is Area { IsRoot: true })
                        {
                            showAssigningWarning =
                                area.GetAllChildAreas()
                                    .Any(childArea => SelectedRFI.GetAreasAssociatedWithRFI().Contains(childArea));
                        }

                        if (!showAssigningWarning)
                        {
                            SelectedRFI.AssignArea(area);
                        }
                        else
                        {
                            // Sheets get their own message, and floors and areas directly under
                            // the root share the floor/room message.
                            var msgId = area.IsSheet()
                                ? I18NStringKey.IDS_RFI_DC_Assigning_Sheet
                                : I18NStringKey.IDS_RFI_DC_Assigning_Floor_Room;
                            if (MessageDialogService.ShowOkCancel(languageManager.GetString(msgId),
                                                                  CustomDialogIcons.Question)
                                == CustomDialogResults.OK)
                            {
                                SelectedRFI.AssignArea(area);
                            }
                        }
                    }
                }
                else
                {
                    SelectedRFI.UnassignArea(area);
                }
            }
            catch (PreValidationException ex)
            {
                ShowErrorMessage(ex);
            }
            finally
            {
                AutoSaveManager.Instance.Enable();
            }
        }

        /// <summary>
        /// Method to show error
        /// </summary>
        /// <param name="ex">Exception</param>
        private void ShowErrorMessage(PreValidationException ex)
        {
            // Shows the validation message from the domain in an error dialog.
            MessageDialogService.ShowError(ex.Message);
        }

        /// <summary>
        /// close pop up
        /// </summary>
        /// <param name="obj"></param>
        private void DoneEditing(object obj)
        {
            // Closes the popup registered under this view name.
            ClosePopupView("RFIAreaTreeView");
        }
        #endregion
    }
}
