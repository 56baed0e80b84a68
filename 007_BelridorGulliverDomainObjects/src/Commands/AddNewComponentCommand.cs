/*
 * Adds a component described by a ModelInfo to an enclosure, then adds the supporting hardware the
 * enclosure needs. QS DIN-rail panels get a rail-mount power supply and wire landing boards, and
 * other non-legacy panels get a power supply from the resi panel solution. Only the main component
 * is remembered in child, and the supporting parts added with it are not tracked, so undo deletes
 * just the main component.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Commands;

/// <summary>
/// A command to add a component to the <see cref="Enclosure"/>
/// </summary>
class AddNewComponentCommand : CommandBase
{
    private readonly ModelInfo modelInfo;
    private ProjectDomainObjectBase child;
    /// <summary>
    /// Zero, the default when the two-argument constructor is used, selects the overload without a
    /// position; any other value is passed to the positional overload.
    /// </summary>
    private int position;

    internal ModelInfo ModelInfo { get { return modelInfo; } }
    internal DomainObjectBase Child { get { return child; } }
    public bool PreValidateAllRules { get; set; } = true;

    /// <summary>
    /// Constructor which excepts the child <see cref="IDomainObject"/> object type
    /// </summary>
    /// <param name="parent">The parent <see cref="IDomainObject"/> object to which to add the child</param>
    ///<param name="modelInfo">The <see cref="ModelInfo"/> with which to add the child</param>
    ///<param name="position">the postion to be added</param>
    internal AddNewComponentCommand(DomainObjectBase parent, ModelInfo modelInfo, int position) : this(parent, modelInfo)
    {
        this.position = position;
    }

    /// <summary>
    /// Constructor which excepts the child <see cref="IDomainObject"/> object type
    /// </summary>
    /// <param name="parent">The parent <see cref="IDomainObject"/> object to which to add the child</param>
    ///<param name="modelInfo">The <see cref="ModelInfo"/> with which to add the child</param>
    internal AddNewComponentCommand(DomainObjectBase parent, ModelInfo modelInfo) : base(parent)
    {
        this.modelInfo = modelInfo;
        // Both constructors end up here, so every instance they create starts with
        // PreValidateAllRules false despite the true initializer.
        PreValidateAllRules = false;
    }

    /// <summary>
    /// Add new <see cref="IPanelComponent"/> to enclosure.
    /// </summary>
    protected override void ExecuteDo()
    {
        Enclosure targetEnclosure = Target as Enclosure;
        if (position == 0)
        {
            this.child = (targetEnclosure).AddNewComponentInternal(modelInfo);
        }
        else
        {
            this.child = (targetEnclosure).AddNewComponentInternal(modelInfo, position);
        }

        // For QS panel (DIN rail), add required power supply and WLBs.
        if (targetEnclosure.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
        {
            // NeedToAddPowerSupply reads child, so it has to run after the main component has been
            // added above.
            if (NeedToAddPowerSupply(targetEnclosure))
            {
                // First throws if the QS panel solution offers no rail-mount enclosure device.
                ModelInfo powerSupply = targetEnclosure.QSPanelSolution.AvailableComponents.First(mInfo => mInfo.EnclosureDeviceInfo is not null &&
                mInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.EnclosureRailMount);

                _ = targetEnclosure.AddNewComponentInternal(powerSupply);
            }
            ModelInfo wlb = targetEnclosure.QSPanelSolution.AvailableComponents.FirstOrDefault(mInfo => mInfo.IsWireLandingBoard());
            if (wlb is not null)
            {
                // Counted before any boards are added in this call.
                int existingWireLandingBordCount = targetEnclosure.ObservableEnclosureDevices.Count(ed => ed.ModelInfo.IsWireLandingBoard());
                if (child.ObjectType == ObjectType.Processor)
                {
                    // One board is needed per link assigned to any processor in the enclosure,
                    // less the boards already present. For example, processors with 3 and 2 links
                    // and 1 existing board give 5 - 1 = 4 new boards, while a zero or negative
                    // result adds none.
                    int addNewComponentNo = targetEnclosure.ObservableProcessors.SelectMany(proc => proc.GetLinksAssignedTo()).Count() - existingWireLandingBordCount;
                    for (int i = 0; i < addNewComponentNo; i++)
                    {
                        _ = targetEnclosure.AddNewComponentInternal(wlb);
                    }
                    return;
                }
                else if (modelInfo.IsControlModuleOrPowerSupplyForQSPanel() && existingWireLandingBordCount == 0)
                {
                    _ = targetEnclosure.AddNewComponentInternal(wlb);
                    return;
                }
            }
        }
        else if (!targetEnclosure.IsLegacyPanel)
        {
            if (NeedToAddPowerSupply(targetEnclosure))
            {
                // For other non-legacy panels, the first compatible model whose PanelModuleType is
                // PowerSupply is added; First throws if there is none.
                _ = targetEnclosure.AddNewComponentInternal(targetEnclosure.ResiPanelSolution.CompatibleModelInfos.First(component => component.PanelModuleType == PanelModuleType.PowerSupply).ModelInfo);
            }
        }
    }

    /// <summary>
    /// Return true if power supply for QS panel needs to be added for specified enclosure.
    /// </summary>
    /// <param name="targetEnclosure">Target enclosure.</param>
    /// <returns>True if power supply to be added.</returns>
    private bool NeedToAddPowerSupply(Enclosure targetEnclosure)
    {
        // On these enclosures, any existing rail-mount device already counts as the supply, so
        // none is added.
        if (targetEnclosure.IsDRPHavingPowerSupplyPlacedBeforeWireLandingBoard)
        {
            if (targetEnclosure.ObservableEnclosureDevices.Any(ed => ed.EnclosureDeviceType == EnclosureDeviceType.EnclosureRailMount))
            {
                return false;
            }
        }

        // Otherwise a supply is needed only when a processor or processor relay was just added and
        // rail-mount devices are fewer than processors plus PoE switches. For example, 1
        // rail-mount device against 2 processors gives true, and 2 against 2 gives false.
        if (child.ObjectType == ObjectType.Processor || child.ObjectType == ObjectType.ProcessorRelay)
        {
            return targetEnclosure.ObservableEnclosureDevices.Count(ed => ed.EnclosureDeviceType == EnclosureDeviceType.EnclosureRailMount) <
                targetEnclosure.ObservablePanelComponents.Count(component => component.ComponentModelInfo.IsProcessorOrPoESwitch());
        }

        return false;
    }

    protected override void UndoDo()
    {
        this.child.Delete();
    }

    protected override string GetName()
    {
        return "AddNewEnclosureChildCommand";
    }

    public override object[] CommandParameters
    {
        get
        {
            return [Target, ModelInfo];
        }
    }
}
