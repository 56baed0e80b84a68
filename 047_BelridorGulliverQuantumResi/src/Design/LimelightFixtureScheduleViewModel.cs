/*
 * Drives the Limelight fixture grid: it exposes the project's Limelight fixtures, option lists for
 * load type, radio mount and sensor mount, and the add, delete and property-modified commands.
 * Cell edits arrive as DataGridCellArgs through FixturePropertyModifiedCommand. If the edit came
 * from the new-item row, a fixture is added first, and then the column identifier chooses which
 * property to set. Adding a fixture selects it and publishes BringNewFixtureScheduleIntoView so
 * the view scrolls to it. Validation failures show a dialog and delete a fixture that was just
 * created, and any property change on the project's Belridor fixture collection re-raises
 * FixturesCollection.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

/// <summary>
/// Represents Limelight Fixture Shedule view model.
/// </summary>
public class LimelightFixtureScheduleViewModel : FixtureScheduleViewModelBase
{
    /// <summary>
    /// Backing field for SelectedFixtureModelView. Every edit handler writes through this fixture,
    /// and it is set to null after a failed new fixture is deleted.
    /// </summary>
    private LimelightFixtureModelView selectedFixtureModelView;

    /// <summary>
    /// Gets the fixtures collection view.
    /// </summary>
    public ICollection<FixtureModelView> FixturesCollection
    {
        // Reads the project singleton on every access. GetIndex relies on this returning a
        // List<FixtureModelView>.
        get { return ProjectModelView.GetInstance.LimelightFixtureModelViewCollection.Values; }
    }

    /// <summary>
    /// Gets or sets the selected item.
    /// </summary>
    public LimelightFixtureModelView SelectedFixtureModelView
    {
        get { return this.selectedFixtureModelView; }
        set
        {
            // Notification is raised only on a real change, and it is raised asynchronously, so
            // bindings can update after the setter has returned.
            if (value != this.selectedFixtureModelView)
            {
                this.selectedFixtureModelView = value;
                this.RaisePropertyChangedEventAsync("SelectedFixtureModelView");
            }
        }
    }

    /// <summary>
    /// Gets Project Model View.
    /// </summary>
    public ProjectModelView ProjectModelView
    {
        get { return ProjectModelView.GetInstance; }
    }

    /// <summary>
    /// Gets the enumerable for load types applicable to current fixture schedule view.
    /// </summary>
    public IEnumerable<KeyValuePair<string, LoadType>> LoadTypesWithDisplayString
    {
        get
        {
            // The pairs are filtered lazily each time the sequence is enumerated, so only load
            // types that pass IsLoadTypeForLimelight are offered.
            return ApplicationViewModel.Instance.GetLoadTypesWithDisplayString()
                .Where(pair => pair.Value.IsLoadTypeForLimelight());
        }
    }

    /// <summary>
    /// Gets the available radio mounts.
    /// </summary>
    public Dictionary<string, FixtureControllerMountType> AvailableRadioMounts
    {
        get
        {
            // Builds a new dictionary on every read containing every FixtureControllerMountType,
            // keyed by its display string. The display strings must be distinct, since
            // Dictionary.Add throws on a repeated key.
            var radioMounts = new Dictionary<string, FixtureControllerMountType>();
            foreach (FixtureControllerMountType radioMount in Enum.GetValues(typeof(FixtureControllerMountType)))
            {
                radioMounts.Add(BelridorEnum.GetValueString(radioMount), radioMount);
            }

            return radioMounts;
        }
    }

    /// <summary>
    /// Gets the available sensor mounts.
    /// </summary>
    public Dictionary<string, SensorMountingType> AvailableSensorMounts
    {
        get
        {
            var sensorMounts = new Dictionary<string, SensorMountingType>();
            var sensorMountTypes = new List<SensorMountingType>();
            // Only these four sensor mounts are offered, and they are added in this order.
            sensorMountTypes.Add(SensorMountingType.Recess);
            sensorMountTypes.Add(SensorMountingType.Surface);
            sensorMountTypes.Add(SensorMountingType.Pendant);
            sensorMountTypes.Add(SensorMountingType.Track);
            foreach (SensorMountingType sensorMount in sensorMountTypes)
            {
                sensorMounts.Add(BelridorEnum.GetValueString(sensorMount), sensorMount);
            }

            return sensorMounts;
        }
    }

    /// <summary>
    /// Gets or sets fixture property modified command.
    /// </summary>
    public ICommand FixturePropertyModifiedCommand { get; private set; }

    /// <summary>
    /// Gets or sets add new fixture command.
    /// </summary>
    public ICommand AddNewFixtureCommand { get; private set; }

    /// <summary>
    /// Gets or sets delete fixture command.
    /// </summary>
    public ICommand DeleteFixtureCommand { get; private set; }

    /// <summary>
    /// Configure the UI commands.
    /// </summary>
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();

        this.FixturePropertyModifiedCommand = new DelegateCommand<DataGridCellArgs>(this.FixturePropertyModified);
        this.AddNewFixtureCommand = new DelegateCommand<object>(this.AddNewFixture);
        // Delete is always enabled because CanDeleteFixture returns true.
        this.DeleteFixtureCommand = new DelegateCommand<object>(this.DeleteFixture, this.CanDeleteFixture);

        // The listener watches the Limelight fixture collection and re-raises FixturesCollection, so
        // the grid rebinds whenever that collection reports a change.
        this.AddPropertyChangeListener(this.ProjectModelView.LimelightFixtureModelViewCollection, this.FixtureModelViewCollection_PropertyChanged);
    }

    /// <summary>
    /// Add new fixture.
    /// </summary>
    /// <param name="obj">Object.</param>
    private void AddNewFixture(object obj)
    {
        this.AddNewLimelightFixture();
    }

    /// <summary>
    /// Adds a new limelight lamp fixture.
    /// </summary>
    /// <returns>New added fixture.</returns>
    private LimelightFixtureModelView AddNewLimelightFixture()
    {
        LimelightFixtureModelView newFixtureModelView = null;
        try
        {
            // On a PreValidationException the error is shown, and the method returns null without
            // selecting anything or scrolling.
            newFixtureModelView = this.ProjectModelView.AddNewLimelightFixtureModelView();
        }
        catch (PreValidationException preValidationException)
        {
            this.MessageDialogService.ShowError(preValidationException.Message);
        }

        if (newFixtureModelView != null)
        {
            // Set the selection
            this.SelectedFixtureModelView = newFixtureModelView;

            // Set index to row below new fixture
            int targetIndex = this.ProjectModelView.LimelightFixtureModelViewCollection.Values.IndexOf(newFixtureModelView) + 1;
            // The target row is the new fixture's position plus one. For example, a fixture at
            // index 4 sends {5, 0}, which focuses the row below it.
            object[] args = { targetIndex, 0 };
            var uiCommunicationEventArgs = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView, args);
            this.EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
        }

        return newFixtureModelView;
    }

    /// <summary>
    /// Determines if fixture can be deleted.
    /// </summary>
    /// <param name="arg">Object.</param>
    /// <returns>True, if fixture can be deleted.</returns>
    private bool CanDeleteFixture(object arg)
    {
        return true;
    }

    /// <summary>
    /// Fixtures the property modified command delegate.
    /// </summary>
    /// <param name="cellArguments">Event cell arguments.</param>
    private void FixturePropertyModified(DataGridCellArgs cellArguments)
    {
        // Edits with no column identifier are dropped. The as-cast yields null when the row's
        // DataContext is not a LimelightFixtureModelView.
        if (!string.IsNullOrEmpty(cellArguments.ColumnIdentifier))
        {
            // Update the selected item
            LimelightFixtureModelView fixtureModelView = cellArguments.DataContext as LimelightFixtureModelView;

            this.AssignModifiedFixtureProperty(cellArguments.ColumnIdentifier, cellArguments.NewValue, fixtureModelView, cellArguments.IsNewItem);
        }
    }

    /// <summary>
    /// Assigns the modification based on the property name.
    /// </summary>
    /// <param name="columnIdentifier">Column Identifier property being modified.</param>
    /// <param name="newValue">New value.</param>
    /// <param name="fixtureModelView">FixtureModelView that was modified.</param>
    /// <param name="isNewItem">Flag denoting whether the data row is for new item creation.</param>
    private void AssignModifiedFixtureProperty(string columnIdentifier, object newValue, LimelightFixtureModelView fixtureModelView, bool isNewItem)
    {
        if (isNewItem)
        {
            // For the new-item row, the row's own DataContext is replaced by a freshly added
            // fixture. If that add fails, the selection becomes null.
            fixtureModelView = this.AddNewLimelightFixture();
        }

        this.SelectedFixtureModelView = fixtureModelView;

        if (fixtureModelView == null)
        {
            return;
        }

        try
        {
            // Column identifiers that are not listed here are ignored. The combo-box columns
            // expect a boxed KeyValuePair whose Value is the enum to store.
            switch (columnIdentifier)
            {
                case "FixtureName":
                    this.EditFixtureName(newValue, isNewItem);
                    break;
                case "LoadType":
                    this.EditLoadType(newValue);
                    break;
                case "LampWattage":
                    this.EditLampWattage(newValue, isNewItem);
                    break;
                case "LampQty":
                    this.EditLampQuantity(newValue, isNewItem);
                    break;
                case "Notes":
                    this.SelectedFixtureModelView.Notes = newValue.ToString();
                    break;
                case "Voltage":
                    this.SelectedFixtureModelView.Voltage = ((KeyValuePair<string, VoltageTypes>)newValue).Value;
                    break;
                case "FixtureDescription":
                    this.SelectedFixtureModelView.FixtureDescription = (string)newValue;
                    break;
                case "RadioMount":
                    this.EditRadioMountType(newValue);
                    break;
                case "SensorMount":
                    this.EditSensorMountType(newValue);
                    break;
            }
        }
        catch (PreValidationException preValidationException)
        {
            // Delete an new added fixture in case of invalid data and new item
            if (isNewItem)
            {
                // Only a fixture created by this edit is deleted. An existing fixture keeps the
                // values it had before the rejected edit.
                this.SelectedFixtureModelView.Delete();
                this.SelectedFixtureModelView = null;
            }

            // Both operands are always evaluated, and the dialog is shown unless the error is
            // BelridorFixtureNameMissing on an existing fixture. For example, a missing name on a
            // new row still shows the message, while the same error on an existing row is silent.
            if (preValidationException.BusinessRulesErrorCodeEnum != BusinessRulesErrorCodeEnum.BelridorFixtureNameMissing | isNewItem)
            {
                this.MessageDialogService.ShowError(preValidationException.Message);
            }
        }
    }

    /// <summary>
    /// Edits the lamp quantity.
    /// </summary>
    /// <param name="parameter">Editing parameter.</param>
    private void EditLampQuantity(object parameter, bool isNew)
    {
        // A non-string value becomes null through the as-cast and fails to parse, as do blank,
        // negative or fractional text. For example, "12" stores 12 and "-3" shows the message.
        // Failure throws nothing, so the caller's catch is skipped, and a deleted new fixture
        // is cleared from the selection here.
        if (uint.TryParse(parameter as string, out uint result))
        {
            this.SelectedFixtureModelView.LampQuantity = result;
        }
        else
        {
            // Output failure messages
            if (isNew)
            {
                this.SelectedFixtureModelView.Delete();
                this.SelectedFixtureModelView = null;
            }

            this.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.NumericValueMissing));
        }
    }

    /// <summary>
    /// Edits the lamp wattage.
    /// </summary>
    /// <param name="parameter">Editing parameter.</param>
    private void EditLampWattage(object parameter, bool isNew)
    {
        // The parsing works the same way as for lamp quantity: only non-negative whole numbers in
        // string form are stored as the wattage.
        if (uint.TryParse(parameter as string, out uint result))
        {
            this.SelectedFixtureModelView.LampWattage = result;
        }
        else
        {
            // Output failure messages
            if (isNew)
            {
                this.SelectedFixtureModelView.Delete();
                this.SelectedFixtureModelView = null;
            }

            this.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.NumericValueMissing));
        }
    }

    /// <summary>
    /// Edits the name of the fixture.
    /// </summary>
    /// <param name="parameter">Editing parameter.</param>
    /// <param name="isNew">Determines whether fixture has to be deleteds.</param>
    private void EditFixtureName(object parameter, bool isNew)
    {
        var newName = (string)parameter;
        // A name equal to the localized default new-fixture name, compared without regard to case,
        // is rejected. Any other string, including an empty one, is stored.
        if (!newName.ToLower().Equals(ViewModelBase.languageManager.GetString(I18NStringKey.NewBelridorFixture).ToLower()))
        {
            this.SelectedFixtureModelView.Name = newName;
        }
        else
        {
            // Output failure messages
            if (isNew)
            {
                this.SelectedFixtureModelView.Delete();
                this.SelectedFixtureModelView = null;
            }

            this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.InvalidBelridorFixtureName));
        }
    }

    /// <summary>
    /// Edits the type of the load.
    /// </summary>
    /// <param name="parameter">Editing parameter.</param>
    private void EditLoadType(object parameter)
    {
        // The unboxing cast expects the pair chosen from LoadTypesWithDisplayString, and only its
        // Value is stored.
        var newType = ((KeyValuePair<string, LoadType>)parameter).Value;
        this.SelectedFixtureModelView.LoadType = newType;
    }

    /// <summary>
    /// Edits the radio mount type.
    /// </summary>
    /// <param name="parameter">Editing parameter.</param>
    private void EditRadioMountType(object parameter)
    {
        // The unboxing cast expects a pair taken from AvailableRadioMounts.
        var mountType = ((KeyValuePair<string, FixtureControllerMountType>)parameter).Value;
        this.SelectedFixtureModelView.RadioMount = mountType;
    }

    /// <summary>
    /// Edits the sensor mount type.
    /// </summary>
    /// <param name="parameter">Editing parameter.</param>
    private void EditSensorMountType(object parameter)
    {
        // The unboxing cast expects a pair taken from AvailableSensorMounts.
        var mountType = ((KeyValuePair<string, SensorMountingType>)parameter).Value;
        this.SelectedFixtureModelView.SensorMount = mountType;
    }

    /// <summary>
    /// Fixtures the model view collection_ property changed.
    /// </summary>
    /// <param name="obj">Object.</param>
    private void FixtureModelViewCollection_PropertyChanged(PropertyChangeEventArgs obj)
    {
        // The event argument is not inspected, so any change on the watched collection makes the
        // grid re-read FixturesCollection.
        this.RaisePropertyChangedEvent("FixturesCollection");
    }

    /// <inheritDoc/>
    protected override int GetIndex(FixtureModelView fixtureModelView)
    {
        // Returns -1 when the fixture is not in the Limelight collection.
        return ((List<FixtureModelView>)this.FixturesCollection).IndexOf(fixtureModelView);
    }
}
