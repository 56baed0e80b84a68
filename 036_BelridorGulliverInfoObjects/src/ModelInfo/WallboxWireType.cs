using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Metadata about Hang-On wallbox wire types
    /// </summary>
    public enum WallboxWireType : byte
    {
        /// <summary>
        /// For new Wiring configurations implemented later in the project, such as NFC based wiring configurations. Default value.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdAdvanced.Unknown)]
        Unknown = (int)TypeHelpers.SQLDBDefaultNumericValue,

        /// <summary>
        /// Hang-on Wire Type = 1 : 
        /// This wire configuration shows that single pole or multi-location occupancy sensors are connected to the Neutral or Ground wires of this wallbox. 
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.SinglePoleMultiLocationOnloyNorNTypeSWallboxText)]
        NeutralOrGroundWireSinglePoleMultiLocation120V = 1,
        
        /// <summary>
        /// Hang-on Wire Type = 2 : 
        /// This wire configuration shows that single pole or multi-location occupancy sensors are connected to the Neutral wire of this wallbox. 
        /// Typically used for ecosystem controls applications.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.SinglePoleMultiLocationOnloyNTypeSTypeWallboxText)]
        NeutralWireSinglePoleMultiLocation120And277V,
        
        /// <summary>
        /// Hang-on Wire Type = 3 : 
        /// This wire configuration shows that single pole or multi-location occupancy sensors are connected to the Load wire of this wallbox. 
        /// Typically used in commercial projects where there is no neutral wire.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.SinglePoleMultiLocationOnloyNoNTypeSTypeWallboxText)]
        NoNeutralWireSinglePoleMultiLocation120And277V,
        
        /// <summary>
        /// Hang-on Wire Type = 4 : 
        /// This wire configuration is the <b><i>default </i></b>neutral wiring configuration for wallboxes. 
        /// It shows that single pole or multi-location occupancy sensors are connected to the neutral wire of this wallbox. 
        /// If the customer is using a sensor from a third party brand, neutral wires are typically required.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.SinglePoleMultiLocationNMaxHp3OnlyNTypeSWallboxText)]
        SinglePoleMultiLocation120V,
        
        /// <summary>
        /// Hang-on Wire Type = 5 : 
        /// Typically used for less complex designs and where no plan for occupancy sensors exist.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdAdvanced.WallboxSinglePole120V)]
        SinglePole120V,
        
        /// <summary>
        /// Hang-on Wire Type = 6 : 
        /// This type of single pole or multi-location wallbox is specific for 3-way wiring scenarios, typically used in hospitality applications. 
        /// When this type of switch has a paddle with an LED indication, that LED indication <b>should blink</b> when occupancy sensors are present but not detecting motion.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdAdvanced.WallboxSinglePole3Way120And277V)]
        SinglePole3Way120And277V,

        /// <summary>
        /// Hang-on Wire Type = 7 : 
        /// Typically referred to as a 4-way wallbox or multi-location wallbox and usually 3 per dorm room (1 entrance, 1 hallway, 1 toilet) or 2 per standard room for hallway and toilet
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdAdvanced.WallboxSinglePolePoleMultiLocation120And277V)]
        SinglePoleMultiLocation120And277V,

        /// <summary>
        /// Hang-on Wire Type = 8 : 
        /// Typically referred to as a switched hot wallbox
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.SinglePole120And277V)]
        SinglePole120And277V,
    }
}
