/*
 * String table LocalizedStrings: the generated table is absent from the first commit, so it is written here in its
 * plainest working form. Its callers cast the members to int ids, so it is an enum numbered from 1
 * (id 0 means no key). Only the members that the part names are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public enum LocalizedStrings
    {
        Alias_Blank = 1,
        Alias_Day = 2,
        Alias_EuroStyle = 3,
        Alias_Night = 4,
        Alias_None = 5,
        Alias_USStyle = 6,
        Device_ContactClosureMaintainedLabel = 7,
        Device_ContactClosurePulsedLabel = 8,
        Device_KeypadButtonTypeButton = 9,
        Device_KeypadButtonTypeIRReceiver = 10,
        Device_KeypadButtonTypeRaiseLower = 11,
        Load_DALICCTOnly = 12,
        Load_DMX3ChannelLighting = 13,
        Load_Dimmed = 14,
        Load_Dimmer1ChannelExtended = 15,
        Load_FanExhaust = 16,
        Load_FanSpeed = 17,
        Load_HeatingVentilationAirConditioning = 18,
        Load_Switched = 19,
        Load_WhiteTune = 20,
        Load_WhiteTuneSmartLamp = 21,
        Product_AcuityMPS = 22,
        Product_Athena = 23,
        Product_EnterpriseVue = 24,
        Product_QuantaDesigner = 25,
        Product_QuantaResi = 26,
        Product_Quantum = 27,
        Product_RadioRA2 = 28,
        Product_Stanza = 29,
        Product_ViveVue = 30,
        Product_myRoom = 31,
        Shade_OpenCloseStop = 32,
        Shade_QSLabel = 33,
        Shade_VenetianBlindLabel = 34,
        // members named by 047, written here; numbers not in the first commit
        HRSensorConnectionMessageText = 35,
        IRSensorMessageText = 36,
        LIT_DRAGGED_A_PANEL_INTO_ROOM_TITLE = 37,
        MoreThanOneIrSensorMessage = 38,
        PCD3GlobalSensorMessage = 39,
        SensorConnectionWarningMessage = 40
    }
}
