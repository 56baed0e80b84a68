/*
 * Chooses the control and equipment device toolboxes for the project being created. It uses either
 * the toolboxes the project already holds or fresh ones built from reference info. Initialize
 * picks the defaults. After that, a change to the checkbox, the selected toolbox name or one of
 * five project properties reruns one rebuild through RunOnUIThreadAsync. That rebuild clears the
 * project's toolboxes and reassigns both toolbox properties, each of which selects its first
 * bucket. It then refreshes the legacy, favorites and search tabs.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard;

[ValidProductTypes(ProductTypes = [ProductType.QuantumTotalIntegration, ProductType.QuantumAssemblyLine])]
public class ProductToolBoxViewModel : ViewModelBase
{
    #region Fields
    DeviceBucketModelView controlBucket;
    DeviceBucketModelView equipmentBucket;
    DeviceToolboxModelView controlToolBox;
    DeviceToolboxModelView equipmentToolBox;

    bool useLastLoadedToolBox;
    string selectedToolboxName;
    #endregion

    #region Properties

    private ProjectModelView Project => ProjectModelView.GetInstance;

    public string ToolboxName
    {
        get
        {
            return GulliverConfiguration.Instance.ProductType.GetToolboxName();
        }
    }

    /// <summary>
    /// Assigning a new toolbox also selects its first bucket. If the toolbox is null or has no
    /// buckets, ControlBucket keeps its previous value.
    /// </summary>
    public DeviceToolboxModelView ControlToolBox
    {
        get
        {
            return this.controlToolBox;
        }
        private set
        {
            if (this.controlToolBox != value)
            {
                this.controlToolBox = value;
                if (controlToolBox != null)
                {
                    DeviceBucketModelViewCollection deviceBukets = controlToolBox.DeviceBucketModelViewCollection;
                    if (deviceBukets != null && deviceBukets.Count > 0)
                    {
                        ControlBucket = deviceBukets[0];
                    }
                }
                this.RaisePropertyChangedEvent(nameof(ControlToolBox));
            }
        }
    }

    /// <summary>
    /// Follows the same rule as ControlToolBox: the first bucket is chosen when the toolbox
    /// changes, and the previous bucket is kept when there is none.
    /// </summary>
    public DeviceToolboxModelView EquipmentToolBox
    {
        get
        {
            return this.equipmentToolBox;
        }
        private set
        {
            if (this.equipmentToolBox != value)
            {
                this.equipmentToolBox = value;
                if (equipmentToolBox != null)
                {
                    //Get system controller
                    DeviceBucketModelViewCollection deviceBukets = equipmentToolBox.DeviceBucketModelViewCollection;
                    if (deviceBukets != null && deviceBukets.Count > 0)
                    {
                        EquipmentBucket = deviceBukets[0];
                    }
                }
                this.RaisePropertyChangedEvent(nameof(EquipmentToolBox));
            }
        }
    }

    public DeviceBucketModelView ControlBucket
    {
        get
        {
            return this.controlBucket;
        }
        set
        {
            if (this.controlBucket != value)
            {
                this.controlBucket = value;
                this.RaisePropertyChangedEvent(nameof(ControlBucket));
            }
        }
    }
    public DeviceBucketModelView EquipmentBucket
    {
        get
        {
            return this.equipmentBucket;
        }
        set
        {
            if (this.equipmentBucket != value)
            {
                this.equipmentBucket = value;
                this.RaisePropertyChangedEvent(nameof(EquipmentBucket));
            }
        }
    }

    /// <summary>
    /// True when the application holds at least one device toolbox. It enables the checkbox and
    /// gives UseLastLoadedToolBox its starting value in Initialize.
    /// </summary>
    public bool IsDefaultToolBoxAvailable
    {
        get
        {
            return ApplicationDataModelView.GetInstance.AppDeviceToolboxesCount > 0;
        }
    }
    
    /// <summary>
    /// Toggling the checkbox starts a rebuild of both toolboxes before the change is announced.
    /// </summary>
    public bool UseLastLoadedToolBox
    {
        get { return this.useLastLoadedToolBox; }
        set
        {
            if (useLastLoadedToolBox != value)
            {
                useLastLoadedToolBox = value;
                UpdateDeviceToolBoxForControlsAndEquipment();
                this.RaisePropertyChangedEvent(nameof(this.UseLastLoadedToolBox));
            }
        }
    }

    /// <summary>
    /// Recomputed on every read from the project's city, state and country chain, so those must be
    /// set. It lists, by name, only the toolboxes for the DefineControls action.
    /// </summary>
    public ReadOnlyCollection<string> DeviceToolboxNames
    {
        get
        {
            return Project.LocationCityInfo.LocationStateInfo.LocationCountryInfo.GetDeviceToolboxInfos(
                        GulliverConfiguration.Instance.ProductType).Where(defaultToolbox =>
                            defaultToolbox.ActionId == DesignAction.DefineControls).Select(defaultToolbox =>
                                defaultToolbox.Name).ToList().AsReadOnly();
        }
    }

    /// <summary>
    /// Null is ignored, so clearing the combo box never starts a rebuild.
    /// </summary>
    public string SelectedToolboxName
    {
        get
        {
            return selectedToolboxName;
        }
        set
        {
            if (value != null && selectedToolboxName != value)
            {
                selectedToolboxName = value;
                UpdateDeviceToolBoxForControlsAndEquipment();
                this.RaisePropertyChangedEvent(nameof(SelectedToolboxName));
            }
        }
    }

    public ProductType CurrentProductType => GulliverConfiguration.Instance.ProductType;

    #endregion

    #region ViewModelBase Members
    /// <summary>
    /// The backing fields are written directly, so no rebuild or notification fires while the
    /// defaults are chosen. A single rebuild follows once both are set.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        useLastLoadedToolBox = IsDefaultToolBoxAvailable;
        var toolboxNames = DeviceToolboxNames;
        if (toolboxNames.Count > 0)
        {
            // Prefers the name that equals the localized QuantumAssemblyPlanning string. With
            // names [A, B] and B matching, the index is 1 and B is chosen. With no match, IndexOf
            // gives -1 and A is used. With no names at all, the selection stays unset.
            int selectedIndex = toolboxNames.IndexOf(languageManager.GetString(I18NStringKey.QuantumAssemblyPlanning));
            selectedToolboxName = selectedIndex >= 0 ? toolboxNames[selectedIndex] : toolboxNames[0];
        }

        UpdateDeviceToolBoxForControlsAndEquipment();
        // Listening starts only after the first rebuild, so it is later project changes that
        // trigger rebuilds.
        AddPropertyChangeListener(Project, ProjectModelView_PropertyChanged);
    }
    #endregion //ViewModelBase Members

    #region event handler
    private void UpdateDeviceToolBoxForControlsAndEquipment()
    {
        RunOnUIThreadAsync(() => {
            DomainObjects.PowerPanelCalculator.Instance.Dispose();
            //To handle History list display only the last saved device Tool Box, so remove already added Tool Box before add
            //based on the GUI Need.
            Project.ClearAllToolboxes();
            // The checkbox decides the source for each action: the project's stored toolboxes, or
            // new ones built from reference info.
            if (UseLastLoadedToolBox)
            {
                ControlToolBox = Project.GetDeviceToolboxModelView(DesignAction.DefineControls);
                EquipmentToolBox = Project.GetDeviceToolboxModelView(DesignAction.DefineEquipment);
            }
            else
            {
                ControlToolBox = Project.InitializeDeviceToolboxFromReferenceInfo(DesignAction.DefineControls);
                EquipmentToolBox = Project.InitializeDeviceToolboxFromReferenceInfo(DesignAction.DefineEquipment);
            }
            //Add the legacy tab for QS V1 products.
            ApplicationViewModel.AddLegacyDeviceBucket(true, UIContext);
            // The favorites and search tabs are refreshed after the legacy bucket is added, and
            // all three calls use this view model's UIContext.
            ApplicationViewModel.AddRemoveDevicesAndLegacyTabFromDeviceLocation(true, UIContext, PreferenceInfoType.FavoritesDevices);
            ApplicationViewModel.AddRemoveDevicesAndLegacyTabFromDeviceLocation(true, UIContext, PreferenceInfoType.SearchDevices);
        });
    }
    /// <summary>
    /// Only these five project properties start a rebuild; any other property change is ignored.
    /// </summary>
    private void ProjectModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
    {
        switch (eventArgs.Value.PropertyName)
        {
            case nameof(Project.RfProductFrequency):
            case nameof(Project.MostCommonVoltage):
            case nameof(Project.AlternateVoltage):
            case nameof(Project.SelectedCityName):
            case nameof(Project.IsDemoProject):
               UpdateDeviceToolBoxForControlsAndEquipment();
                break;
        }
    }
    #endregion
}
