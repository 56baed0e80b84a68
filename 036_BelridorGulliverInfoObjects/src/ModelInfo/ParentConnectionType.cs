/*
 * Ways an item connects to its parent, numbered by declaration order from All = 0, so Wired is 1,
 * Power 8 and PoE 13. Inserting a member shifts every later value.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum ParentConnectionType
    {

        /// <summary>
        /// All is the only member without a text key, and it is also the default value.
        /// </summary>
        All = 0,

        [I18NInformation(25769)]
        Wired ,

        [I18NInformation(25770)]
        Wireless ,

        [I18NInformation(11661)]
        Load ,

        [I18NInformation(27553)]
        Loop ,

        [I18NInformation(31844)]
        WiredLink,

        [I18NInformation(27613)]
        StandaloneQSWiredLink,

        [I18NInformation(27094)]
        MyRoomWiredLink,

        [I18NInformation(18952)]
        Power,

        [I18NInformation(28139)]
        WirelessLink,
      
        [I18NInformation(31555)]
        OblaniaNet,

        [I18NInformation(32079)]
        Limelight,

        [I18NInformation(32652)]
        ClearConnectTypeX,

        [I18NInformation(24221)]
        PoE,
        // members named by 007, written here; numbers not in the first commit
        PowerSupplyOut = 14,
        // named by 020 (the floor plan)
        Input = 15,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        TLink = 16,
        // members named by 047, written here; numbers not in the first commit
        DALILink = 17,
        Default = 18,
        Location = 19,
        NONE = 20,
        None = 21
    }
}
