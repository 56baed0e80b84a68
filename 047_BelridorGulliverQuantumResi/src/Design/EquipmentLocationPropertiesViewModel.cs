/*
 * Tracks the enclosure selected for the properties screen, decides which property tabs it supports
 * and moves the selected tab to match. Selection arrives through an ObjectSelectedEvent filtered
 * to the equipment location properties context. Setting SelectedEnclosureModelView recomputes
 * SupportedTabTypes, and a change there resets SelectedTabIndex. DoneCommand closes the popup by
 * its view name.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design;

public class EquipmentLocationPropertiesViewModel : ViewModelBase
{
    private EnclosureModelView? selectedEnclosureModelView = null;
    private PropertiesTabTypes tabTypes = PropertiesTabTypes.All;
    private int selectedTabIndex;

    public int SelectedTabIndex
    {
        get
        {
            return this.selectedTabIndex;
        }

        set
        {
            if (this.selectedTabIndex != value)
            {
                this.selectedTabIndex = value;
                this.RaisePropertyChangedEvent("SelectedTabIndex");
            }
        }
    }

    public EnclosureModelView? SelectedEnclosureModelView
    {
        get { return this.selectedEnclosureModelView; }
        private set
        {
            // Reselecting an equal enclosure raises nothing and leaves the tabs as they were.
            if (this.selectedEnclosureModelView != value)
            {
                this.selectedEnclosureModelView = value;
                this.RaisePropertyChangedEvent("SelectedEnclosureModelView");

                // Update tab types based on new view model.
                this.UpdateSupportedTabTypes();
            }
        }
    }

    public PropertiesTabTypes SupportedTabTypes
    {
        get { return this.tabTypes; }
        private set
        {
            // The tab index is reset only when the tab set changes, so moving between two
            // enclosures with the same set keeps the current tab. Because the field starts at All,
            // a first enclosure that also yields All does not reset it.
            if (value != this.tabTypes)
            {
                this.tabTypes = value;
                this.RaisePropertyChangedEvent("SupportedTabTypes");

                // Select the tab that matches the supported tab types.
                int index = 0;
                // Only the exact Appearance or Notes values pick tabs 1 or 2, and All or any other
                // value falls to 0. For example, a hub yields Appearance, so index 1 is selected.
                switch (this.tabTypes)
                {
                    case PropertiesTabTypes.Appearance:
                        index = 1; // Appearance
                        break;
                    case PropertiesTabTypes.Notes:
                        index = 2; // Notes
                        break;
                    case PropertiesTabTypes.DeviceProperties:
                    default:
                        index = 0; // Device properties
                        break;
                }

                this.SelectedTabIndex = index;
            }
        }
    }

    public ICommand DoneCommand { get; private set; }

    private void CloseProperties(object parameter)
    {
        this.ClosePopupView("EquipmentLocationPropertiesView");
    }

    /// <summary>
    /// Configures the commands.
    /// </summary>
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();

        this.DoneCommand = new DelegateCommand<object>(this.CloseProperties);
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();

        // The filter drops selections from other contexts and any non-enclosure data, so the
        // handler's cast never yields null.
        this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnEquipmentLocationSelected, args => args.UIContext == QuantumResiUIContext.EquipmentLocationProperties && args.Data is EnclosureModelView);
    }

    private void OnEquipmentLocationSelected(UIEventArgs args)
    {
        this.SelectedEnclosureModelView = args.Data as EnclosureModelView;
    }

    /// <summary>
    /// Enclosures with multiple colors show the appearance tab (hubs) or all tabs. All others show device properties and notes.
    /// </summary>
    private void UpdateSupportedTabTypes()
    {
        // A null selection counts as not supporting multiple colors and gets the device properties
        // and notes set.
        if (this.SelectedEnclosureModelView?.SupportsMultipleColors ?? false)
        {
            // Reached only when the null-conditional check above is true, so the selection is
            // non-null here.
            if (this.SelectedEnclosureModelView.EnclosureType.IsClearConnectTypeXHub() ||
                this.SelectedEnclosureModelView.EnclosureType == EnclosureType.Hub5)
            {
                this.SupportedTabTypes = PropertiesTabTypes.Appearance;
            }
            else
            {
                this.SupportedTabTypes = PropertiesTabTypes.All;
            }
        }
        else
        {
            this.SupportedTabTypes = PropertiesTabTypes.DeviceProperties | PropertiesTabTypes.Notes;
        }
    }
}
