/*
 * Upgrades an older project's wiring links to branched links. Every cached link that needs a T-tap
 * link gets a TLink if it lacks one, and each of its devices without a node gets a TLinkNode,
 * processors first and then in communication-link order. AddTLinkNode adds a device's node,
 * followed by nodes for the devices that draw power from it. A sortOrder counter passed by ref
 * keeps node numbers consecutive across all of these. Devices powered from a QsShadingPowerSupply
 * enclosure are skipped at the top level and placed under that supply's PowerSupplyTLink instead.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// <c>ConvertLinksToTLinksInLinkAssignment</c> is reponsible to convert to T-Shape Link for existing project files
/// </summary>
public class ConvertLinksToTLinksInLinkAssignment
{
    /// <summary>
    /// Read once when the type initialises and used as the name of every node this pass creates.
    /// </summary>
    private static readonly string tLinkNodeName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultNameTLinkNode);

    /// <summary>
    /// This will create the Missing TLink and Default TLinkNode.
    /// </summary>
    public static void CreateMissingTLinkAndTLinkNode()
    {
        //Load all the projects Links
        CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.Link);

        // Relies on the load above having put every link of the project into the cache.
        foreach (Link link in Cache.GetCache().GetAll(ObjectType.Link))
        {
            if (link == null || !link.RequiresTTapLink)
            {
                continue; //if the link doesn't require a T-tap link don't create the TLink
            }
            TLink tLink = null;


            // For a newly added TLink, the link's nodes and members are loaded immediately, so the
            // node lookups below see existing assignments.
            if (!link.IsTLinkAlreadyExists())
            {
                _ = link.AddTLink(ObjectType.TLink, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultNameTLink));
                _ = link.GetAssignedLinkNodes();     // To Load Link Nodes from DB. Loading will implicit cached.
                _ = link.GetMembers();               //To Cache the Devices
            }
            tLink = link.TLink;

            // Starts at -1 because AddTLinkNodeAtNextSortOrder increments before use, so the first
            // node gets 0; for example, a processor and devices at link orders 1 and 2 get 0, 1
            // and 2, but if the order-1 device is a power supply feeding two devices, those take 2
            // and 3 and the order-2 device gets 4.
            int sortOrder = -1;
            // The orderby buffers the whole filtered sequence before the first node is added, so a
            // device that later gets a node as a power-drawn device can still come up in this
            // loop.
            foreach (DomainDeviceBase device in from device in link.DevicesOnLink.OfType<DomainDeviceBase>()
                                                where (TLinkNode.GetTLinkNodeOfDevice(device, null) == null) && !IsDeviceAssignedOnQSShadePowerSupply(device)
                                                orderby device.IsProcessor descending, device.OrderOnCommunicationLink
                                                select device)
            {
                AddTLinkNode(tLink, link, device, ref sortOrder);
            }
        }
    }

    private static void AddTLinkNode(TLink tLink, Link link, DomainDeviceBase device, ref int sortOrder)
    {
        // Skips such a device, because it already received its node from the power supply it draws
        // from.
        if (TLinkNode.GetTLinkNodeOfDevice(device, null) != null)
        {
            return;
        }

        TLinkNode tLinkNode = AddTLinkNodeAtNextSortOrder(tLink, device, ref sortOrder);

        // A device that is not a power supply stops after its own node.
        if (device.ModelInfo.PowerSupplyInfo == null)
        {
            return;
        }

        ReadOnlyCollection<PowerSupplyOutput> childPowerSupplyOutputs = device.GetChildPowerSupplyOutput(link);

        if (device.ModelInfo.EnclosureDeviceInfo == null ||
            device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.QsShadingPowerSupply)
        {
            // Power-drawn devices become siblings right after their supply on the main TLink and
            // take the next sort orders.
            foreach (DomainDeviceBase powerSupplyOutputDevice in childPowerSupplyOutputs.SelectMany(output => output.ObservableAssignedPowerDrawnDevices))
            {
                if (TLinkNode.GetTLinkNodeOfDevice(powerSupplyOutputDevice, null) == null)
                {
                    _ = AddTLinkNodeAtNextSortOrder(tLink, powerSupplyOutputDevice, ref sortOrder);
                }
            }
        }
        else
        {
            // for QSS power supply is assigned to Powersupply TLink. When we add this to device node of main TLink, we should remove 
            // the power supply TLink node and add it to the device node. Below code layouts sibling nodes on main Link accordingly.
            foreach (PowerSupplyOutput childPowerSupplyOutput in childPowerSupplyOutputs)
            {
                // Node numbers restart at 0 for each output's power supply TLink and leave the
                // shared sortOrder untouched.
                int nodeNumber = 0;
                // Each output must already have a matching PowerSupplyTLink under the new node;
                // First throws InvalidOperationException if none matches.
                PowerSupplyTLink pSTLink = tLinkNode.ObservableChildTLinks.OfType<PowerSupplyTLink>().First(powerSupplyTLink => powerSupplyTLink.PowerSupplyOutput.Id == childPowerSupplyOutput.Id);
                foreach (DomainDeviceBase powerSupplyOutputDevice in childPowerSupplyOutput.ObservableAssignedPowerDrawnDevices)
                {
                    pSTLink.AddNewTLinkNode(tLinkNodeName, nodeNumber, powerSupplyOutputDevice);
                    nodeNumber++;
                }
            }
        }
    }

    private static TLinkNode AddTLinkNodeAtNextSortOrder(TLink tLink, DomainDeviceBase device, ref int sortOrder)
    {
        sortOrder++;
        return tLink.AddNewTLinkNode(tLinkNodeName, sortOrder, device);
    }

    private static bool IsDeviceAssignedOnQSShadePowerSupply(DomainDeviceBase device)
    {
        // Returns false when the device has no assigned output, when that output's parent is not
        // an EnclosureDevice, or when the enclosure has no enclosure device info.
        return device.PowerSupplyOutputAssignedTo?.BelridorParent is EnclosureDevice enclosureDevice &&
               enclosureDevice.ModelInfo.EnclosureDeviceInfo?.EnclosureDeviceType == EnclosureDeviceType.QsShadingPowerSupply;
    }
}
