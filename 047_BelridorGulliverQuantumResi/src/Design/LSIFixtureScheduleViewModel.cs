/*
 * Grid edits arrive through LSIFixturePropertyModifiedCommand, are unwrapped in
 * AssignModifiedFixtureProperty and are routed by column in UpdatePropertyForLSIFixture, where a
 * value flagged as incompatible needs a Yes from the user before it is stored. All fixtures live
 * in the shared ProjectModelView singleton, and this class only selects, adds and edits them
 * there. Adding a fixture selects it and publishes a message so the views scroll to the new row
 * and focus it. Option types are toggled as flags on the selected fixture, and a fixture is
 * created first when nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CommonWpfControls;
using System.Linq;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LSIFixtureScheduleViewModel : FixtureScheduleViewModelBase
    {

        #region Commands

        public ICommand LSIFixturePropertyModifiedCommand { get; private set; }

        public ICommand AddNewLSIFixtureCommand { get; private set; }

        public ICommand DeleteLSIFixtureCommand { get; private set; }

        public ICommand UpdateOptionTypesCommand { get; private set; }


        #endregion Commands

        /// <summary>
        /// Base commands are set up first. The listener attached here makes every change to the
        /// shared fixture collection re-raise LSIFixturesCollection.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            this.LSIFixturePropertyModifiedCommand = new DelegateCommand<DataGridCellArgs>(this.LSIFixturePropertyModified);

            this.AddNewLSIFixtureCommand = new DelegateCommand<Object>(this.AddNewLSIFixture);

            this.DeleteLSIFixtureCommand = new DelegateCommand<Object>(this.DeleteFixture, this.CanDeleteLSIFixture);

            AddPropertyChangeListener(ProjectModelView.LSIFixtureModelViewCollection, LSIFixtureModelViewCollection_PropertyChanged);
            this.UpdateOptionTypesCommand = new DelegateCommand<LSIOptionType>(UpdateOptionTypes);
        }

        /// <summary>
        /// Looks up the fixture's position in the shared collection's values. The result is -1 when
        /// the fixture is not in that list.
        /// </summary>
        protected override int GetIndex(FixtureModelView lsiFixtureModelView)
        {
            return ((List<FixtureModelView>)this.LSIFixturesCollection).IndexOf(lsiFixtureModelView as LSIFixtureModelView);
        }

        /// <summary>
        /// Availability is computed for the currently selected fixture, against the families that
        /// Fixture.GetAvailableFamilies returns for ObjectType.BelridorFixture (the first commit names it ObjectTypesQuantumResi.BelridorControlsFixture).
        /// </summary>
        protected override IDictionary<FixtureDimension, Boolean> GetAvailableOptionsForDimension(FixtureDimensionType fixtureDimension)
        {
            return GetAvailableOptionsForDimension(this.SelectedLSIFixtureModelView,
                                                    fixtureDimension,
                                                    Fixture.GetAvailableFamilies(ObjectType.BelridorFixture));
        }
        /// <summary>
        /// Need to send the Cell ID from traditional controls FixtureScheuleView.xml.cs   
        /// </summary>
        /// <param name="cellArguments"></param>
        private void LSIFixturePropertyModified(DataGridCellArgs cellArguments)
        {
            //Fixed IR 33934
            if (String.IsNullOrEmpty(cellArguments.ColumnIdentifier))
            {
                // An edit with no column identifier cannot be routed to a property, so it is
                // dropped without touching any fixture.
                return;
            }

            // A DataContext that is not an LSIFixtureModelView becomes null here. For a new-item
            // row the fixture is replaced by a freshly added one anyway.
            LSIFixtureModelView modifiedFixture = cellArguments.DataContext as LSIFixtureModelView;
            AssignModifiedFixtureProperty(cellArguments.ColumnIdentifier, cellArguments.NewValue, modifiedFixture, cellArguments.IsNewItem);
        }

        private void AddNewLSIFixture(Object parameter)
        {
            this.AddNewLSIFixture();
        }

        /// <summary>
        /// Deletion needs both a selected fixture and a command parameter that is an
        /// LSIFixtureModelView. Any other parameter, including null, disables the command.
        /// </summary>
        private bool CanDeleteLSIFixture(Object parameter)
        {
            return this.SelectedLSIFixtureModelView != null && parameter != null && parameter is LSIFixtureModelView;
        }

        #region Public Properties

        /// <summary>
        /// This is used to populate ComboBox in the FixtureScheduleView.
        /// </summary>
        public IDictionary<FixtureDimension, Boolean> AvailableLSIControlsOptions
        {
            get 
            {
                // Sorts the base class's default-controls options by dimension ID and copies them
                // into a new dictionary, keeping each option's availability flag. A new dictionary
                // is built on every read.
                return AvailableDefaultControlsOptions.OrderBy(p => p.Key.ID).ToDictionary(listKey => listKey.Key, listValue => listValue.Value); 
            }
        }

        #endregion public Properties

        #region Private properties

        private static ProjectModelView ProjectModelView
        {
            get
            {
                // Every access resolves to the same project-wide instance, so the fixture
                // collection is shared with every other user of ProjectModelView.
                return ProjectModelView.GetInstance;
            }
        }
        #endregion Private properties

        #region Business Logic
        /// <summary>
        /// Returns true if this project contains at least one fixture that supports Integrated Controls.
        /// </summary>
        public override Boolean IsIntegratedControlSupported
        {
            get
            {
                // True as soon as the controller calculator reports at least one controller of
                // type IntegratedSystem. The answer comes from the calculator alone.
                return FixtureControllerCalculator.GetCalculator().GetFixtureControllers(FixtureControllerType.IntegratedSystem).Any();
            }
        }
        
        public ICollection<FixtureModelView> LSIFixturesCollection
        {
            get
            {
                // GetIndex casts this to List<FixtureModelView>, and AddNewLSIFixture looks up row
                // positions in it, so both depend on the order of these values.
                return ProjectModelView.LSIFixtureModelViewCollection.Values;
            }
        }

        private LSIFixtureModelView selectedLSIFixtureModelView;
        public LSIFixtureModelView SelectedLSIFixtureModelView
        {
            get { return this.selectedLSIFixtureModelView; }
            set
            {
                // The equality check stops notifications when the grid re-selects the same
                // fixture.
                if (this.selectedLSIFixtureModelView != value)
                {
                    this.selectedLSIFixtureModelView = value;
                    this.RaisePropertyChangedEvent("SelectedLSIFixtureModelView");
                }
            }
        }

        /// <summary>
        /// Each dimension column follows one rule: ShouldChangeFixtureDimension decides whether the
        /// new value is stored, and if it is not, the old value is kept and a change notification
        /// is raised instead of calling the setter. newValue must be a FixtureDimension of the
        /// column's concrete type, otherwise the casts throw.
        /// </summary>
        protected void UpdatePropertyForLSIFixture(String columnIdentifier, LSIFixtureModelView lsiFixtureModelView, Object newValue, Boolean isNewValueValid)
        {
            switch (columnIdentifier)
            {
                case "Family":
                    // For example, picking a different family that is marked incompatible asks the
                    // user. Answering No keeps the old family and re-raises Family on the fixture
                    // itself.
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, lsiFixtureModelView.Family))
                    {
                        lsiFixtureModelView.Family = (FixtureFamily)newValue;
                    }
                    else
                    {
                        lsiFixtureModelView.OnPropertyChanged("Family");
                    }
                    break;

                case "LoadType":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, lsiFixtureModelView.FixtureLoadType))
                    {
                        lsiFixtureModelView.FixtureLoadType = (FixtureLoadType)newValue;
                    }
                    else
                    {
                        // From this branch on, a rejected value is notified asynchronously on this
                        // view model under the column's name, not on the fixture.
                        this.RaisePropertyChangedEventAsync("LoadType");
                    }
                    break;

                case "Size":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, lsiFixtureModelView.Size))
                    {
                        lsiFixtureModelView.Size = (FixtureSize)newValue;
                    }
                    else
                    {
                        this.RaisePropertyChangedEventAsync("Size");
                    }
                    break;

                case "Wattage":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, lsiFixtureModelView.Wattage))
                    {
                        lsiFixtureModelView.Wattage = (FixtureWattageType)newValue;
                    }
                    else
                    {
                        this.RaisePropertyChangedEventAsync("Wattage");
                    }
                    break;

                case "ColorTemperature":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, lsiFixtureModelView.ColorTemperature))
                    {
                        lsiFixtureModelView.ColorTemperature = (ColorTemperatureType)newValue;
                    }
                    else
                    {
                        this.RaisePropertyChangedEventAsync("ColorTemperature");
                    }
                    break;

                case "Shield":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, lsiFixtureModelView.Shield))
                    {
                        lsiFixtureModelView.Shield = (FixtureShieldType)newValue;
                    }
                    else
                    {
                        this.RaisePropertyChangedEventAsync("Shield");
                    }
                    break;

                case "Options":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, lsiFixtureModelView.Options))
                    {
                        lsiFixtureModelView.Options = (FixtureOptions)newValue;
                    }
                    else
                    {
                        this.RaisePropertyChangedEventAsync("Options");
                    }
                    break;

                case "DefaultControls":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, lsiFixtureModelView.FixtureController))
                    {
                        lsiFixtureModelView.FixtureController = (FixtureDefaultControls)newValue;
                    }
                    else
                    {
                        // The DefaultControls column maps to the FixtureController property, so
                        // the notification uses that name.
                        this.RaisePropertyChangedEventAsync("FixtureController");
                    }
                    break;

                default:
                    // Any other column identifier is passed to the base class's
                    // UpdatePropertyForFixture without a confirmation step.
                    UpdatePropertyForFixture(columnIdentifier, lsiFixtureModelView, newValue);
                    break;
            }
        }

        #endregion Business logic

        /// <summary>
        /// A business-rule pre-validation failure during creation is shown to the user and yields
        /// null, so callers get null back. On success the new fixture is selected and the views are
        /// asked to focus it.
        /// </summary>
        private LSIFixtureModelView AddNewLSIFixture()
        {
			LSIFixtureModelView lsiFixture = null;
			try
			{
                lsiFixture = ProjectModelView.AddNewLSIFixtureModelView();
            }
            catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
            if (lsiFixture != null)
            {
                this.SelectedLSIFixtureModelView = lsiFixture;

                // The row number is the fixture's zero-based position plus one. A fixture placed
                // at index 2 is published as row 3, column 0, which the views pass to
                // FocusCellAndBringIntoView.
                int rowNum = ProjectModelView.LSIFixtureModelViewCollection.Values.IndexOf(lsiFixture) + 1;

                // Both schedule views subscribe to BringNewFixtureScheduleIntoView. The payload
                // must stay an object array of two ints because their handlers cast it that way.
                UICommunicationEventArgs args = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView, new object[] { rowNum, 0 }); 
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
            }
            return lsiFixture;
        }

        private void AssignModifiedFixtureProperty(string columnIdentifier, object newValue, LSIFixtureModelView lsiFixtureModelView, Boolean isNewItem)
        {
            // Plain values count as valid. Only a KeyValuePair from a combo box can mark a choice
            // as incompatible, through its Boolean part.
            Boolean isNewValueValid = true;

            if (newValue is KeyValuePair<FixtureDimension, Boolean>)
            {
                KeyValuePair<FixtureDimension, Boolean> pair = (KeyValuePair<FixtureDimension, Boolean>)newValue;
                isNewValueValid = pair.Value;
                newValue = pair.Key;
            }

            try
            {
                if (isNewItem)
                {
                    // For the grid's new-item row the fixture is created here, so the edit is
                    // applied to a fixture held in the project collection.
                    lsiFixtureModelView = this.AddNewLSIFixture();
                    if (lsiFixtureModelView == null)
                    {
                        return;
                    }
                }

                UpdatePropertyForLSIFixture(columnIdentifier, lsiFixtureModelView, newValue, isNewValueValid);

            }
            catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
            {
                // A fixture created for this edit is deleted again when the edit fails, so a
                // rejected first value leaves no half-made row.
                if (isNewItem && lsiFixtureModelView != null)
                {
                    lsiFixtureModelView.Delete();
                }
                // On an existing row an error is shown only when it carries a non-default
                // business-rule error code. On a new row every failure is shown.
                if (ex.BusinessRulesErrorCodeEnum != default(Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum) || isNewItem)
                {
                    MessageDialogService.ShowError(ex.Message);
                }
            }
        }


        private Boolean ShouldChangeFixtureDimension(Boolean isNewValueValid, FixtureDimension newFixtureDimension, FixtureDimension oldFixtureDimension)
        {
            // The checks short-circuit in order. A valid value is accepted without a prompt. An
            // invalid value equal to the current one is refused without a prompt. Only an invalid,
            // different value asks Yes/No with GetWarningMessage worded for the selected fixture,
            // and Yes accepts it.
            return isNewValueValid || (!oldFixtureDimension.Equals(newFixtureDimension) && MessageDialogService.ShowYesNo(GetWarningMessage(newFixtureDimension, SelectedLSIFixtureModelView), CustomDialogIcons.Warning, ViewModelBase.languageManager.GetString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.DesignModeFixtureEditWarningCaption)) == CustomDialogResults.Yes);
        }

        void LSIFixtureModelViewCollection_PropertyChanged(Gulliver.UIFramework.WpfCore.PropertyChangeEventArgs e)
        {
            // Any property change on the shared collection is passed on as a change of
            // LSIFixturesCollection.
            this.RaisePropertyChangedEvent("LSIFixturesCollection");
        }

        private void UpdateOptionTypes(LSIOptionType optionType)
        {
            // With no selection, a new fixture is added, which also selects it, and its option
            // types are cleared before the toggle.
            if (SelectedLSIFixtureModelView == null)
            {
                AddNewLSIFixture();
                if (SelectedLSIFixtureModelView == null)
                {
                    return;
                }
                SelectedLSIFixtureModelView.OptionTypes = LSIOptionType.None;
            }

            try
            {
                // This toggles the given flags. Example: with option types 0b01 and optionType
                // 0b10, the AND is None, so the result is 0b11. Toggling 0b01 then finds it set
                // and clears it, leaving 0b10. If optionType holds several flags, any overlap
                // clears all of them.
                if ((SelectedLSIFixtureModelView.OptionTypes & optionType) == LSIOptionType.None)
                {
                    this.SelectedLSIFixtureModelView.OptionTypes |= optionType;
                }
                else
                {
                    this.SelectedLSIFixtureModelView.OptionTypes = selectedLSIFixtureModelView.OptionTypes & ~optionType;
                }
            }
            catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
            {
                // A business-rule rejection of the new option set is shown as an error, and the
                // selection is kept.
                MessageDialogService.ShowError(ex.Message);
            }
        }
	}
}
