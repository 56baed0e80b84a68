/*
 * View model for the embedded fixture schedule grid. It adds, edits and enables deletion of
 * fixtures held in the shared ProjectModelView collection. Adding a fixture selects it and
 * publishes a scroll event that the view consumes. Cell edits arrive through a command with
 * DataGridCellArgs. An edit on the new-item row first creates a fixture, then applies the value.
 * Values flagged as unavailable ask the user for confirmation first, and a refused value raises a
 * change notification instead of being assigned. Property changes in the collection are
 * re-announced as changes to EcosystemEmbeddedFixturesCollection, so the grid refreshes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class EcosystemEmbeddedFixtureScheduleViewModel : FixtureScheduleViewModelBase
    {
        #region Contructor
        /// <summary>                
        /// Configures the commands for the view model.    
        /// </summary>   
        protected override void ConfigureCommands()
        {
            // Base commands are configured first, then this grid's commands are added. The
            // listener registered here is what keeps the grid collection property current.
            base.ConfigureCommands();
            this.AddNewEcosystemFixtureCommand = new DelegateCommand<object>(this.AddNewEcosystemFixture);
            this.EcosystemEmbeddedFixturePropertyModifiedCommand = new DelegateCommand<DataGridCellArgs>(this.EcosystemEmbeddedFixturePropertyModified);
            AddPropertyChangeListener(ProjectModelView.GetInstance.EcosystemEmbeddedFixtureModelViewCollection, EcosystemEmbeddedFixtureModelViewCollection_PropertyChanged);
            // Delete reuses the base DeleteFixture and is enabled only by
            // CanDeleteEcosystemEmbeddedFixture.
            this.DeleteEcosystemEmbeddedFixtureCommand = new DelegateCommand<object>(DeleteFixture, CanDeleteEcosystemEmbeddedFixture);
        }
        #endregion

        #region Command

        public ICommand AddNewEcosystemFixtureCommand
        {
            get;
            private set;
        }

        public ICommand EcosystemEmbeddedFixturePropertyModifiedCommand
        {
            get;
            private set;
        }

        public ICommand DeleteEcosystemEmbeddedFixtureCommand
        {
            get;
            private set;
        }

        #endregion

        protected override int GetIndex(FixtureModelView fmv)
        {
            // The cast requires Values to be a List<FixtureModelView>. A fixture that is not an
            // EcosystemEmbeddedFixtureModelView becomes null and gives -1.
            return ((List<FixtureModelView>)EcosystemEmbeddedFixturesCollection).IndexOf(fmv as EcosystemEmbeddedFixtureModelView);
        }

        #region Public Methods
        public void EcosystemEmbeddedFixturePropertyModified(DataGridCellArgs cellArguments)
        {
            // Edits with no column identifier are ignored.
            if (string.IsNullOrEmpty(cellArguments.ColumnIdentifier))
            {
                return;
            }
            // Can be null when the row's data context is another type. For the new-item row it is
            // replaced by a freshly added fixture anyway.
            EcosystemEmbeddedFixtureModelView ecosystemEmbeddedFixtureModelView = cellArguments.DataContext as EcosystemEmbeddedFixtureModelView;

            AssignModifiedFixtureProperty(cellArguments.ColumnIdentifier, cellArguments.NewValue, ecosystemEmbeddedFixtureModelView, cellArguments.IsNewItem);
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Event Handler for EcosystemEmbeddedFixtureModelViewCollection PropertyChanged events.
        /// </summary>
        /// <param name="e"></param>
        private void EcosystemEmbeddedFixtureModelViewCollection_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Any change inside the collection is re-announced as a change to the whole collection
            // property.
            RaisePropertyChangedEvent("EcosystemEmbeddedFixturesCollection");
        }
        #endregion

        #region Private Methods
        /// <summary>                
        /// Handle the AddNew command.    
        /// </summary>   
        private void AddNewEcosystemFixture(object parameter)
        {
            AddNewEcosystemFixture();
        }

        private EcosystemEmbeddedFixtureModelView AddNewEcosystemFixture()
        {
            EcosystemEmbeddedFixtureModelView newFixture = null;
            try
            {
                newFixture = ProjectModelView.GetInstance.AddNewEcosystemEmbeddedFixtureModelView();
                // A count above one means other fixtures exist, so the last-used properties are
                // copied; the very first fixture keeps its defaults.
                if (ProjectModelView.GetInstance.EcosystemEmbeddedFixtureModelViewCollection.Count > 1)
                {
                    newFixture.UpdateFixtureWithLastUsedProperties();
                }
            }
            catch (PreValidationException ex)
            {
                // On failure newFixture stays null, so there is no selection or scroll and callers
                // receive null.
                MessageDialogService.ShowError(ex.Message);
            }

            //Setting focus on newly added fixture row
            if (newFixture != null)
            {
                SelectedEcosystemEmbeddedFixtureModelView = newFixture;
                // +1 here to move to next row
                int selectedIndex = ProjectModelView.GetInstance.EcosystemEmbeddedFixtureModelViewCollection.Values.IndexOf(newFixture) + 1;
                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView, selectedIndex, 0);
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            }

            return newFixture;
        }

        private bool CanDeleteEcosystemEmbeddedFixture(object parameter)
        {
            // Needs a current selection and a parameter that is an
            // EcosystemEmbeddedFixtureModelView.
            return SelectedEcosystemEmbeddedFixtureModelView != null && parameter != null && parameter is EcosystemEmbeddedFixtureModelView;
        }

        #endregion

        public ICollection<FixtureModelView> EcosystemEmbeddedFixturesCollection
        {
            get
            {
                return ProjectModelView.GetInstance.EcosystemEmbeddedFixtureModelViewCollection.Values;
            }
        }

        private EcosystemEmbeddedFixtureModelView selectedEcosystemEmbeddedFixtureModelView = null;
        public EcosystemEmbeddedFixtureModelView SelectedEcosystemEmbeddedFixtureModelView
        {
            get { return this.selectedEcosystemEmbeddedFixtureModelView; }
            set
            {
                // Assigning the same reference raises no notification.
                if (this.selectedEcosystemEmbeddedFixtureModelView == value) return;
                this.selectedEcosystemEmbeddedFixtureModelView = value;
                this.RaisePropertyChangedEvent("SelectedEcosystemEmbeddedFixtureModelView");
            }
        }

        /// <summary>
        /// Returns the available dimension options for current fixture by overriding the base Assembly implementation.
        /// </summary>
        /// <param name="fixtureDimension"></param>
        /// <returns></returns>
        protected override IDictionary<FixtureDimension, bool> GetAvailableOptionsForDimension(FixtureDimensionType fixtureDimension)
        {
            // Uses the selected fixture and the families available for ObjectType.Fixture, through
            // the base overload.
            return GetAvailableOptionsForDimension(SelectedEcosystemEmbeddedFixtureModelView, fixtureDimension, DomainObjects.Fixture.GetAvailableFamilies(ObjectType.Fixture));
        }

        /// <summary>
        /// Common method to handle all the fixture properties modification.
        /// </summary>
        /// <param name="columnIdentifier"></param>
        /// <param name="newValue"></param>
        /// <param name="ecosystemEmbeddedFixtureModelView"></param>
        private void AssignModifiedFixtureProperty(String columnIdentifier, Object newValue, EcosystemEmbeddedFixtureModelView ecosystemEmbeddedFixtureModelView, Boolean isNewItem)
        {
            if (isNewItem)
            {
                // On the new-item row the edited value goes to the fixture created here, not to
                // the row's data context.
                ecosystemEmbeddedFixtureModelView = AddNewEcosystemFixture();
                if (ecosystemEmbeddedFixtureModelView == null)
                {
                    return;
                }
            }

            bool isNewValueValid = true;
            
            if (newValue is KeyValuePair<FixtureDimension, Boolean>)
            {
                var x = (KeyValuePair<FixtureDimension, Boolean>)newValue;
                // The bool marks whether the option is available. Unavailable options show a
                // yes/no warning built from the selected fixture, and only Yes keeps the value
                // valid.
                isNewValueValid = x.Value || MessageDialogService.ShowYesNo(GetWarningMessage(x.Key, SelectedEcosystemEmbeddedFixtureModelView), CustomDialogIcons.Warning, languageManager.GetString(I18NStringKey.GiCommonWarningMessage)) == CustomDialogResults.Yes;
                // The fixture dimension itself is what is assigned further on.
                newValue = x.Key;
            }

            try
            {
                this.UpdatePropertyForEcosystemFixture(columnIdentifier, ecosystemEmbeddedFixtureModelView, newValue, isNewValueValid);
            }
            catch (PreValidationException ex)
            {
                if (isNewItem)
                {
                    // A new row whose first edit is rejected is deleted, so it does not stay in
                    // the collection.
                    ecosystemEmbeddedFixtureModelView.Delete();
                }

                // Errors with code 0 on an existing row are swallowed without a message.
                if (ex.BusinessRulesErrorCodeEnum != 0 || isNewItem)
                {
                    MessageDialogService.ShowError(ex.Message);
                }
            }
        }

        private void UpdatePropertyForEcosystemFixture(string columnIdentifier, EcosystemEmbeddedFixtureModelView ecosystemEmbeddedFixtureModelView, Object newValue, bool isNewValueValid)
        {
            // Casts assume newValue has the column's type. Only PreValidationException is caught
            // by the caller, so a mismatched type propagates.
            switch (columnIdentifier)
            {
                case "Family":
                    if (isNewValueValid)
                    {
                        ecosystemEmbeddedFixtureModelView.Family = (FixtureFamily)newValue;
                    }
                    else
                    {
                        // Family is notified on the fixture model view itself, while the other
                        // columns notify on this view model asynchronously at Render priority. The
                        // stored value is left unchanged in both cases.
                        ecosystemEmbeddedFixtureModelView.OnPropertyChanged("Family");
                    }
                    break;
                case "Size":
                    if (isNewValueValid)
                    {
                        ecosystemEmbeddedFixtureModelView.Size = (FixtureSize)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("Size", DispatcherPriority.Render);
                    }
                    break;
                case "Type":
                    if (isNewValueValid)
                    {
                        ecosystemEmbeddedFixtureModelView.FixtureType = (FixtureType)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("FixtureType", DispatcherPriority.Render);
                    }
                    break;
                case "Wattage":
                    if (isNewValueValid)
                    {
                        ecosystemEmbeddedFixtureModelView.Wattage = (FixtureWattageType)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("Wattage", DispatcherPriority.Render);
                    }
                    break;
                case "Controls":
                    if (isNewValueValid)
                    {
                        ecosystemEmbeddedFixtureModelView.DefaultControls = (FixtureDefaultControls)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("DefaultControls", DispatcherPriority.Render);
                    }
                    break;
                case "MountingType":
                    if (isNewValueValid)
                    {
                        ecosystemEmbeddedFixtureModelView.MountingType = (FixtureMountingType)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("MountingType", DispatcherPriority.Render);
                    }
                    break;
                case "Options":
                    if (isNewValueValid)
                    {
                        ecosystemEmbeddedFixtureModelView.Options = (FixtureOptions)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("Options", DispatcherPriority.Render);
                    }
                    break;
                case "LumenOutput":
                    if (isNewValueValid)
                    {
                        ecosystemEmbeddedFixtureModelView.LumenOutput = (LumenOutputType)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("LumenOutput", DispatcherPriority.Render);
                    }
                    break;
                case "ColorTemperature":
                    if (isNewValueValid)
                    {
                        ecosystemEmbeddedFixtureModelView.ColorTemperature = (ColorTemperatureType)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("ColorTemperature", DispatcherPriority.Render);
                    }
                    break;
                default:
                    // Columns not listed here are handled by the base UpdatePropertyForFixture.
                    UpdatePropertyForFixture(columnIdentifier, ecosystemEmbeddedFixtureModelView, newValue);
                    break;
            }
        }
    }
}
