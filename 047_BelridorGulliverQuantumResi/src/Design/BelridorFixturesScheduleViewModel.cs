/*
 * Runs the editable grid of Belridor fixtures in the schedule. Grid cell edits arrive through
 * BelridorFixturePropertyModifiedCommand, are unwrapped in AssignModifiedFixtureProperty and are
 * applied per column in UpdatePropertyForBelridorFixture. A change to a dimension flagged as
 * incompatible goes through ShouldChangeFixtureDimension, which asks the user before it is
 * applied. New rows are created by AddNewBelridorFixture, which selects the row and publishes an
 * event so the view scrolls to it. The rows live in the project-wide ProjectModelView collection,
 * and a listener on that collection re-raises BelridorFixturesCollection so bindings re-read it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class BelridorFixturesScheduleViewModel : FixtureScheduleViewModelBase
    {
        /// <summary>
        /// Backing field for SelectedBelridorFixtureModelView; the setter keeps it and its change
        /// notification in step.
        /// </summary>
        private BelridorFixtureModelView selectedBelridorFixtureModelView;
        public ICommand BelridorFixturePropertyModifiedCommand { get; private set; }
        public ICommand AddNewBelridorFixtureCommand { get; private set; }
        public ICommand DeleteBelridorFixtureCommand { get; private set; }

        /// <summary>
        /// Builds the commands after the base ones. It also subscribes to the shared Belridor
        /// fixture collection so any change there is re-raised as a change of
        /// BelridorFixturesCollection.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            BelridorFixturePropertyModifiedCommand = new Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<DataGridCellArgs>(BelridorFixturePropertyModified);
            AddNewBelridorFixtureCommand = new Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<Object>(AddNewBelridorFixture);
            AddPropertyChangeListener(ProjectModelView.BelridorFixtureModelViewCollection, BelridorFixtureModelViewCollection_PropertyChanged);
            // Delete is enabled only through CanDeleteBelridorFixture, which needs a current
            // selection and a BelridorFixtureModelView as the command parameter.
            DeleteBelridorFixtureCommand = new Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<Object>(DeleteFixture, CanDeleteBelridorFixture);
        }
        /// <summary>
        /// Finds the row position by casting the collection of values to
        /// List&lt;FixtureModelView&gt;. A fixture that is not a BelridorFixtureModelView becomes
        /// null after the as-cast and is looked up as null.
        /// </summary>
        protected override int GetIndex(FixtureModelView fmv)
        {
            return ((List<FixtureModelView>)BelridorFixturesCollection).IndexOf(fmv as BelridorFixtureModelView);
        }

        /// <summary>
        /// Entry point for a committed grid cell. A cell with no column identifier is ignored.
        /// DataContext may be absent on a new row, because AssignModifiedFixtureProperty creates
        /// the fixture itself when IsNewItem is set.
        /// </summary>
        private void BelridorFixturePropertyModified(DataGridCellArgs cellArguments)
        {
            if (string.IsNullOrEmpty(cellArguments.ColumnIdentifier))
            {
                return;
            }

            var belridorFixtureModelView = cellArguments.DataContext as BelridorFixtureModelView;

            AssignModifiedFixtureProperty(cellArguments.ColumnIdentifier, cellArguments.NewValue, belridorFixtureModelView, cellArguments.IsNewItem);

        }

        void AddNewBelridorFixture(Object obj)
        {
            AddNewBelridorFixture();
        }

        private bool CanDeleteBelridorFixture(Object parameter)
        {
            // The is-check already excludes null; both conditions must hold, so a selection alone
            // does not enable delete.
            return SelectedBelridorFixtureModelView != null && parameter != null && parameter is BelridorFixtureModelView;
        }

        /// <summary>
        /// Static shortcut to the ProjectModelView singleton; every member here reads and writes
        /// the same project-wide instance.
        /// </summary>
        private static ProjectModelView ProjectModelView
        {
            get { return ProjectModelView.GetInstance; }
        }

        /// <summary>
        /// Live view of the project's Belridor fixtures; change notification for it comes only from
        /// BelridorFixtureModelViewCollection_PropertyChanged.
        /// </summary>
        public ICollection<FixtureModelView> BelridorFixturesCollection
        {
            get
            {
                return ProjectModelView.BelridorFixtureModelViewCollection.Values;
            }
        }
        /// <summary>
        /// The reference check skips both notification and work when the same row is selected
        /// again. GetAvailableOptionsForDimension and the warning in ShouldChangeFixtureDimension
        /// read this selection.
        /// </summary>
        public BelridorFixtureModelView SelectedBelridorFixtureModelView
        {
            get { return selectedBelridorFixtureModelView; }
            set
            {
                if (selectedBelridorFixtureModelView == value) return;
                selectedBelridorFixtureModelView = value;
                RaisePropertyChangedEvent("SelectedBelridorFixtureModelView");
            }
        }
        /// <summary>
        /// Offers dimension choices for the selected row, limited to the families available for the
        /// BelridorFixture object type.
        /// </summary>
        protected override IDictionary<FixtureDimension, bool> GetAvailableOptionsForDimension(FixtureDimensionType fixtureDimension)
        {
            return GetAvailableOptionsForDimension(SelectedBelridorFixtureModelView, fixtureDimension, Fixture.GetAvailableFamilies(ObjectType.BelridorFixture));
        }

        /// <summary>
        /// A value arrives either plain or as a KeyValuePair of dimension and validity flag. For
        /// example, a pair of some size and false becomes that size with isNewValueValid false,
        /// which later triggers the confirmation prompt. Plain values count as valid.
        /// </summary>
        void AssignModifiedFixtureProperty(string columnIdentifier, Object newValue, BelridorFixtureModelView belridorFixtureModelView, bool isNewItem)
        {
            bool isNewValueValid = true;
            if (newValue is KeyValuePair<FixtureDimension, bool>)
            {
                var kvp = (KeyValuePair<FixtureDimension, bool>)newValue;
                isNewValueValid = kvp.Value;
                newValue = kvp.Key;
            }
            try
            {
                // A new grid row has no fixture yet, so one is created first and the edit is
                // applied to it.
                if (isNewItem)
                {
                    belridorFixtureModelView = AddNewBelridorFixture();
                    if (belridorFixtureModelView == null)
                    {
                        return;
                    }
                }
                UpdatePropertyForBelridorFixture(columnIdentifier, belridorFixtureModelView, newValue, isNewValueValid);
            }
            catch (PreValidationException e)
            {
                // Removes the fixture just created for a new row, so a row that failed validation
                // does not stay in the project.
                if (isNewItem && belridorFixtureModelView != null)
                {
                    belridorFixtureModelView.Delete();
                }
                // Errors with code 0 on an existing row are dropped silently; any failure on a new
                // row is always shown.
                if (e.BusinessRulesErrorCodeEnum != 0 || isNewItem)
                {
                    MessageDialogService.ShowError(e.Message);
                }
            }
        }

        /// <summary>
        /// Maps grid column identifiers to fixture properties. Several names differ:
        /// BelridorLampType sets LampType, Type sets FixtureType, LampWattage sets Wattage, LampQty
        /// sets Lamps and LoadType sets FixtureLoadType. newValue must be the FixtureDimension
        /// subtype that matches the column, or the cast throws. When a change is declined, a
        /// property-changed event is raised so the grid can re-read the value it still holds.
        /// Unknown columns go to the base UpdatePropertyForFixture.
        /// </summary>
        protected void UpdatePropertyForBelridorFixture(string columnIdentifier, BelridorFixtureModelView belridorFixtureModelView, Object newValue, bool isNewValueValid)
        {
            switch (columnIdentifier)
            {
                case "Family":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, belridorFixtureModelView.Family))
                    {
                        belridorFixtureModelView.Family = (FixtureFamily)newValue;
                    }
                    else
                    {
                        // Family is the only column whose refresh is raised on the fixture row
                        // itself; the other columns raise an asynchronous event on this view
                        // model.
                        belridorFixtureModelView.OnPropertyChanged("Family");
                    }
                    break;
                case "Size":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, belridorFixtureModelView.Size))
                    {
                        belridorFixtureModelView.Size = (FixtureSize)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("Size");
                    }
                    break;
                case "BelridorLampType":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, belridorFixtureModelView.LampType))
                    {
                        belridorFixtureModelView.LampType = (FixtureLampType)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("LampType");
                    }
                    break;
                case "Type":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, belridorFixtureModelView.FixtureType))
                    {
                        belridorFixtureModelView.FixtureType = (FixtureType)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("FixtureType");
                    }
                    break;
                case "LampWattage":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, belridorFixtureModelView.Wattage))
                    {
                        belridorFixtureModelView.Wattage = (FixtureWattageType)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("Wattage");
                    }
                    break;
                case "LampQty":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, belridorFixtureModelView.Lamps))
                    {
                        belridorFixtureModelView.Lamps = (FixtureLamps)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("Lamps");
                    }
                    break;
                case "DefaultControls":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, belridorFixtureModelView.DefaultControls))
                    {
                        belridorFixtureModelView.DefaultControls = (FixtureDefaultControls)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("DefaultControls");
                    }
                    break;
                case "MountingType":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, belridorFixtureModelView.MountingType))
                    {
                        belridorFixtureModelView.MountingType = (FixtureMountingType)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("MountingType");
                    }
                    break;
                case "Options":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, belridorFixtureModelView.Options))
                    {
                        belridorFixtureModelView.Options = (FixtureOptions)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("Options");
                    }
                    break;
                case "LoadType":
                    if (ShouldChangeFixtureDimension(isNewValueValid, (FixtureDimension)newValue, belridorFixtureModelView.FixtureLoadType))
                    {
                        belridorFixtureModelView.FixtureLoadType = (FixtureLoadType)newValue;
                    }
                    else
                    {
                        RaisePropertyChangedEventAsync("LoadType");
                    }
                    break;
                default:
                    UpdatePropertyForFixture(columnIdentifier, belridorFixtureModelView, newValue);
                    break;
            }
        }

        /// <summary>
        /// Returns true at once for a valid value. An invalid value equal to the current one
        /// returns false without a prompt. An invalid, different value asks a Yes/No question and
        /// applies the change only on Yes. The warning text is built from the current selection,
        /// not from the row passed to the caller.
        /// </summary>
        bool ShouldChangeFixtureDimension(bool isNewValueValid, FixtureDimension newFixtureDimension, FixtureDimension oldFixtureDimension)
        {
            if (!isNewValueValid && !oldFixtureDimension.Equals(newFixtureDimension))
            {
                var warningMessage = GetWarningMessage(newFixtureDimension, SelectedBelridorFixtureModelView);
                var customDialogResult = MessageDialogService.ShowYesNo(warningMessage, CustomDialogIcons.Warning, DesignStrings.TitleChangeFixtureType);
                return customDialogResult == CustomDialogResults.Yes;
            }
            return isNewValueValid;
        }

        /// <summary>
        /// Returns null when the project refuses the new fixture; the error has already been shown
        /// here.
        /// </summary>
        BelridorFixtureModelView AddNewBelridorFixture()
        {
            BelridorFixtureModelView newBelridorFixtureModelView = null;
            try
            {
                newBelridorFixtureModelView = ProjectModelView.AddNewBelridorFixtureModelView();
                // A count above 1 means another fixture existed before this one, so the new row
                // copies the last-used properties. The first fixture keeps its defaults.
                if (ProjectModelView.BelridorFixtureModelViewCollection.Count > 1)
                {
                    newBelridorFixtureModelView.UpdateFixtureWithLastUsedProperties();
                }
            }
            catch (PreValidationException e)
            {
                MessageDialogService.ShowError(e.Message);
            }
            if (newBelridorFixtureModelView != null)
            {
                SelectedBelridorFixtureModelView = newBelridorFixtureModelView;

                // The published row index is one past the position in the collection values. For
                // example, a fixture at position 2 gives 3, and a fixture not found (-1) gives 0.
                // Column 0 is sent as the second value, and views such as
                // StandaloneQSUserDefinedFixtureScheduleView use the pair to focus a cell.
                var itemIndex = ProjectModelView.BelridorFixtureModelViewCollection.Values.IndexOf(newBelridorFixtureModelView) + 1;
                var args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView, new object[] { itemIndex, 0 });
                EventMessenger.PublishUICommunicationEvent(args);

            }
            return newBelridorFixtureModelView;
        }

        /// <summary>
        /// Re-raises a change of the shared collection as a change of BelridorFixturesCollection, so
        /// the grid re-enumerates its rows.
        /// </summary>
        void BelridorFixtureModelViewCollection_PropertyChanged(PropertyChangeEventArgs e)
        {
            RaisePropertyChangedEvent("BelridorFixturesCollection");
        }

    }
}
