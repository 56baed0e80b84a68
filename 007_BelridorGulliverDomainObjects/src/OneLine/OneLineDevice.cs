/*
 * Turns a domain device into an entry on the one-line diagram. The first constructor records where
 * the item sits on its link and which link types it can use. The second constructor first hands
 * placement to the first one, then fills in model, enclosure, transformer, area, voltage and
 * power-source details from a DomainDeviceBase. After construction, callers can swap the link
 * through SetLink, set values such as BackboxSize or IsSingleTTapDevice, and call
 * GetAncestorProcessorSystem to find the domain system above the device. IsModularPanel decides
 * modular-panel treatment from the enclosure device type together with the parsed model
 * appearance.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.OneLine;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

public class OneLineDevice : OneLineItem, IOneLineDevice
{
    /// <summary>
    /// Used directly when no domain device backs the item. DeviceNumber always starts as "-", and
    /// the link types are taken only from the link.
    /// </summary>
    public OneLineDevice(OneLineItemType itemType, int positionOnLink, DevicePositionOnLink devicePositionOnLink, bool isPowerSupply, bool isAssignedToPowerSupply, IOneLineLink link)
        : base(itemType, isPowerSupply, isAssignedToPowerSupply)
    {
        this.PositionOnLink = positionOnLink;
        this.DevicePositionOnLink = devicePositionOnLink;
        this.Link = link;

        List<LinkType> linkTypes = [];
        // A null link leaves LinkTypes empty.
        if (link != null)
        {
            // A device on a processor's link takes every link type of that processor; any other
            // link gives only its own LinkType.
            if (link.Parent is OneLineProcessor processor)
            {
                linkTypes.AddRange(processor.LinkTypes);
            }
            else
            {
                linkTypes.Add(link.LinkType);
            }
        }

        this.LinkTypes = new ReadOnlyCollection<LinkType>(linkTypes);
        this.DeviceNumber = "-";
    }

    /// <summary>
    /// The power-supply flags are worked out before delegating. A device with one or more power
    /// supply outputs counts as a power supply, and one with a non-null PowerSupplyOutputAssignedTo
    /// counts as assigned to one.
    /// </summary>
    public OneLineDevice(OneLineItemType itemType, int positionOnLink, DevicePositionOnLink devicePositionOnLink, DomainDeviceBase device, IOneLineLink link)
        : this(itemType, positionOnLink, devicePositionOnLink, device.ObservablePowerSupplyOutputs.Count > 0, device.PowerSupplyOutputAssignedTo != null, link)
    {
        // This is null whenever the parent is not an Enclosure, so the enclosure block below is
        // then skipped and EnclosureType keeps its default.
        Enclosure? enclosure = device.BelridorParent as Enclosure ?? null;

        this.ID = device.Id;
        this.ModelNumber = device.ModelInfo.BelridorModelNumberBase;
        this.ModelAppearanceValue = device.ModelInfo.ModelAppearanceEnumerationValue;
        this.Description = device.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);
        this.IsEnclosureDevice = device.ModelInfo.EnclosureDeviceInfo != null;
        // Only items whose model carries EnclosureDeviceInfo get a device type and a transformer
        // check. The cast to EnclosureDevice requires such a device to be an EnclosureDevice.
        if (this.IsEnclosureDevice)
        {
            this.EnclosureDeviceType = device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
            var transformerModelInfo = ((EnclosureDevice)device).GetTransformerModelIfRequired();
            this.IsPoweredByTransformer = transformerModelInfo != null;
            if (this.IsPoweredByTransformer)
            {
                // TransformerInputVoltage stays null when no transformer model is returned.
                this.TransformerInputVoltage = OneLineUtils.GetModelInfoVoltageString(transformerModelInfo);
            }
        }

        if (enclosure != null && enclosure.ModelInfo.EnclosureInfo != null)
        {
            this.EnclosureType = enclosure.ModelInfo.EnclosureInfo.EnclosureType;
            // For a container enclosure, the item is marked as fixture-mounted with the
            // enclosure's id and name. If the device has its own EnclosureInfo, that enclosure
            // type replaces the parent's.
            if (this.EnclosureType.IsDeviceContainer())
            {
                this.OneLineItemContainerData = new OneLineItemContainerData(isPartOfContainer: true, enclosure.Id, enclosure.Name);
                if (device.ModelInfo.EnclosureInfo != null)
                {
                    this.EnclosureType = device.ModelInfo.EnclosureInfo.EnclosureType;
                }
            }
        }

        this.AreaName = AreaNameField(device);

        // With no Area ancestor, AreaId stays 0, AreaMultiplier stays 0 and AreaLabel stays null.
        // AreaName is set separately above, so it does not depend on this lookup.
        Area? area = device.GetAncestorObject(ObjectType.Area) as Area;

        if (area != null)
        {
            this.AreaId = area.Id;
            this.AreaMultiplier = area.MultiplierCount;
            this.AreaLabel = area.Path.FullPathWithoutRootArea.ToString();
        }

        this.DisplayName = device.DisplayName;
        this.Voltage = OneLineUtils.GetDeviceVoltageString(device);

        // True only when the power supply output assigned to this device belongs to a Processor;
        // an unassigned device gives false.
        this.IsTakingpowerFromProcessor = device.PowerSupplyOutputAssignedTo != null && device.PowerSupplyOutputAssignedTo.BelridorParent is Processor;
        this.DeviceNumber = "-";
    }

    ////the below method is used to get whether the device/processor is present in domain/non-domain network.
    internal OneLineRootAreaParent? GetAncestorProcessorSystem()
    {
        // Checks run in a fixed order. A processor returns its own system. A device whose link
        // parent is a domain returns that domain. Otherwise the link parent is cast to a
        // processor, and its system is returned only when that system is a domain; any other case
        // gives null.
        if (this.OneLineItemType == OneLineItemType.Processor)
        {
            return ((OneLineProcessor)this).ProcessorSystem;
        }
        else if (this.Link.Parent.OneLineItemType == OneLineItemType.domain)
        {
            return (OneLineRootAreaParent)this.Link.Parent;
        }
        else if (((OneLineProcessor)this.Link.Parent).ProcessorSystem.OneLineItemType == OneLineItemType.domain)
        {
            ////the below condition is added to get the device present in the domain processor present inside a local network
            return ((OneLineProcessor)this.Link.Parent).ProcessorSystem;
        }
        else
        {
            return null;
        }
    }

    public string? Faceplate { get; set; }

    public string? AreaName { get; protected set; }

    public OneLineItemContainerData? OneLineItemContainerData { get; protected set; }

    public int AreaMultiplier { get; protected set; }

    public uint AreaId { get; protected set; }

    public string? AreaLabel { get; protected set; }

    public IReadOnlyCollection<LinkType> LinkTypes { get; protected set; }

    public uint BackboxSize { get; set; }

    public string? Description { get; protected set; }

    public int PositionOnLink { get; protected set; }

    /// <summary>
    /// OnlyDeviceOnLink makes both IsFirstOnLink and IsLastOnLink true.
    /// </summary>
    public bool IsFirstOnLink =>
        this.DevicePositionOnLink == DevicePositionOnLink.FirstOnLink ||
        this.DevicePositionOnLink == DevicePositionOnLink.OnlyDeviceOnLink;

    public bool IsSingleTTapDevice { get; set; }

    public bool IsLastOnLink =>
        this.DevicePositionOnLink == DevicePositionOnLink.LastOnlink ||
        this.DevicePositionOnLink == DevicePositionOnLink.OnlyDeviceOnLink;

    public DevicePositionOnLink DevicePositionOnLink { get; private set; }

    public bool IsIndirectlyPlacedOnLink { get; set; }

    public IOneLineLink? Link { get; private set; }

    public bool IsEnclosureDevice { get; private set; }

    public EnclosureType EnclosureType { get; set; }

    public EnclosureDeviceType EnclosureDeviceType { get; private set; }

    public int DeviceReferenceIndex { get; set; }

    /// <summary>
    /// Only enclosure devices of the listed types can be modular. ESN_Adaptive_D also needs the
    /// Adaptive appearance. The DomesticUniversalDali check is applied to every listed type, not
    /// just ESN_Adaptive_D.
    /// </summary>
    public bool IsModularPanel
    {
        get
        {
            if (this.IsEnclosureDevice)
            {
                if (this.EnclosureDeviceType == EnclosureDeviceType.BTM_LAP_GW ||
                this.EnclosureDeviceType == EnclosureDeviceType.ESN_Adaptive_2BP_A ||
                this.EnclosureDeviceType == EnclosureDeviceType.BPM_B ||
                (this.EnclosureDeviceType == EnclosureDeviceType.ESN_Adaptive_D && this.IsModelAppearanceESN_Adaptive_D) ||
                this.EnclosureDeviceType == EnclosureDeviceType.PMM ||
                this.EnclosureDeviceType == EnclosureDeviceType.ESN_D ||
                this.EnclosureDeviceType == EnclosureDeviceType.ESN_Adaptive_2B ||
                this.EnclosureDeviceType == EnclosureDeviceType.SPN_T_1_4P_B ||
                this.EnclosureDeviceType == EnclosureDeviceType.BPS_2 ||
                this.EnclosureDeviceType == EnclosureDeviceType.ESN_Adaptive_1_E ||
                this.EnclosureDeviceType == EnclosureDeviceType.ESN_Adaptive_B)
                {
                    ////ESN Adaptive D panels are modular panel only when the Applier is not Domestic Universal DALI.
                    ////This is because the PCD should show total power drain as Transformer count and not the power drain for each individual modular panel while printing the report for ESN Adaptive D panel with Domestic Universal DALI Applier.
                    if (!this.IsDomesticUniversalDali)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Enum.TryParse fails on a null or unparsable ModelAppearanceValue, and in that case the
    /// property is false.
    /// </summary>
    private bool IsDomesticUniversalDali =>
        Enum.TryParse(this.ModelAppearanceValue, out ModelAppearanceType.ESNPanels webModelAppearanceValue) && webModelAppearanceValue == ModelAppearanceType.ESNPanels.DomesticUniversalDali;

    private bool IsModelAppearanceESN_Adaptive_D =>
        Enum.TryParse(this.ModelAppearanceValue, out ModelAppearanceType.ESNPanels webModelAppearanceValue) && webModelAppearanceValue == ModelAppearanceType.ESNPanels.Adaptive;

    /// <summary>
    /// Replaces only the link; LinkTypes keeps the values computed from the link given at
    /// construction.
    /// </summary>
    internal void SetLink(IOneLineLink link) => this.Link = link;

    public IOneLineItem? ParentTLink { get; set; }

    public bool IsEmergencyMode { get; protected set; }

    public virtual PowerFlowDirection PowerDirectionInLink { get; set; }

    public virtual PowerFlowDirection PowerDirectionForSingleTTapDevice { get; set; }

    public bool IsPoweredByTransformer { get; set; }

    public string? TransformerInputVoltage { get; set; }
}
