/*
 * String table FCLight_Ids: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class FCLight_Ids
    {
        public const string prodDscr_0_10_5A = "prodDscr_0_10_5A";
        public const string prodDscr_ECO_NonHWQS = "prodDscr_ECO_NonHWQS";
        public const string prodDscr_HWQS_0_10 = "prodDscr_HWQS_0_10";
        public const string prodDscr_HWQS_ADV_NonHWQS = "prodDscr_HWQS_ADV_NonHWQS";
        public const string prodDscr_HWQS_DALI = "prodDscr_HWQS_DALI";
        public const string prodDscr_HWQS_DALI_5A = "prodDscr_HWQS_DALI_5A";
        public const string prodDscr_HWQS_DPM_NonUS_Hospitality = "prodDscr_HWQS_DPM_NonUS_Hospitality";
        public const string prodDscr_HWQS_Digital = "prodDscr_HWQS_Digital";
        public const string prodDscr_HWQS_Hybrd_NonHWQS = "prodDscr_HWQS_Hybrd_NonHWQS";
        public const string prodDscr_HWQS_Switch = "prodDscr_HWQS_Switch";
        public const string prodDscr_Hybrd_NonHWQS = "prodDscr_Hybrd_NonHWQS";
        public const string prodDscr_NonHWQS_DALI = "prodDscr_NonHWQS_DALI";
        public const string prodDscr_NonHWQS_DPM = "prodDscr_NonHWQS_DPM";
        public const string prodDscr_Switch_5A = "prodDscr_Switch_5A";
        public const string prodDscr_Switch_NonHWQS = "prodDscr_Switch_NonHWQS";
    }
}
