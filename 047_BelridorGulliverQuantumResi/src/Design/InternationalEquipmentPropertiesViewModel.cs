/*
 * Lets the user include, exclude and choose a transformer plug for the single device of a selected
 * international enclosure. The included plug is kept as the first entry of that device's available
 * option collection, while the project-wide plug type and the filtered plug list come from the
 * shared ProjectModelView instance. Each context-filtered selection re-raises TransformerPlug and
 * IncludeTransformer so the view rereads both. Every member below dereferences the selected
 * device, so none may be used before an enclosure is selected.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design;

public class InternationalEquipmentPropertiesViewModel : ViewModelBase
{
    private EnclosureModelView? selectedEnclosureModelView;

    public ICommand IncludeExcludeTransformerCommand { get; private set; }

    public List<TransformerPlugModelDetail> TranformerPlugs
    {
        get { return ProjectModelView.GetInstance.FilteredTransformerPlugs; }
    }

    public TransformerPlugModelDetail TransformerPlug
    {
        get
        {
            // Lookup order: first the plug of an included option, found by model id. Next, for a
            // demo project whose stored plug type is missing from the filtered list, the first
            // listed plug. Otherwise, the plug matching the project's type, which is null when
            // none matches. For example, with no option, a demo project and a two-entry list that
            // lacks the stored type, the first entry is returned.
            if (SelectedEnclosureDeviceModelView.AvailableOptionModelViewCollection.Count > 0)
            {
                return GetModelDetailsBasedOnModelId(SelectedEnclosureDeviceModelView.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo.Id);
            }
            else if (ProjectModelView.GetInstance.IsDemoProject && GetModelDetailsBasedOnTransformerType(ProjectModelView.GetInstance.TransformerPlug) == null 
                                                                && TranformerPlugs.Count > 0) 
            {
                return TranformerPlugs[0];
            }

            return GetModelDetailsBasedOnTransformerType(ProjectModelView.GetInstance.TransformerPlug);
        }
        set
        {
            // Writes only while a plug is included and the choice differs from it, and with no
            // option the assignment is ignored. A write updates both the device's option model and
            // the project-wide plug type.
            if (SelectedEnclosureDeviceModelView.AvailableOptionModelViewCollection.Count > 0 &&
                GetModelDetailsBasedOnModelId(SelectedEnclosureDeviceModelView.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo.Id) != value)
            {
                SelectedEnclosureDeviceModelView.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo = value.TransformerPlugModel;
                ProjectModelView.GetInstance.TransformerPlug = value.TransformerType;
            }
        }
    }

    public bool IncludeTransformer
    {
        get { return this.SelectedEnclosureDeviceModelView.AvailableOptionModelViewCollection.Count > 0; }
    }

    public EnclosureModelView? SelectedEnclosureModelView
    {
        get { return this.selectedEnclosureModelView; }
        private set
        {
            if (this.selectedEnclosureModelView != value)
            {
                this.selectedEnclosureModelView = value;
            }

            // Raised even when the selection is unchanged, so reselecting the same enclosure still
            // refreshes both bindings.
            this.RaisePropertyChangedEvent("TransformerPlug");
            this.RaisePropertyChangedEvent("IncludeTransformer");
        }
    }

    private EnclosureDeviceModelView? SelectedEnclosureDeviceModelView
    {
        // Single requires the enclosure to hold exactly one device and throws otherwise. The
        // result is null when that device is not an EnclosureDeviceModelView.
        get { return this.SelectedEnclosureModelView!.DeviceModelViewCollection.Single() as EnclosureDeviceModelView; }
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();

        this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnEquipmentLocationSelected, args => args.UIContext == QuantumResiUIContext.EquipmentLocationProperties && args.Data is EnclosureModelView);
    }

    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();

        this.IncludeExcludeTransformerCommand = new DelegateCommand<TransformerPlugModelDetail>(IncludeOrExcludeTranformerForInternationalDevice);
    }

    /// <summary>
    /// Get the details of an transformer plug (type/image/model)
    /// </summary>
    /// <param name="plugType"> Plug Type </param>
    /// <returns> plug details </returns>
    private TransformerPlugModelDetail GetModelDetailsBasedOnTransformerType(TransformerType plugType)
    {
        return this.TranformerPlugs.FirstOrDefault(transformerPlug => transformerPlug.TransformerType == plugType);
    }

    private TransformerPlugModelDetail GetModelDetailsBasedOnModelId(uint modelId)
    {
        return this.TranformerPlugs.FirstOrDefault(transformerPlug => transformerPlug.TransformerPlugModel.Id == modelId);
    }

    private void OnEquipmentLocationSelected(UIEventArgs args)
    {
        this.SelectedEnclosureModelView = args.Data as EnclosureModelView;
    }

    private void IncludeOrExcludeTranformerForInternationalDevice(TransformerPlugModelDetail transformerPlugDetail)
    {
        // Toggles on the current state: an included plug is excluded, and otherwise the given plug
        // is included.
        if (SelectedEnclosureDeviceModelView.AvailableOptionModelViewCollection.Count > 0)
        {
            SelectedEnclosureDeviceModelView.ExcludeTransformerPlug(transformerPlugDetail.TransformerPlugModel);
        }
        else
        {
            SelectedEnclosureDeviceModelView.IncludeTransformerPlug(transformerPlugDetail.TransformerPlugModel);
            // Assigned after including because the setter acts only while the option collection is
            // non-empty.
            this.TransformerPlug = transformerPlugDetail;
        }

        this.RaisePropertyChangedEvent("IncludeTransformer");
    }
}
