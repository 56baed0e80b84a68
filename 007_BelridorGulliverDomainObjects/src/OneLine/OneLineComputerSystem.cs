/*
 * Builds one-line entries for servers and desktop computers. They can be built from an item type
 * alone, with a quantity or a description, from a single enclosure device, or from a group of
 * desktop devices. The single-device constructor reads a hardware model solution when one exists
 * and otherwise falls back to model info and PMS server info. The group constructor splits devices
 * into own-supplied and by-others sets and reports a model number and area-weighted quantity for
 * each.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// Represents a one-line computer server.
    /// </summary>
    public class OneLineComputerSystem : OneLineItem, IOneLineComputerSystem
    {
        #region CTORS
        /// <summary>
        /// Constructor.
        /// </summary>
        public OneLineComputerSystem(OneLineItemType oneLineItemType)
            : base(oneLineItemType)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public OneLineComputerSystem(OneLineItemType oneLineItemType, int itemQuantity)
            : this(oneLineItemType)
        {
            // The quantity is taken as given and not checked.
            this.Quantity = itemQuantity;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public OneLineComputerSystem(OneLineItemType oneLineItemType, int itemQuantity, string description)
            : this(oneLineItemType, itemQuantity)
        {
            this.Description = description;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public OneLineComputerSystem(EnclosureDevice device, OneLineItemType oneLineItemType) :
            base(oneLineItemType)
        {
            // A parent that is not an Enclosure gives null, and the next line throws.
            Enclosure enclosure = device.BelridorParent as Enclosure;
            // A hardware model solution takes precedence, and the method returns before the
            // model-info fallback.
            if (enclosure.HardwareModelSolution != null)
            {
                this.ModelNumber = enclosure.HardwareModelSolution.ModelNumber;
                this.Description = enclosure.HardwareModelSolution.Description;
                // Only server solutions supply cut-sheet info and the by-others flag; other
                // solutions leave them empty and false.
                if (enclosure.HardwareModelSolution is ServerModelSolution serverModelSolution)
                {
                    this.CutSheetInfo = serverModelSolution.CutSheetInfo;
                    this.IsByOthersServerType = serverModelSolution.ServerType == ServerType.ByOthers;
                }
                return;
            }
            else
            {
                // Without a solution, the enclosure's model info supplies the number and
                // description, and PMS server info is looked up by model id.
                this.ModelNumber = enclosure.ModelInfo.BelridorModelNumberBase;
                this.Description = enclosure.ModelInfo.Description;
                var pmsInfo = DesktopServerCalculator.Instance.GetPMSServerInfo(enclosure.ModelInfo.Id);
                if (pmsInfo != null)
                {
                    this.CutSheetInfo = pmsInfo.CutSheetInfo;
                    this.IsByOthersServerType = pmsInfo.PMSServerType == PMSServerType.ByOthers;
                }
            }
        }

        /// <summary>
        /// Combined model number by areacontroller.
        /// </summary>
        public OneLineComputerSystem(IEnumerable<EnclosureDevice> devices, OneLineItemType oneLineItemType) :
            base(oneLineItemType)
        {
            // Every enclosure must hold a DesktopModelSolution, or the cast or property access
            // throws. Both queries are deferred and are re-run each time they are enumerated.
            var byOtherdevices = devices.Where(device => ((DesktopModelSolution)(device.BelridorParent as Enclosure).HardwareModelSolution).ByOthers);
            // Except also drops duplicate devices.
            var pcDevices = devices.Except(byOtherdevices);
            if (pcDevices.Count() > 0)
            {
                // Only the first device's model number is reported for the whole set.
                this.ModelNumber = ((DesktopModelSolution)(pcDevices.First().BelridorParent as Enclosure).HardwareModelSolution).ModelNumber;
                // Each device counts as its area's multiplier. For example, devices in areas with
                // multipliers 3 and 2 give a quantity of 5.
                this.Quantity = pcDevices.Sum(model => (model.GetAncestorObject(ObjectType.Area) as Area).MultiplierCount);
            }
            if (byOtherdevices.Count() > 0)
            {
                // Same as above for by-others devices, stored separately from the own-supplied
                // ones.
                this.ThirdPartyModelNumber = ((DesktopModelSolution)(byOtherdevices.First().BelridorParent as Enclosure).HardwareModelSolution).ModelNumber;
                this.ByOtherQuantity = byOtherdevices.Sum(model => (model.GetAncestorObject(ObjectType.Area) as Area).MultiplierCount);
            }
        }


        #endregion
        /// <summary>
        /// 3rd party model number
        /// </summary>
        public string ThirdPartyModelNumber { get; private set; }

        /// <summary>
        /// Gets the quantity of items
        /// </summary>
        public int Quantity { get; private set; }

        /// <summary>
        /// Return the quantity of Byothers Computer model.
        /// </summary>
        public int ByOtherQuantity { get; private set; }

        /// <summary>
        /// Gets a description
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets cut sheet info
        /// </summary>
        public string CutSheetInfo { get; private set; }

        /// <summary>
        /// Gets whether server type is ByOthers
        /// </summary>
        public bool IsByOthersServerType { get; private set; }

    }
}
