/*
 * String table RIF_Ids: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class RIF_Ids
    {
        public const string prodDscr_AthenaInterfaceForLegacyPanel = "prodDscr_AthenaInterfaceForLegacyPanel";
        public const string prodDscr_AuxRepeater = "prodDscr_AuxRepeater";
        public const string prodDscr_ContactClosureIf = "prodDscr_ContactClosureIf";
        public const string prodDscr_DMXInterface = "prodDscr_DMXInterface";
        public const string prodDscr_GCU_Processor = "prodDscr_GCU_Processor";
        public const string prodDscr_GenericProcessor = "prodDscr_GenericProcessor";
        public const string prodDscr_HWQSProcessor = "prodDscr_HWQSProcessor";
        public const string prodDscr_HWQSVCRxIf = "prodDscr_HWQSVCRxIf";
        public const string prodDscr_HomeworksInterfaceForLegacyPanel = "prodDscr_HomeworksInterfaceForLegacyPanel";
        public const string prodDscr_HybridRepeater = "prodDscr_HybridRepeater";
        public const string prodDscr_IntegrationIf = "prodDscr_IntegrationIf";
        public const string prodDscr_JamesContactClosureIf = "prodDscr_JamesContactClosureIf";
        public const string prodDscr_JamesOccSensor = "prodDscr_JamesOccSensor";
        public const string prodDscr_JamesVCRxIf = "prodDscr_JamesVCRxIf";
        public const string prodDscr_MDU_Processor = "prodDscr_MDU_Processor";
        public const string prodDscr_MainRepeater = "prodDscr_MainRepeater";
        public const string prodDscr_QSIREye = "prodDscr_QSIREye";
        public const string prodDscr_QSMInterface = "prodDscr_QSMInterface";
        public const string prodDscr_QuantumProcessor = "prodDscr_QuantumProcessor";
        public const string prodDscr_SensorInterface = "prodDscr_SensorInterface";
        public const string prodDscr_TestKeypad = "prodDscr_TestKeypad";
    }
}
