/*
 * String table I18NStrings: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class I18NStrings
    {
        public const string BelridorCommunicationManagerHandlerExceptionX = "BelridorCommunicationManagerHandlerExceptionX";
        public const string DeviceFamily_DBI = "DeviceFamily_DBI";
        public const string DeviceFamily_EcoBallast = "DeviceFamily_EcoBallast";
        public const string DeviceFamily_HVAC = "DeviceFamily_HVAC";
        public const string DeviceFamily_OMX_096 = "DeviceFamily_OMX_096";
        public const string DeviceFamily_OMX_AV = "DeviceFamily_OMX_AV";
        public const string DeviceFamily_OMX_IC = "DeviceFamily_OMX_IC";
        public const string DeviceFamily_OMX_KeyPad = "DeviceFamily_OMX_KeyPad";
        public const string DeviceFamily_OMX_QSG = "DeviceFamily_OMX_QSG";
        public const string DeviceFamily_PowerPanel = "DeviceFamily_PowerPanel";
        public const string DeviceFamily_PowerPanel_CS2 = "DeviceFamily_PowerPanel_CS2";
        public const string DeviceFamily_RF_RELAY_MODULE = "DeviceFamily_RF_RELAY_MODULE";
        public const string DeviceFamily_Touchscreen = "DeviceFamily_Touchscreen";
        public const string DeviceFamily_WIRELESS_TRANSMITTER = "DeviceFamily_WIRELESS_TRANSMITTER";
        public const string EngravingOrderStyle_PostDefined = "EngravingOrderStyle_PostDefined";
        public const string EngravingOrderStyle_Predefined = "EngravingOrderStyle_Predefined";
        public const string HyperionEnablement_HyperionAreaMaxSteadyState = "HyperionEnablement_HyperionAreaMaxSteadyState";
        public const string InvalidArgument = "InvalidArgument";
        public const string MessageIsTooLarge = "MessageIsTooLarge";
        public const string OrderStyle_Standard = "OrderStyle_Standard";
        public const string TCPClientNotConnected = "TCPClientNotConnected";
        public const string hyperionEnablement_HyperioEnabled = "hyperionEnablement_HyperioEnabled";
        public const string hyperionEnablement_HyperioOff = "hyperionEnablement_HyperioOff";
        public const string hyperionEnablement_HyperionDisabledIndefinitely = "hyperionEnablement_HyperionDisabledIndefinitely";
        public const string hyperionEnablement_HyperionDisabledUntilEndOfDay = "hyperionEnablement_HyperionDisabledUntilEndOfDay";
        public const string hyperionEnablement_HyperionNotConfigured = "hyperionEnablement_HyperionNotConfigured";
        public const string hyperionEnablement_HyperionOverriden = "hyperionEnablement_HyperionOverriden";
        public const string txt_Both = "txt_Both";
        public const string txt_ControlInterface = "txt_ControlInterface";
        public const string txt_Dfc = "txt_Dfc";
        public const string txt_Dimmer = "txt_Dimmer";
        public const string txt_GrafikEyeControlStation = "txt_GrafikEyeControlStation";
        public const string txt_Input = "txt_Input";
        public const string txt_Keypad = "txt_Keypad";
        public const string txt_Output = "txt_Output";
        public const string txt_Processor = "txt_Processor";
        public const string txt_Repeater = "txt_Repeater";
        public const string txt_Shade = "txt_Shade";
        public const string txt_Slider = "txt_Slider";
        public const string txt_Tester = "txt_Tester";
        public const string txt_Unknown = "txt_Unknown";
    }
}
