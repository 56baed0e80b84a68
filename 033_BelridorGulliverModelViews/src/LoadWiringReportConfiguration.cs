/*
 * Plain data holders for the load wiring report, with no logic of their own.
 * LoadInterfaceReportMapping ties one slot to a load name and an interface name.
 * LoadWiringReportConfiguration groups the mapping lists with device attributes such as model
 * number, appearance, slot, locale flag and device type. None of the lists is initialized here, so
 * each stays null until a caller assigns it.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// LoadInterfaceReportMapping contains Slot index to Load Name mapping.
    /// </summary>
    public class LoadInterfaceReportMapping
    {
        /// <summary>
        /// Slot index stored as a signed int, while the configuration's own SlotNumber is a uint,
        /// so converting between them needs a cast.
        /// </summary>
        public int slotNumber { get; set; }
        /// <summary>
        /// Load name reported for this slot.
        /// </summary>
        public string LoadName { get; set; }
        /// <summary>
        /// Name of the interface that the load is reported against on this slot.
        /// </summary>
        public string InterfaceName { get; set; }
    }

    /// <summary>
    /// LoadWiringReportMapping is meant to used for Load Wiring Report. 
    /// This acts as a container which will store all the Load Name to Custom Name mapping.
    /// This class is used across the application-load wiring and comment dialog so created as an independent class.
    /// </summary>
    public class LoadWiringReportConfiguration
    {

        #region public properties
        /// <summary>
        /// Gets or sets a list of LoadInterfaceReportMapping.
        /// </summary>
        public List<LoadInterfaceReportMapping> LoadInterfaceMappings { get; set; }
        /// <summary>
        /// Gets or sets a list of CCO Load Interface Mapping.
        /// </summary>
        public List<string> CCOLoadInterfaceMappings { get; set; }
        /// <summary>
        /// Gets or sets a list of CCI Sensor connection Mapping.
        /// </summary>
        public List<string> CCISensorConnectionMappings { get; set; }

        /// <summary>
        /// Gets or sets the Block Numbers.
        /// </summary>
        public List<string> BlockNumbers { get; set; }

        /// <summary>
        /// Gets or sets the Model Number.
        /// </summary>
        public string ModelNumber { get; set; }

        /// <summary>
        /// Gets or sets the Appearance.
        /// </summary>
        public Enum ModelAppearance { get; set; }

        /// <summary>
        /// Gets or sets the Slot Number.
        /// </summary>
        public uint SlotNumber { get; set; }

        /// <summary>
        /// Gets or sets the Locale of QSE-CID-NCI.
        /// </summary>
        public bool IsDomesticLocation { get; set; }

        /// <summary>
        /// Gets or sets whether the Processor contains Keypads as Expansion Modules
        /// </summary>
        public bool IsModularPanel { get; set; }

        /// <summary>
        /// Gets or sets a list of Text Block Numbers.Note that a Printable Device may either have a 
        /// Block Number or a list of Text Block Number, but never both,hence the reason for using them mutually
        /// exclusively
        /// </summary>
        public List<string> TextBlockNumbers { get; set; }

        /// <summary>
        /// Gets or sets LoadWiringDeviceType.
        /// Used to present filtered mapping names across devices--Dimmer, Mark ,Programming Model etc.
        /// </summary>
        public LoadWiringDeviceType LoadWiringDeviceType { get; set; }

        /// <summary>
        /// Gets if the DomainObject is deleted or not.
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// to determine if the multi-feed device is a multi feed.
        /// </summary>
        public bool IsMultiFeedDevice { get; set; }

        #endregion
    }
}
