/*
 * Names the kinds of link a processor can have, with explicit numbers so that reordering members
 * keeps their values; no member carries a text number.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Describes ProcessorLinkType property Negotiation.
    /// </summary>
    public enum ProcessorLinkType
    {
        /// <summary>
        /// None of its derived type.
        /// </summary>
        Unknown = 0,

        PowerPanel = 1,

        
        Omx = 2,

        
        Harrier = 3,

        
        Rpm = 4,

        
        DigitalBallast = 5,

        
        Dbi = 6,

        
        QS = 7,

        
        Stanza = 8,

        
        RadioRA2 = 9,

        
        Dali = 10,

        
        HomeWorksQuantum = 11,

        
        StandAloneQS = 12,

        HwqsPowerPanel = 13,

        MI = 14,

        ESNWirelessSetUp = 15,

        H48 = 16,

        WiredDimmer = 17,

        VingCard = 18,

        SPI = 19,

        
        QEDShade = 20,

        HWI = 21,
        /// <summary>
        /// GRX router
        /// </summary>
        GRX = 22,

        MODBUS = 23,

        DMXInput = 24,

        DMXOutput = 25,
        
        PRGQS = 26,

        /// <summary>
        /// Values 27 to 29 and 32 are not assigned, so no member has them.
        /// </summary>
        EnergiTriPakRF = 30,

        Pegasus = 31,

      GreenPhy=33,

      DALICCTOnly = 34,
      /// <summary>
      /// X96Link, at 35, is the highest value; a new member needs an unused number to stay
      /// distinct.
      /// </summary>
      X96Link = 35,
      // members named by 007, written here; numbers not in the first commit
      QSLink = 36,
      MyRoomQSLink = 37
    }
}
