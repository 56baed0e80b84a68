/*
 * Holds fixed family category ids that identify particular device models.
 */
namespace Belridor.Gulliver.ModelViews {
    /// <summary>
    /// Family category ids of specific device models.
    /// </summary>
    public static class FamilyCategoryInfoConstants {
        public const int RRD_6D = 1;
        public const int RR_T10RL = 5;
        public const int QSWS2_2BN = 8;
        public const int QSWS2_7BN = 11;
        public const int QSGR_3PCE = 325;
        /// <summary>
        /// The values are not in ascending order, so nothing should rely on the order of
        /// declaration.
        /// </summary>
        public const int VT_600 = 134;
        public const int AB_600M = 201;
        public const int AB_S6AM = 202;
        public const int LLSI_501B_I = 224;
        /// <summary>
        /// These last five are uint rather than int, so they compare directly with unsigned ids,
        /// and mixing them with the int constants promotes both sides to long.
        /// </summary>
        public const uint LQSE_1Link_Dali = 1026u;
        public const uint LQSE_2Link_Dali = 1234u;
        public const uint QSN_1Link_2Link_Dali = 1233u;
        public const uint QSN_S_Dali = 1202u;
        public const uint DPMHW_0To10V_20A = 975u;
    }
}
