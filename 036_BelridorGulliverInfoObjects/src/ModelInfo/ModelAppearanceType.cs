/*
 * Gathers dozens of nested enums inside ModelAppearanceType, a class with no fields, constructors
 * or methods, so each enum is only a named set of int constants for one family of hardware
 * variants. No enum sets an explicit base type or a flags attribute, so members count up from 0 by
 * one in declaration order; SystemButtonGroupEngravingKitType alone starts at 1. Most enums list
 * Unknown first, making it the default(T) value, but ProgrammingJacks, PowPak, PowerSupplyType and
 * QSPanels have no Unknown, so their first member is the default. Some members carry
 * I18NInformation from Infrastructure.I18N, which adds reflection metadata to the field and never
 * changes its value.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using Infrastructure.I18N;

    #region ModelAppearanceTypes

    /// <summary>
    /// Model Appearance Types
    /// </summary>
    public class ModelAppearanceType
    {
        /// <summary>
        /// Enum Available Option Model Appearance
        /// </summary>
        public enum AvailableOptionModelAppearance
        {
            /// <summary>
            /// Unknown Model Appearance
            /// </summary>
            Unknown,

            /// <summary>
            /// Blanking Plate Model Appearance
            /// </summary>
            BlankingPlate,

            /// <summary>
            /// Five Blanking Plate Model Appearance
            /// </summary>
            FiveBlankingPlate,

            /// <summary>
            /// Wireless Bundle Model appearance
            /// </summary>
            WirelessBundle,
            // members named by 007, written here; numbers not in the first commit
            QuantumSelectPackage
        };

        /// <summary>
        /// Enum Accessory Kits
        /// </summary>
        public enum AccessoryKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            /// <summary>
            /// First AccessoryKits member after Unknown, so SC_1PS holds 1; every later member is
            /// one more than the one above it, up to LTR_15_CCTR at 90, and inserting a member
            /// anywhere shifts every value below it.
            /// </summary>
            SC_1PS,
            /// <summary>
            /// SC_3PS holds 2, so the SC_ run with a count in its name covers 1 to 3 without a gap.
            /// </summary>
            SC_3PS,
            /// <summary>
            /// SC_4PS holds 3, closing that run; SC_6PF is declared apart from it and holds 12, so
            /// the count in a name does not predict the value.
            /// </summary>
            SC_4PS,
            /// <summary>
            /// SCR_15 holds 4, while SCR_20 is declared much later and holds 43, so no fixed offset
            /// turns one into the other.
            /// </summary>
            SCR_15,
            /// <summary>
            /// SCR_15_GFCI holds 5; no other member ends in GFCI, and SCR_15_GFTR further down is a
            /// separate member holding 48.
            /// </summary>
            SCR_15_GFCI,
            /// <summary>
            /// SCR_15_GFST holds 6 and is the only member with the GFST suffix.
            /// </summary>
            SCR_15_GFST,
            /// <summary>
            /// SCR_15_DFDU holds 7, and its _20 partner follows directly at 8.
            /// </summary>
            SCR_15_DFDU,
            /// <summary>
            /// SCR_20_DFDU holds 8; this adjacent _15/_20 pair is one of the few SCR_ pairs whose
            /// values differ by exactly one.
            /// </summary>
            SCR_20_DFDU,
            /// <summary>
            /// SCR_15_HFDU holds 9, with the matching _20 member right after it at 10.
            /// </summary>
            SCR_15_HFDU,
            /// <summary>
            /// SCR_20_HFDU holds 10, ending the first SCR_ block before RP_FDU_10 takes 11.
            /// </summary>
            SCR_20_HFDU,
            /// <summary>
            /// RP_FDU_10 holds 11; the 10 in its name is part of the identifier and has no link to
            /// its value.
            /// </summary>
            RP_FDU_10,
            /// <summary>
            /// SC_6PF holds 12; NTR_6PF (41) and CA_6PF (56) share its suffix but each has its own
            /// value.
            /// </summary>
            SC_6PF,
            /// <summary>
            /// SC_CJ holds 13; the CJ suffix recurs as NTR_CJ at 36, and CA_CJH at 55 is a
            /// different member again.
            /// </summary>
            SC_CJ,
            /// <summary>
            /// SC_PJ holds 14, directly after SC_CJ, the same order that NTR_CJ and NTR_PJ keep at
            /// 36 and 37.
            /// </summary>
            SC_PJ,
            /// <summary>
            /// CON_IP_C3 holds 15 and opens a run of three CON_IP_ members at 15, 16 and 17.
            /// </summary>
            CON_IP_C3,
            /// <summary>
            /// CON_IP_C5E holds 16, between its two CON_IP_ siblings.
            /// </summary>
            CON_IP_C5E,
            /// <summary>
            /// CON_IP_C6 holds 17, ending the CON_IP_ run.
            /// </summary>
            CON_IP_C6,
            /// <summary>
            /// CON_IF_MTRJ holds 18 and opens four CON_IF_ members that fill 18 to 21.
            /// </summary>
            CON_IF_MTRJ,
            /// <summary>
            /// CON_IF_SC holds 19; it shares the letters SC with the SC_ prefix, but as a suffix it
            /// gives no grouping with those members.
            /// </summary>
            CON_IF_SC,
            /// <summary>
            /// CON_IF_LC holds 20.
            /// </summary>
            CON_IF_LC,
            /// <summary>
            /// CON_IF_ST holds 21, the last CON_IF_ member.
            /// </summary>
            CON_IF_ST,
            /// <summary>
            /// CON_1C holds 22; it is declared before CON_1B (23), so the values do not follow
            /// alphabetical order.
            /// </summary>
            CON_1C,
            /// <summary>
            /// CON_1B holds 23, the last CON_ member before the NTR_ block starts at 24.
            /// </summary>
            CON_1B,
            /// <summary>
            /// NTR_15 holds 24 and opens an NTR_ block where each _15 member takes an even value
            /// and its _20 partner the next odd one, only because of their order.
            /// </summary>
            NTR_15,
            /// <summary>
            /// NTR_20 holds 25, one above NTR_15.
            /// </summary>
            NTR_20,
            /// <summary>
            /// NTR_15_TR holds 26; CARS_15_TR (44) and SCRS_15_TR (45) share the _15_TR ending but
            /// are separate values.
            /// </summary>
            NTR_15_TR,
            /// <summary>
            /// NTR_20_TR holds 27, paired with NTR_15_TR above.
            /// </summary>
            NTR_20_TR,
            /// <summary>
            /// NTR_15_GFTR holds 28; the GFTR ending also appears on CAR_15_GFTR (47), SCR_15_GFTR
            /// (48), SCR_20_GFTR (49) and CAR_20_GFTR (66).
            /// </summary>
            NTR_15_GFTR,
            /// <summary>
            /// NTR_20_GFTR holds 29.
            /// </summary>
            NTR_20_GFTR,
            /// <summary>
            /// NTR_15_IG_OR holds 30 and is the only member, with its _20 partner, ending in IG_OR.
            /// </summary>
            NTR_15_IG_OR,
            /// <summary>
            /// NTR_20_IG_OR holds 31.
            /// </summary>
            NTR_20_IG_OR,
            /// <summary>
            /// NTR_15_DFDU holds 32, repeating the DFDU ending used by SCR_15_DFDU (7).
            /// </summary>
            NTR_15_DFDU,
            /// <summary>
            /// NTR_20_DFDU holds 33.
            /// </summary>
            NTR_20_DFDU,
            /// <summary>
            /// NTR_15_HFDU holds 34, the last even _15 value of the NTR_ pair pattern.
            /// </summary>
            NTR_15_HFDU,
            /// <summary>
            /// NTR_20_HFDU holds 35, closing the last _15/_20 NTR_ pair.
            /// </summary>
            NTR_20_HFDU,
            /// <summary>
            /// NTR_CJ holds 36; from here the NTR_ members no longer come in _15/_20 pairs.
            /// </summary>
            NTR_CJ,
            /// <summary>
            /// NTR_PJ holds 37, and three longer PJ variants follow it at 38 to 40.
            /// </summary>
            NTR_PJ,
            /// <summary>
            /// NTR_PJ8X2 holds 38.
            /// </summary>
            NTR_PJ8X2,
            /// <summary>
            /// NTR_PJ8X3 holds 39, so the two PJ8X members differ by one in value as in their
            /// names, only because of their order.
            /// </summary>
            NTR_PJ8X3,
            /// <summary>
            /// NTR_PJ8CJ holds 40.
            /// </summary>
            NTR_PJ8CJ,
            /// <summary>
            /// NTR_6PF holds 41, the last NTR_ member before the later NTR_15_UBTR at 86.
            /// </summary>
            NTR_6PF,
            /// <summary>
            /// CAR_15 holds 42, while CAR_20 is declared far below at 65.
            /// </summary>
            CAR_15,
            /// <summary>
            /// SCR_20 holds 43, declared here long after SCR_15 (4), so code must not assume SCR_
            /// members sit together.
            /// </summary>
            SCR_20,
            /// <summary>
            /// CARS_15_TR holds 44; the CARS_ prefix is used only here.
            /// </summary>
            CARS_15_TR,
            /// <summary>
            /// SCRS_15_TR holds 45, with SCRS_20_TR next at 46.
            /// </summary>
            SCRS_15_TR,
            /// <summary>
            /// SCRS_20_TR holds 46, the last SCRS_ member.
            /// </summary>
            SCRS_20_TR,
            /// <summary>
            /// CAR_15_GFTR holds 47, while CAR_20_GFTR sits apart at 66.
            /// </summary>
            CAR_15_GFTR,
            /// <summary>
            /// SCR_15_GFTR holds 48, a separate value from SCR_15_GFCI (5) above.
            /// </summary>
            SCR_15_GFTR,
            /// <summary>
            /// SCR_20_GFTR holds 49, right after its _15 partner.
            /// </summary>
            SCR_20_GFTR,
            /// <summary>
            /// CAR_15_DFDU holds 50, with CAR_20_DFDU next at 51.
            /// </summary>
            CAR_15_DFDU,
            /// <summary>
            /// CAR_20_DFDU holds 51.
            /// </summary>
            CAR_20_DFDU,
            /// <summary>
            /// CAR_15_HFDU holds 52.
            /// </summary>
            CAR_15_HFDU,
            /// <summary>
            /// CAR_20_HFDU holds 53, ending the CAR_ DFDU/HFDU pairs.
            /// </summary>
            CAR_20_HFDU,
            /// <summary>
            /// CA_PJH holds 54; the CA_ prefix marks a group separate from CAR_, and PJ comes
            /// before CJ here, the reverse of SC_CJ/SC_PJ.
            /// </summary>
            CA_PJH,
            /// <summary>
            /// CA_CJH holds 55.
            /// </summary>
            CA_CJH,
            /// <summary>
            /// CA_6PF holds 56, the third 6PF member after SC_6PF (12) and NTR_6PF (41).
            /// </summary>
            CA_6PF,
            /// <summary>
            /// CAR_15_HDTR holds 57 and opens eight members, 57 to 64, that alternate CAR_ and SCR_
            /// over _15/_20 and HDTR/DDTR.
            /// </summary>
            CAR_15_HDTR,
            /// <summary>
            /// SCR_15_HDTR holds 58, one above its CAR_ twin.
            /// </summary>
            SCR_15_HDTR,
            /// <summary>
            /// CAR_20_HDTR holds 59.
            /// </summary>
            CAR_20_HDTR,
            /// <summary>
            /// SCR_20_HDTR holds 60, ending the HDTR four.
            /// </summary>
            SCR_20_HDTR,
            /// <summary>
            /// CAR_15_DDTR holds 61 and starts the DDTR four in the same CAR_/SCR_ order.
            /// </summary>
            CAR_15_DDTR,
            /// <summary>
            /// SCR_15_DDTR holds 62.
            /// </summary>
            SCR_15_DDTR,
            /// <summary>
            /// CAR_20_DDTR holds 63.
            /// </summary>
            CAR_20_DDTR,
            /// <summary>
            /// SCR_20_DDTR holds 64, the last of the alternating block.
            /// </summary>
            SCR_20_DDTR,
            /// <summary>
            /// CAR_20 holds 65, declared apart from CAR_15 (42), so the plain _15 and _20 CAR_
            /// values differ by 23.
            /// </summary>
            CAR_20,
            /// <summary>
            /// CAR_20_GFTR holds 66, nineteen above CAR_15_GFTR (47).
            /// </summary>
            CAR_20_GFTR,
            /// <summary>
            /// MA_S8AM holds 67 and is the only MA_ member.
            /// </summary>
            MA_S8AM,
            /// <summary>
            /// MS_OPS6M2U_DV holds 68 and opens a run of MS_ and MSCL_ members from 68 to 84.
            /// </summary>
            MS_OPS6M2U_DV,
            /// <summary>
            /// MS_OPS6M2N_DV holds 69.
            /// </summary>
            MS_OPS6M2N_DV,
            /// <summary>
            /// MS_OPS6M2_DV holds 70, after its U and N variants.
            /// </summary>
            MS_OPS6M2_DV,
            /// <summary>
            /// MS_OPS5M holds 71, while MS_VPS5M appears much later at 84.
            /// </summary>
            MS_OPS5M,
            /// <summary>
            /// MS_OPS2 holds 72, the last MS_OPS member before the MS_VPS run.
            /// </summary>
            MS_OPS2,
            /// <summary>
            /// MS_VPS6M2U_DV holds 73, five above MS_OPS6M2U_DV (68); MS_VPS5M is thirteen above
            /// MS_OPS5M, so no fixed offset links OPS and VPS members.
            /// </summary>
            MS_VPS6M2U_DV,
            /// <summary>
            /// MS_VPS6M2N_DV holds 74.
            /// </summary>
            MS_VPS6M2N_DV,
            /// <summary>
            /// MS_VPS6M2_DV holds 75.
            /// </summary>
            MS_VPS6M2_DV,
            /// <summary>
            /// MS_VPS2 holds 76, four above MS_OPS2 (72).
            /// </summary>
            MS_VPS2,
            /// <summary>
            /// MS_B202 holds 77, before MS_B102 (78), so these values do not follow the numbers in
            /// the names.
            /// </summary>
            MS_B202,
            /// <summary>
            /// MS_B102 holds 78.
            /// </summary>
            MS_B102,
            /// <summary>
            /// MS_B102_V holds 79, one above MS_B102.
            /// </summary>
            MS_B102_V,
            /// <summary>
            /// MSCL_OP153M holds 80; MSCL_ is a separate prefix from MS_.
            /// </summary>
            MSCL_OP153M,
            /// <summary>
            /// MSCL_VP153M holds 81.
            /// </summary>
            MSCL_VP153M,
            /// <summary>
            /// MS_OPS6_DDV holds 82, apart from the other MS_OPS members at 68 to 72.
            /// </summary>
            MS_OPS6_DDV,
            /// <summary>
            /// MS_PPS6_DDV holds 83 and is the only PPS member.
            /// </summary>
            MS_PPS6_DDV,
            /// <summary>
            /// MS_VPS5M holds 84, the last MS_ member.
            /// </summary>
            MS_VPS5M,
            /// <summary>
            /// SCR_15_UBTR holds 85 and opens six members at 85 to 90, each with a _15_ and a TR
            /// ending.
            /// </summary>
            SCR_15_UBTR,
            /// <summary>
            /// NTR_15_UBTR holds 86, far from the NTR_ block at 24 to 41.
            /// </summary>
            NTR_15_UBTR,
            /// <summary>
            /// SCR_15_ACTR holds 87.
            /// </summary>
            SCR_15_ACTR,
            /// <summary>
            /// LTR_15_ACTR holds 88; LTR_ appears only here and on LTR_15_CCTR.
            /// </summary>
            LTR_15_ACTR,
            /// <summary>
            /// SCR_15_CCTR holds 89.
            /// </summary>
            SCR_15_CCTR,
            /// <summary>
            /// LTR_15_CCTR holds 90, the highest AccessoryKits value; a new member added after it
            /// would take 91 without moving any existing value.
            /// </summary>
            LTR_15_CCTR,
            // named by 018, written here; numbers not in the first commit
            CARS15VT = 91,
            D810B = 92,
            D820S = 93,
            D830B = 94,
            D860B = 95,
            D880B = 96,
            MHDTBSC = 97,
            MHDTBSCGFST = 98,
            MHDTSC = 99,
            MHDTSCGFST = 100,
            MS1PS = 101,
            MS2PBUS = 102,
            MS2PS = 103,
            MS2PSBS = 104,
            MS3PCNL = 105,
            MS4P = 106,
            MS5P = 107,
            MS5PC = 108,
            NTR15VT = 109,
            NTR20VT = 110,
            NTRMS1PS = 111,
            NTRMS2PSBS = 112,
            NTRMS3PM = 113,
            NTRMS3PSBS = 114,
            NTRMS_GFST = 115,
            SC = 116,
            SCDFDU = 117,
            SCGFTR = 118,
            SCR15GFVT = 119,
            SCR15UBVT = 120,
            SCRS15VT = 121,
            SCRS20VT = 122,
            SCtest1 = 123,
            SCtest2 = 124,
            SCtest3 = 125,
            _12M2U = 126,
            _18CJ = 127,
            _18PC5EL = 128,
            _18PJ = 129,
            _1BML = 130,
            _1PBD = 131,
            _1PBG = 132,
            _1PBN = 133,
            _2BMK1L = 134,
            _2BMK1LML = 135,
            _2BMK1LMLOIM = 136,
            _2BMK1LMLWD = 137,
            _2BMK1LWD = 138,
            _2BRL2BRL = 139,
            _3B2BRL = 140,
            _3B3B = 141,
            _3B3BPK = 142,
            _3B3BRTRTRER = 143,
            _3B3BRTRTRER8 = 144,
            _3B3BRTRTRExtrowDVDDV = 145,
            _3B3BRTRTRExtrowDVDDV8 = 146,
            _3BRL = 147,
            _3BTRBS = 148,
            _3M2R = 149,
            _3M2U = 150,
            _3PF = 151,
            _3PFC3L = 152,
            _3PFC5EL = 153,
            _3PFC6L = 154,
            _3PFSA = 155,
            _3PFSCBLC = 156,
            _3PFSCBMTRJ = 157,
            _3PFSCBSC = 158,
            _3PFSCBST = 159,
            _4BMK1L = 160,
            _4BMK1LML = 161,
            _4BMK1LMLOIM = 162,
            _4BMK1LMLWD = 163,
            _4BMK1LOIM = 164,
            _4BMK2L = 165,
            _4BMK2LML = 166,
            _5BRLIR = 167,
            _5BTRBS = 168,
            _6BRL = 169,
            _6BRLGFST = 170,
            _6M2R = 171,
            _6M2U = 172,
            _6PF = 173,
            _7B = 174,
            _7BPK = 175,
            ctest1 = 176,
            ctest2 = 177,
            ctest3 = 178,
            ntest1 = 179,
            ntest2 = 180,
            ntest3 = 181,
            ntest5 = 182,
            ntest6 = 183,
            ntest7 = 184
        };

        /// <summary>
        /// Enum ELCD 
        /// </summary>
        public enum ELCD
        {
            /// <summary>
            /// Unknown 
            /// </summary>
            Unknown,

            /// <summary>
            /// SHUNT
            /// </summary>
            SHUNT,

            /// <summary>
            /// SHUNT_D
            /// </summary>
            SHUNT_D,

            /// <summary>
            /// ALCR
            /// </summary>
            ALCR,

            /// <summary>
            /// ALCR_D
            /// </summary>
            ALCR_D,

            /// <summary>
            /// ATS_D
            /// </summary>
            ATS_D,
            // named by 058, written here; numbers not in the first commit
            Dimming = 6,
            FluorescentNonInductive = 7,
            Incandescent = 8,
            LED = 9,
            Switching = 10
        };

        /// <summary>
        /// Enum DPM Kits
        /// </summary>
        public enum DPMKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// 1% Controller for Adaptive Lamps (5A)
            /// </summary>
            DPM_Adaptive,

            /// <summary>
            /// 1% Controller for Switch Lamps (5A)
            /// </summary>
            DPM_Switch,

            /// <summary>
            /// 1% Controller for Motor (5A)
            /// </summary>
            DPM_Motor,

            /// <summary>
            /// 0 to 10V Controller
            /// </summary>
            DPM_0To10,

            /// <summary>
            /// ECO Controller
            /// </summary>
            DPM_Eco,

            /// <summary>
            /// DALI Controller
            /// </summary>
            DPM_Dali,

            /// <summary>
            /// Dummy MI
            /// </summary>
            DummyMI,

            /// <summary>
            /// 1% Controller for Adaptive Lamps (1A)
            /// </summary>
            DPM_Adaptive1A,

            /// <summary>
            /// 1% Controller for Switch Lamps (1A)
            /// </summary>
            DPM_Switch1A,

            /// <summary>
            /// 0 to 10V Controller for MyRoom
            /// </summary>
            MyRoom_DPMSwitch_4,

            /// <summary>
            /// ECO Controller for MyRoom
            /// </summary>
            MyRoom_DPMSwitch_3,

            /// <summary>
            /// 1% Controller for MyRoom
            /// </summary>
            MyRoom_DPMSwitch_2,

            /// <summary>
            /// 1% Controller for Adaptive Lamps (5A) MyRoom
            /// </summary>
            MyRoom_DPMAdaptive_4,

            /// <summary>
            /// 1% Controller for Switch Lamps (5A) MyRoom
            /// </summary>
            MyRoom_DPMAdaptive_3,

            /// <summary>
            /// DALI Controller MyRoom
            /// </summary>
            MyRoom_DPMAdaptive_2,

            /// <summary>
            /// 1% Controller for Switch Lamps (5A)
            /// </summary>
            DPM_Switch5A,

            /// <summary>
            ///  1% Controller for Adaptive Lamps (5A)
            /// </summary>
            DPM_Adaptive5A,

            /// <summary>
            /// 1% Controller for Switch Lamps (7A)
            /// </summary>
            DPM_Switching8A,

            /// <summary>
            /// DALI_1Link_Domestic
            /// </summary>
            DPM_Dali_1Link_Domestic,

            /// <summary>
            /// DPMHW_0To10V_20A
            /// </summary>
            DPMHW_0To10V_20A,

            /// <summary>
            /// Gen2 DPM DALI
            /// </summary>
            Gen2_DPM_Dali,

            /// <summary>
            /// Gen2 DPM DALI 1 Link
            /// </summary>
            Gen2_DPM_Dali_1Link,

            /// <summary>
            /// DPMHW_PWM_20A
            /// </summary>
            DPMHW_PWM_20A,

            /// <summary>
            /// DPMAthena_PWM_20A
            /// </summary>
            DPMAthena_PWM_20A,
            // members named by 007, written here; numbers not in the first commit
            Kit1,
            DPM,
            DPMAdapter,
            DynetControlDimming,
            DPMVariMAX,
            DPmHomeBridge,
            DPMEmergencyLoadControlMax,
            DPKitOne3CCTHC,
            DPKitOne12CHCMLVController,
            // named by 058, written here; numbers not in the first commit
            AdaptivePhaseSelectableMyRoomRELECO = 34,
            AdaptivePhaseSelectableMyRoomRELNXT = 35,
            AdaptivePhaseSelectableMyRoomRELTUNE = 36,
            // named by 033, written here; numbers not in the first commit
            AFCIDRPFeedThroughBreakerAndLightingOrMotor = 37,
            DPMDali2 = 38,
            HCTModularSegmentFT_4Position = 42,
            HCTModularSegmentFT_8Position = 43,
            // named by 018, written here; numbers not in the first commit
            ESN_DALI_TW = 44,
            HOSPITALITY_THREE = 45,
            HOSPITALITY_THREE_STANDALONE = 46,
            HOSPITALITY_TWO = 47,
            LQSE4T20_D = 48,
            SSK_1A = 49,
            SSK_1D = 50,
            SSK_1DS = 51,
            SSK_2A_DRPM = 52,
            SSK_2DS = 53,
            SSK_3A_DRPM = 54,
            SSK_4A_DRPM = 55,
            SSK_4D_Shade = 56,
            SSK_8AN = 57,
            SSK_Quantum_Switch = 58,
            // members named by 047, written here; numbers not in the first commit
            DPM_Cachar = 59,
            DPM_ControlAssemblyRealistic = 60,
            DPM_DaliECOSysWithdriver = 61,
            DPM_DimectSwitch = 62,
            Eco_Dali2W = 63,
            // named by 047's wiring report, written here; numbers not in the first commit
            DPMKit_4_TE_2 = 64,
            DPMKit_2_TE_2 = 65,
            DPMKit_4_LV_3 = 66,
            DPMKit_3_LV_3 = 67,
            DPMKit_2_LV_3 = 68,
            DPMKit_5_TE_2 = 69,
            DPMKit_3_TE_2 = 70,
            DPMKit_6_TE_2 = 71,
            DPMKit_1_TE_2 = 72,
            DPMKit_8_LV = 73,
            DPMKit_2_DV_1 = 74,
            DPMKit_1_DV_1 = 75,
            DPMKit_1_DV_2 = 76

        };

        /// <summary>
        /// Enum ESN Panels
        /// </summary>
        public enum ESNPanels
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// EcoSystem Network Panel
            /// </summary>
            ESN_EcoSystem,

            /// <summary>
            /// 0To10V Network Panel
            /// </summary>
            ESN_0To10V,

            /// <summary>
            /// Soft Switch Network Panel
            /// </summary>
            ESN_SoftSwitch,

            /// <summary>
            /// Single Module DALI 
            /// </summary>
            ESN_Dali,

            /// <summary>
            /// ESN Setup Kit
            /// </summary>
            ESN_SetupKit,

            /// <summary>
            /// ESN T-Series DALI
            /// </summary>
            ESN_T_Series,

            /// <summary>
            /// ESN Adaptive
            /// </summary>
            ESN_Adaptive,

            /// <summary>
            /// ESN Adaptive_D
            /// </summary>
            ESN_Adaptive_D,

            /// <summary>
            /// Universal Dali Dual Load controller 
            /// </summary>
            UniversalDali_D,

            /// <summary>
            /// Universal Dali Single Load controller 
            /// </summary>
            UniversalDali_S,

            /// <summary>
            /// Station bus zero-to-ten (0-10) volt DC trailing edge dimmer 
            /// </summary>
            ESN2_EcoSystem,

            /// <summary>
            /// Station bus electronic low-voltage switch module 
            /// </summary>
            ESN2_0To10V,

            /// <summary>
            /// Station bus electronic low-voltage switch module 
            /// </summary>
            ESN2_SoftSwitch,

            /// <summary>
            /// ESN_0To10_International
            /// </summary>
            ESN_0To10_International,

            /// <summary>
            /// ESN_0To10V_US
            /// </summary>
            ESN_0To10V_US,

            /// <summary>
            /// DPMAthena_0To10V_20A
            /// </summary>
            DPMAthena_0To10V_20A,
            
            /// <summary>
            /// DPMAthena_SoftSwitch
            /// </summary>
            DPMAthena_SoftSwitch,

            /// <summary>
            /// UniversalDali_D_1Link
            /// </summary>
            UniversalDali_D_1Link,

            /// <summary>
            /// Gen2 UniversalDali_D_1Link
            /// </summary>
            Gen2_UniversalDali_D_1Link,

            /// <summary>
            /// Gen2 UniversalDali_D
            /// </summary>
            Gen2_UniversalDali_D,

            /// <summary>
            /// Gen2 UniversalDali_S
            /// </summary>
            Gen2_UniversalDali_S,
            // members named by 007, written here; numbers not in the first commit
            DomesticUniversalDali,
            Adaptive,
            // named by 033, written here; numbers not in the first commit
            MERPs = 24,
            // named by 018, written here; numbers not in the first commit
            ESNT = 25,
            ESN_Adaptive_5A = 26,
            ESN_UNV_DALI = 27,
            InternationalUniversalEsnDali = 28,
            QSN1DALUNV = 29,
            QSN2_1DALUNV_D = 30,
            QSN2_2DAL = 31,
            QSN2_2DALUNV_D = 32,
            QSN2_2ECO_S = 33,
            QSN2_4S20_S = 34,
            QSN2_4T20_S = 35,
            QSN2_4T20_S_347 = 36,
            QSN4S20 = 37,
            QSN4T20 = 38,
            QSS_0To10VInter = 39,
            QSS_4D_Shade = 40,
            QSS_Fan = 41
        };

        /// <summary>
        /// Enum EcoSystem Button Kits
        /// </summary>
        public enum EcoSystemButtonKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// EcoSystem 1 Button Raise/Lower
            /// </summary>
            EcoSystem1BRL,

            /// <summary>
            /// EcoSystem 4 Buttons Raise/Lower
            /// </summary>
            EcoSystem4BRL,

            /// <summary>
            /// Empty
            /// </summary>
            Empty,
            // named by 018, written here; numbers not in the first commit
            BRLIR1 = 4,
            BRLIR4 = 5,
            Four = 6,
            FourButton = 7,
            None = 8,
            One = 9,
            SixButton = 10
        };

        /// <summary>
        /// Enum Energy TriPak Hub
        /// </summary>
        public enum EnergyTriPakHub
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// P51 Basic
            /// </summary>
            P51Basic,

            /// <summary>
            /// P51 Advanced
            /// </summary>
            P51Advanced
        };

        /// <summary>
        /// Enum Euro seeTouch Wall Button Kits
        /// </summary>
        public enum EuroSeeTouchWallButtonKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            /// <summary>
            /// EuroSeeTouch2B holds 1; EuroSeeTouchWallButtonKits is its own type, so this 1 cannot
            /// be compared with seeTouchWallButtonKits.seeTouch2B, which holds 2.
            /// </summary>
            EuroSeeTouch2B,
            /// <summary>
            /// HWIEuroSeeTouch2B holds 2, directly after its base member; that base-plus-one layout
            /// holds only for some HWI variants, not all.
            /// </summary>
            HWIEuroSeeTouch2B,
            /// <summary>
            /// HWIIntEuroSeeTouch2B holds 3 and is the only member with the HWIInt prefix.
            /// </summary>
            HWIIntEuroSeeTouch2B,
            /// <summary>
            /// EuroSeeTouch3B holds 4, while HWIEuroSeeTouch3B is declared near the end at 20.
            /// </summary>
            EuroSeeTouch3B,
            /// <summary>
            /// EuroSeeTouch4B holds 5, with its HWI variant at 21.
            /// </summary>
            EuroSeeTouch4B,
            /// <summary>
            /// EuroSeeTouch5BRL holds 6 and its HWI variant follows directly at 7.
            /// </summary>
            EuroSeeTouch5BRL,
            /// <summary>
            /// HWIEuroSeeTouch5BRL holds 7.
            /// </summary>
            HWIEuroSeeTouch5BRL,
            /// <summary>
            /// EuroSeeTouch5BRLIR holds 8, with its HWI variant next at 9.
            /// </summary>
            EuroSeeTouch5BRLIR,
            /// <summary>
            /// HWIEuroSeeTouch5BRLIR holds 9.
            /// </summary>
            HWIEuroSeeTouch5BRLIR,
            /// <summary>
            /// EuroSeeTouch6BRL holds 10; its HWI variant is declared later at 22.
            /// </summary>
            EuroSeeTouch6BRL,
            /// <summary>
            /// EuroSeeTouch7BRL holds 11, with HWIEuroSeeTouch7BRL later at 23.
            /// </summary>
            EuroSeeTouch7BRL,
            /// <summary>
            /// EuroSeeTouch8BRL holds 12, with its HWI variant at 24.
            /// </summary>
            EuroSeeTouch8BRL,
            /// <summary>
            /// EuroSeeTouch8BRLIR holds 13, with its HWI variant at 25.
            /// </summary>
            EuroSeeTouch8BRLIR,
            /// <summary>
            /// EuroSeeTouch9BRL holds 14 and its HWI variant follows directly at 15.
            /// </summary>
            EuroSeeTouch9BRL,
            /// <summary>
            /// HWIEuroSeeTouch9BRL holds 15.
            /// </summary>
            HWIEuroSeeTouch9BRL,
            /// <summary>
            /// EuroSeeTouch9BRLIR holds 16, with its HWI variant next at 17.
            /// </summary>
            EuroSeeTouch9BRLIR,
            /// <summary>
            /// HWIEuroSeeTouch9BRLIR holds 17.
            /// </summary>
            HWIEuroSeeTouch9BRLIR,
            /// <summary>
            /// EuroSeeTouch10BRL holds 18, the highest button count among the non-HWI members; its
            /// HWI variant is at 26.
            /// </summary>
            EuroSeeTouch10BRL,
            /// <summary>
            /// EuroSeeTouchCustom holds 19 and is the only base member with no HWI counterpart in
            /// this enum.
            /// </summary>
            EuroSeeTouchCustom,
            /// <summary>
            /// HWIEuroSeeTouch3B holds 20, sixteen above EuroSeeTouch3B (4); from here to 26 only
            /// HWI variants follow, so no fixed offset maps base to HWI members.
            /// </summary>
            HWIEuroSeeTouch3B,
            /// <summary>
            /// HWIEuroSeeTouch4B holds 21, sixteen above EuroSeeTouch4B (5).
            /// </summary>
            HWIEuroSeeTouch4B,
            /// <summary>
            /// HWIEuroSeeTouch6BRL holds 22, twelve above its base.
            /// </summary>
            HWIEuroSeeTouch6BRL,
            /// <summary>
            /// HWIEuroSeeTouch7BRL holds 23, twelve above its base.
            /// </summary>
            HWIEuroSeeTouch7BRL,
            /// <summary>
            /// HWIEuroSeeTouch8BRL holds 24.
            /// </summary>
            HWIEuroSeeTouch8BRL,
            /// <summary>
            /// HWIEuroSeeTouch8BRLIR holds 25.
            /// </summary>
            HWIEuroSeeTouch8BRLIR,
            /// <summary>
            /// HWIEuroSeeTouch10BRL holds 26, the last HWI variant, so Empty below it holds 27;
            /// adding a member before Empty would move Empty's value.
            /// </summary>
            HWIEuroSeeTouch10BRL,

            /// <summary>
            /// Empty
            /// </summary>
            Empty,
            // members named by 007, written here; numbers not in the first commit
            EurTknSeeTouchWallButtonKit1Button,
            EurTknSeeTouchWallButtonKit2Button,
            EurTknSeeTouchWallButtonKit3Button,
            // named by 018, written here; numbers not in the first commit
            Base4 = 31,
            Base4WithRaiseLower = 32,
            Base4WithRaiseLowerAndIRSupport = 33,
            Base8WithRaiseLower = 34,
            Base8WithRaiseLowerAndIRSupport = 35,
            DOUBLEVARIANT = 36,
            Euro10B = 37,
            Euro2B = 38,
            Euro3B = 39,
            Euro4B = 40,
            Euro5B = 41,
            Euro5BIR = 42,
            Euro6B8cust = 43,
            Euro7B8cust = 44,
            Euro8B = 45,
            Euro8BIR = 46,
            EuroButtonKit15 = 47,
            EuroButtonKit17 = 48,
            EuroButtonKit2 = 49,
            EuroButtonKit7 = 50,
            EuroButtonKit9 = 51,
            EuroSeeTouch10B = 52,
            EuroSeeTouch5B = 53,
            EuroSeeTouch6B = 54,
            EuroSeeTouch6BI = 55,
            EuroSeeTouch7B = 56,
            EuroSeeTouch8B = 57,
            EuroSeeTouch8BI = 58,
            FIVEBYNINEZONE = 59,
            MT_10BALL_0_2_0_2_2_ = 60,
            MT_2BAL2_2_2_2_2_ = 61,
            MT_2BALL_2_2_2_2_2_ = 62,
            MT_3BALL_2_2_2_2_2_ = 63,
            MT_4BALL_2_2_2_2_2_ = 64,
            MT_5BALL_2_2_2_2_2_ = 65,
            MT_6BALL_0_0_2_2_2_ = 66,
            MT_6BALL_2_2_2_2_2_ = 67,
            MT_7BALL_0_2_0_2_2_ = 68,
            MT_8BALL_0_2_0_2_2_ = 69,
            MT_8BALL_0_2_0_2_2_IR_ = 70,
            NO_BUTTONS = 71,
            NO_BUTTON_KIT = 72,
            SILHOUETTEFANLOWOFF = 73,
            SILHOUETTERAINFANLOW = 74,
            SILHOUETTEVCRBLINDSSHADESMMPOWERMUSIC = 75,
            SILHOUETTEVCRMMPOWER = 76,
            SILHOUETTEVCRMMPOWERMUSIC = 77,
            SIXTYANDTENDEGREEBLINDS = 78,
            SIXTYANDTENDEGREEBLINDSFULFCUSTOM = 79,
            SIXTYANDTENDEGREEBLINDSFULFCUSTOMIR = 80,
            WINDOWSHADESAVANTONLY = 81
        };

        /// <summary>
        /// Enum Programming Jacks
        /// </summary>
        public enum ProgrammingJacks
        {
            /// <summary>
            /// Rectangular Programming Jacks
            /// </summary>
            Rectangular,

            /// <summary>
            /// Square Programming Jacks
            /// </summary>
            Square
        };

        /// <summary>
        /// Enum QSKeySwitches
        /// </summary>
        public enum QSKeySwitches
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// 3 Module Keyswitch with Integral Key Insert
            /// </summary>
            QSKeySwitchInsert_3MAC,

            /// <summary>
            /// 3 Module Keyswitch with Integral Key Insert
            /// </summary>
            QSKeySwitchInsert_3MOC,

            /// <summary>
            /// 2 Module Keyswitch with Integral Key Insert
            /// </summary>
            QSKeySwitchInsert_2MAA,

            /// <summary>
            /// 2 Module Keyswitch with Integral Key Insert
            /// </summary>
            QSKeySwitchInsert_2MAC,

            /// <summary>
            /// 3 Module Keyswitch with No Integral Key Insert
            /// </summary>
            QSKeySwitchNonInsert_3MAC,

            /// <summary>
            /// 3 Module Keyswitch with No Integral Key Insert
            /// </summary>
            QSKeySwitchNonInsert_3MOC,

            /// <summary>
            /// 2 Module Keyswitch with No Integral Key Insert
            /// </summary>
            QSKeySwitchNonInsert_2MAA,

            /// <summary>
            /// 2 Module Keyswitch with No Integral Key Insert
            /// </summary>
            QSKeySwitchNonInsert_2MAC,
            // named by 018, written here; numbers not in the first commit
            Konnect3Position = 9,
            Konnect3PositionIEC = 10,
            QSKeySwitch1Position = 11,
            QSKeySwitch1PositionIEC = 12,
            QSKeySwitch2PositionMiddle = 13,
            QSKeySwitch2PositionMiddleIEC = 14,
            QSKeySwitch3Position = 15,
            QSKeySwitch3PositionIEC = 16
        };

        /// <summary>
        /// Enum PalladiomKits
        /// </summary>
        public enum PalladiomKits
        {
            /// <summary>
            /// UnKnown
            /// </summary>
            Unknown,

            /// <summary>
            /// TwoBKeypad
            /// </summary>
            TwoB,

            /// <summary>
            /// ThreeBKeypad
            /// </summary>
            ThreeB,

            /// <summary>
            /// FourBKeypad
            /// </summary>
            FourB,

            /// <summary>
            /// ThreeBRLKeypad
            /// </summary>
            ThreeBRL,

            /// <summary>
            /// TwoB_Zone_StandardEngraving_L01
            /// </summary>
            TwoB_Zone_StandardEngraving_L01,

            /// <summary>
            /// TwoB_MyRoom_StandardEngraving_M01
            /// </summary>
            TwoB_MyRoom_StandardEngraving_M01,

            /// <summary>
            /// TwoB_MyRoom_StandardEngraving_M02
            /// </summary>
            TwoB_MyRoom_StandardEngraving_M02,

            /// <summary>
            /// TwoB_Shade_StandardEngraving_S06
            /// </summary>
            TwoB_Shade_StandardEngraving_S06,

            /// <summary>
            /// ThreeB_Scene_StandardEngraving_L03
            /// </summary>
            ThreeB_Scene_StandardEngraving_L03,

            /// <summary>
            /// ThreeBRL_StandardEngraving_L04
            /// </summary>
            ThreeBRL_Scene_StandardEngraving_L04,

            /// <summary>
            /// ThreeBRL_Shade_StandardEngraving_S05
            /// </summary>
            ThreeBRL_Shade_StandardEngraving_S05,

            /// <summary>
            /// FourB_Zone_StandardEngraving_L02
            /// </summary>
            FourB_Zone_StandardEngraving_L02,

            /// <summary>
            /// FourB_Scene_StandardEngraving_L05
            /// </summary>
            FourB_Scene_StandardEngraving_L05,

            /// <summary>
            /// FourB_DualLightControl_StandardEngraving_L06
            /// </summary>
            FourB_DualLightControl_StandardEngraving_L06,

            /// <summary>
            /// FourB_Shade_StandardEngraving_S01
            /// </summary>
            FourB_Shade_StandardEngraving_S01,

            /// <summary>
            /// FourB_Shade_StandardEngraving_S02
            /// </summary>
            FourB_Shade_StandardEngraving_S02,

            /// <summary>
            /// FourB_Shade_StandardEngraving_S03
            /// </summary>
            FourB_Shade_StandardEngraving_S03,

            /// <summary>
            /// FourB_Shade_StandardEngraving_S04
            /// </summary>
            FourB_Shade_StandardEngraving_S04,

            /// <summary>
            /// FourB_MyRoom_StandardEngraving_M03
            /// </summary>
            FourB_MyRoom_StandardEngraving_M03,

            /// <summary>
            /// TwoB_Zone_MyRoomStandardEngraving_L01
            /// </summary>
            TwoB_Zone_MyRoomStandardEngraving_L01,

            /// <summary>
            /// TwoB_MyRoomStandardEngraving_M01
            /// </summary>
            TwoB_MyRoomStandardEngraving_M01,

            /// <summary>
            /// TwoB_MyRoomStandardEngraving_M02
            /// </summary>
            TwoB_MyRoomStandardEngraving_M02,

            /// <summary>
            /// TwoB_Shade_MyRoomStandardEngraving_S06
            /// </summary>
            TwoB_Shade_MyRoomStandardEngraving_S06,

            /// <summary>
            /// ThreeB_Scene_MyRoomStandardEngraving_L03
            /// </summary>
            ThreeB_Scene_MyRoomStandardEngraving_L03,

            /// <summary>
            /// ThreeBRL_Scene_MyRoomStandardEngraving_L04
            /// </summary>
            ThreeBRL_Scene_MyRoomStandardEngraving_L04,

            /// <summary>
            /// ThreeBRL_Shade_MyRoomStandardEngraving_S05
            /// </summary>
            ThreeBRL_Shade_MyRoomStandardEngraving_S05,

            /// <summary>
            /// FourB_Zone_MyRoomStandardEngraving_L02
            /// </summary>
            FourB_Zone_MyRoomStandardEngraving_L02,

            /// <summary>
            /// FourB_Scene_MyRoomStandardEngraving_L05
            /// </summary>
            FourB_Scene_MyRoomStandardEngraving_L05,

            /// <summary>
            /// FourB_DualLightControl_MyRoomStandardEngraving_L06
            /// </summary>
            FourB_DualLightControl_MyRoomStandardEngraving_L06,

            /// <summary>
            /// FourB_Shade_MyRoomStandardEngraving_S01
            /// </summary>
            FourB_Shade_MyRoomStandardEngraving_S01,

            /// <summary>
            /// FourB_Shade_MyRoomStandardEngraving_S02
            /// </summary>
            FourB_Shade_MyRoomStandardEngraving_S02,

            /// <summary>
            /// FourB_Shade_MyRoomStandardEngraving_S03
            /// </summary>
            FourB_Shade_MyRoomStandardEngraving_S03,

            /// <summary>
            /// FourB_Shade_MyRoomStandardEngraving_S04
            /// </summary>
            FourB_Shade_MyRoomStandardEngraving_S04,

            /// <summary>
            /// FourB_MyRoomStandardEngraving_M03
            /// </summary>
            FourB_MyRoomStandardEngraving_M03,
            // named by 018, written here; numbers not in the first commit
            None = 35,
            Palladiom2B = 36,
            Palladiom2BOnOff = 37,
            Palladiom2BOnOffMyRoom = 38,
            Palladiom2BOpenClose = 39,
            Palladiom2BOpenCloseMyRoom = 40,
            Palladiom2BPrivacyService = 41,
            Palladiom2BPrivacyServiceMyRoom = 42,
            Palladiom2BWelcome = 43,
            Palladiom2BWelcomeMyRoom = 44,
            Palladiom3B = 45,
            Palladiom3BOnPresetOff = 46,
            Palladiom3BOnPresetOffMyRoom = 47,
            Palladiom3BRL = 48,
            Palladiom3BRLOnPresetOff = 49,
            Palladiom3BRLOnPresetOffMyRoom = 50,
            Palladiom3BRLShade = 51,
            Palladiom3BRLShadeMyRoom = 52,
            Palladiom4B = 53,
            Palladiom4BBlackout = 54,
            Palladiom4BBlackoutMyRoom = 55,
            Palladiom4BGeneralReadingNightlight = 56,
            Palladiom4BGeneralReadingNightlightMyRoom = 57,
            Palladiom4BOnRaiseLowerOff = 58,
            Palladiom4BOnRaiseLowerOffMyRoom = 59,
            Palladiom4BScenes = 60,
            Palladiom4BScenesMyRoom = 61,
            Palladiom4BShade = 62,
            Palladiom4BShadeMyRoom = 63,
            Palladiom4BShadeText = 64,
            Palladiom4BShadeTextMyRoom = 65,
            Palladiom4BSheer = 66,
            Palladiom4BSheerMyRoom = 67,
            Palladiom4BTwoZones = 68,
            Palladiom4BTwoZonesMyRoom = 69,
            Undefined = 70,
            // named by 018, written here; numbers not in the first commit
            MyRoomPalladiom4ButtonDefault = 71,
            MyRoomPalladiom4ButtonOnOff = 72,
            MyRoomPalladiom4ButtonOnOffPreset = 73,
            MyRoomPalladiom4ButtonOnOffRaiseLower = 74,
            MyRoomPalladiom4ButtonRaiseLower = 75,
            MyRoomPalladiomDefault4Button = 76,
            MyRoomPalladiomNextText4Button = 77,
            MyRoomStandardPalladiom2ButtonOnOff = 78,
            Palladiom4ButtonDefault = 79,
            Palladiom4ButtonOnOff = 80,
            Palladiom4ButtonOnOffPreset = 81,
            Palladiom4ButtonOnOffRaiseLower = 82,
            Palladiom4ButtonRaiseLower = 83,
            PalladiomDefault4Button = 84,
            PalladiomNextText4Button = 85,
            PalladiomStandard3Button = 86,
            StandardPalladiom2ButtonOnOff = 87
        };

        /// <summary>
        /// Enum Palladiom Accessories
        /// </summary>
        public enum PalladiomAccessories
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// Palladiom15A
            /// </summary>
            Palladiom15A,

            /// <summary>
            /// Palladiom20A
            /// </summary>
            Palladiom20A,
            
            /// <summary>
            /// Palladiom15A_USB
            /// </summary>
            Palladiom15A_USB,

            /// <summary>
            /// Palladiom15A_USBAC
            /// </summary>
            Palladiom15A_USBAC,

            /// <summary>
            /// Palladiom15A_USBCC
            /// </summary>
            Palladiom15A_USBCC,
            // named by 018, written here; numbers not in the first commit
            Button1 = 6,
            Button2 = 7,
            Button3 = 8,
            Button4 = 9,
            Button5 = 10,
            Empty = 11
        };

        /// <summary>
        ///  Enum Palladiom Inter national Kits
        /// </summary>
        public enum PalladiomInternationalKits
        {
            /// <summary>
            /// UnKnown
            /// </summary>
            Unknown,

            /// <summary>
            /// TwoBKeypad
            /// </summary>
            TwoB,

            /// <summary>
            /// ThreeBKeypad
            /// </summary>
            ThreeB,

            /// <summary>
            /// FourBKeypad
            /// </summary>
            FourB,

            /// <summary>
            /// ThreeBRLKeypad
            /// </summary>
            ThreeBRL,

            /// <summary>
            /// TwoBTwoBKeypad
            /// </summary>
            TwoBTwoB,

            /// <summary>
            /// TwoBFourBKeypad
            /// </summary>
            TwoBFourB,

            /// <summary>
            /// TwoBThreeBRLKeypad
            /// </summary>
            TwoBThreeBRL,

            /// <summary>
            /// ThreeBRLThreeBRLKeypad
            /// </summary>
            ThreeBRLThreeBRL,

            /// <summary>
            /// FourBTwoBKeypad
            /// </summary>
            FourBTwoB,

            /// <summary>
            /// FourBFourBKeypad
            /// </summary>
            FourBFourB,

            /// <summary>
            /// FourBThreeBRLKeypad
            /// </summary>
            FourBThreeBRL,

            /// <summary>
            /// TwoB_Zone_StandardEngraving_L01
            /// </summary>
            TwoB_Zone_StandardEngraving_L01,

            /// <summary>
            /// TwoB_MyRoom_StandardEngraving_M01
            /// </summary>
            TwoB_MyRoom_StandardEngraving_M01,

            /// <summary>
            /// TwoB_MyRoom_StandardEngraving_M02
            /// </summary>
            TwoB_MyRoom_StandardEngraving_M02,

            /// <summary>
            /// TwoB_Shade_StandardEngraving_S06
            /// </summary>
            TwoB_Shade_StandardEngraving_S06,

            /// <summary>
            /// ThreeB_Scene_StandardEngraving_L03
            /// </summary>
            ThreeB_Scene_StandardEngraving_L03,

            /// <summary>
            /// ThreeBRL_StandardEngraving_L04
            /// </summary>
            ThreeBRL_Scene_StandardEngraving_L04,

            /// <summary>
            /// ThreeBRL_Shade_StandardEngraving_S05
            /// </summary>
            ThreeBRL_Shade_StandardEngraving_S05,

            /// <summary>
            /// FourB_Zone_StandardEngraving_L02
            /// </summary>
            FourB_Zone_StandardEngraving_L02,

            /// <summary>
            /// FourB_Scene_StandardEngraving_L05
            /// </summary>
            FourB_Scene_StandardEngraving_L05,

            /// <summary>
            /// FourB_DualLightControl_StandardEngraving_L06
            /// </summary>
            FourB_DualLightControl_StandardEngraving_L06,

            /// <summary>
            /// FourB_Shade_StandardEngraving_S01
            /// </summary>
            FourB_Shade_StandardEngraving_S01,

            /// <summary>
            /// FourB_Shade_StandardEngraving_S02
            /// </summary>
            FourB_Shade_StandardEngraving_S02,

            /// <summary>
            /// FourB_Shade_StandardEngraving_S03
            /// </summary>
            FourB_Shade_StandardEngraving_S03,

            /// <summary>
            /// FourB_Shade_StandardEngraving_S04
            /// </summary>
            FourB_Shade_StandardEngraving_S04,

            /// <summary>
            /// FourB_MyRoom_StandardEngraving_M03
            /// </summary>
            FourB_MyRoom_StandardEngraving_M03,

            /// <summary>
            /// TwoB_Zone_MyRoomStandardEngraving_L01
            /// </summary>
            TwoB_Zone_MyRoomStandardEngraving_L01,

            /// <summary>
            /// TwoB_MyRoomStandardEngraving_M01
            /// </summary>
            TwoB_MyRoomStandardEngraving_M01,

            /// <summary>
            /// TwoB_MyRoomStandardEngraving_M02
            /// </summary>
            TwoB_MyRoomStandardEngraving_M02,

            /// <summary>
            /// TwoB_Shade_MyRoomStandardEngraving_S06
            /// </summary>
            TwoB_Shade_MyRoomStandardEngraving_S06,

            /// <summary>
            /// ThreeB_Scene_MyRoomStandardEngraving_L03
            /// </summary>
            ThreeB_Scene_MyRoomStandardEngraving_L03,

            /// <summary>
            /// ThreeBRL_Scene_MyRoomStandardEngraving_L04
            /// </summary>
            ThreeBRL_Scene_MyRoomStandardEngraving_L04,

            /// <summary>
            /// ThreeBRL_Shade_MyRoomStandardEngraving_S05
            /// </summary>
            ThreeBRL_Shade_MyRoomStandardEngraving_S05,

            /// <summary>
            /// FourB_Zone_MyRoomStandardEngraving_L02
            /// </summary>
            FourB_Zone_MyRoomStandardEngraving_L02,

            /// <summary>
            /// FourB_Scene_MyRoomStandardEngraving_L05
            /// </summary>
            FourB_Scene_MyRoomStandardEngraving_L05,

            /// <summary>
            /// FourB_DualLightControl_MyRoomStandardEngraving_L06
            /// </summary>
            FourB_DualLightControl_MyRoomStandardEngraving_L06,

            /// <summary>
            /// FourB_Shade_MyRoomStandardEngraving_S01
            /// </summary>
            FourB_Shade_MyRoomStandardEngraving_S01,

            /// <summary>
            /// FourB_Shade_MyRoomStandardEngraving_S02
            /// </summary>
            FourB_Shade_MyRoomStandardEngraving_S02,

            /// <summary>
            /// FourB_Shade_MyRoomStandardEngraving_S03
            /// </summary>
            FourB_Shade_MyRoomStandardEngraving_S03,

            /// <summary>
            /// FourB_Shade_MyRoomStandardEngraving_S04
            /// </summary>
            FourB_Shade_MyRoomStandardEngraving_S04,

            /// <summary>
            /// FourB_MyRoomStandardEngraving_M03
            /// </summary>
            FourB_MyRoomStandardEngraving_M03,

            /// <summary>
            /// ThreeBRLTwoBKeypad
            /// </summary>
            ThreeBRLTwoB,

            /// <summary>
            /// ThreeBRLFourBKeypad
            /// </summary>
            ThreeBRLFourB,

            // The members that the catalogue (036) names.
            FourB_AU = 44,
            FourB_BE = 45,
            FourB_Takelock = 46,
            RgblghtRLFourB = 47,
            RgblghtRLFourB_Takelock = 48,
            // named by 018, written here; numbers not in the first commit
            International22 = 49,
            International24 = 50,
            International2R = 51,
            International42 = 52,
            International44 = 53,
            International4R = 54,
            InternationalFourButtonBlackout = 55,
            InternationalFourButtonBlackoutT = 56,
            InternationalFourButtonC = 57,
            InternationalFourButtonCT = 58,
            InternationalFourButtonHospitality = 59,
            InternationalFourButtonHospitalityT = 60,
            InternationalFourButtonRaiseLower = 61,
            InternationalFourButtonRaiseLowerT = 62,
            InternationalFourButtonScene = 63,
            InternationalFourButtonSceneOn = 64,
            InternationalFourButtonSceneOnT = 65,
            InternationalFourButtonSceneT = 66,
            InternationalFourButtonShade = 67,
            InternationalFourButtonShadeT = 68,
            InternationalFourButtonSheer = 69,
            InternationalFourButtonSheerT = 70,
            InternationalR2 = 71,
            InternationalR4 = 72,
            InternationalRR = 73,
            InternationalStandardThreeButtonCER = 74,
            InternationalStandardThreeButtonCET = 75,
            InternationalThreeButtonC = 76,
            InternationalThreeButtonCT = 77,
            InternationalTwoButtonCCF = 78,
            InternationalTwoButtonCCFT = 79,
            InternationalTwoButtonCCI = 80,
            InternationalTwoButtonCCIT = 81,
            InternationalTwoButtonCCO = 82,
            InternationalTwoButtonCCOT = 83,
            InternationalTwoButtonCE = 84,
            InternationalTwoButtonCET = 85,
            Intl_Palladiom2B_OnOff_Kit = 86,
            Intl_Palladiom2B_OnOff_MyRoom_Kit = 87,
            Intl_Palladiom2B_PrivacyService_Kit = 88,
            Intl_Palladiom2B_PrivacyService_MyRoom_Kit = 89,
            Intl_Palladiom2B_Shade_Kit = 90,
            Intl_Palladiom2B_Shade_MyRoom_Kit = 91,
            Intl_Palladiom2B_WelcomeMasterOff_Kit = 92,
            Intl_Palladiom2B_WelcomeMasterOff_MyRoom_Kit = 93,
            Intl_Palladiom3BRL_OnPresetOff_Kit = 94,
            Intl_Palladiom3BRL_OnPresetOff_MyRoom_Kit = 95,
            Intl_Palladiom3BRL_Shade_Kit = 96,
            Intl_Palladiom3BRL_Shade_MyRoom_Kit = 97,
            Intl_Palladiom3B_OnPresetOff_Kit = 98,
            Intl_Palladiom3B_OnPresetOff_MyRoom_Kit = 99,
            Intl_Palladiom4B_Blackout_Kit = 100,
            Intl_Palladiom4B_Blackout_MyRoom_Kit = 101,
            Intl_Palladiom4B_GeneralReadingNightlight_Kit = 102,
            Intl_Palladiom4B_GeneralReadingNightlight_MyRoom_Kit = 103,
            Intl_Palladiom4B_OnRaiseLowerOff_Kit = 104,
            Intl_Palladiom4B_OnRaiseLowerOff_MyRoom_Kit = 105,
            Intl_Palladiom4B_Scenes_Kit = 106,
            Intl_Palladiom4B_Scenes_MyRoom_Kit = 107,
            Intl_Palladiom4B_ShadeText_Kit = 108,
            Intl_Palladiom4B_ShadeText_MyRoom_Kit = 109,
            Intl_Palladiom4B_Shade_Kit = 110,
            Intl_Palladiom4B_Shade_MyRoom_Kit = 111,
            Intl_Palladiom4B_Sheer_Kit = 112,
            Intl_Palladiom4B_Sheer_MyRoom_Kit = 113,
            Intl_Palladiom4B_TwoZoneOnOff_Kit = 114,
            Intl_Palladiom4B_TwoZoneOnOff_MyRoom_Kit = 115,
            Intl_Row_Large_Palladiom3B_with_DimInt_Kit = 116,
            Intl_Standard_Palladiom22SplitRoomBar = 117,
            Intl_Standard_Palladiom24SplitRoomBar = 118,
            Intl_Standard_Palladiom2R2SplitRoomBar = 119,
            Intl_Standard_Palladiom42SplitRoomBar = 120,
            Intl_Standard_Palladiom44SplitRoomBar = 121,
            Intl_Standard_Palladiom4R4SplitRoomBar = 122,
            Intl_Standard_PalladiomR22SplitRoomBar = 123,
            Intl_Standard_PalladiomR44SplitRoomBar = 124,
            Intl_StdPalladiomRRWith2SplitRoomBar = 125,
            NoPalladiomInternationalKit = 126,
            NotSelected = 127,
            Palladiom2B_With_DimInternational_Kit = 128,
            Palladiom3B_With_DimInternational_Kit = 129,
            Palladiom4B_With_DimInternational_Kit = 130,
            StandardThreeButtonCER = 131,
            StandardThreeButtonCET = 132,
            TwoBSC = 133
        };

        #region Archframe Faceplate Type

        /// <summary>
        /// Architrave Faceplate Type
        /// </summary>
        public enum ArchitraveFaceplateType
        {
            /// <summary>
            /// Narrow
            /// </summary>
            [I18NInformation(21522)]
            Narrow,

            /// <summary>
            /// Wide
            /// </summary>
            [I18NInformation(21523)]
            Wide
        };

        #endregion

        /// <summary>
        /// Enum  Architrave Keypads
        /// </summary>
        public enum ArchitraveKeypads
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// Architrave_KP5_DN
            /// </summary>
            Architrave_KP5_DN,

            /// <summary>
            /// Architrave_KP5_DW
            /// </summary>
            Architrave_KP5_DW,

            /// <summary>
            /// Architrave_KP7_DN
            /// </summary>
            Architrave_KP7_DN,

            /// <summary>
            /// Architrave_KP7_DW
            /// </summary>
            Architrave_KP7_DW,
            
            /// <summary>
            /// ArchitraveKP5DN
            /// </summary>
            ArchitraveKP5DN,

            /// <summary>
            /// ArchitraveKP5
            /// </summary>
            ArchitraveKP5,

            /// <summary>
            /// SlimKP5
            /// </summary>
            SlimKP5,

            /// <summary>
            /// SlimKP10
            /// </summary>
            SlimKP10,

            /// <summary>
            /// SlimKP15
            /// </summary>
            SlimKP15,

            /// <summary>
            /// Slim5ButtonIR
            /// </summary>
            Slim5ButtonIR,
            // named by 018, written here; numbers not in the first commit
            FiveBrightnessKeypad = 11,
            FiveBrightnessKeypadWithStandardGraphic = 12,
            FiveButton = 13,
            FiveButtonIntregratedBrightnessKeypad = 14,
            FiveButtonIntregratedBrightnessKeypadStandardGraphic = 15,
            HWISlim10B = 16,
            HWISlim15B = 17,
            HWISlim5B = 18,
            HWISlim5BWithIR = 19,
            None = 20,
            SevenBrightnessKeypad = 21,
            SevenBrightnessKeypadWithStandardGraphic = 22,
            Slim5BNoIR = 23,
            TenButton = 24
        };

        /// <summary>
        /// Enum Alisse Keypads
        /// </summary>
        public enum AlisseKeypads
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            
            /// <summary>
            /// 1 Zone
            /// </summary>
            OneColumn_1B,

            /// <summary>
            /// 2 Zones
            /// </summary>
            OneColumn_2B,

            /// <summary>
            /// 3 Zones
            /// </summary>
            OneColumn_3B,

            /// <summary>
            /// 2 Columns - 1,1 Buttons
            /// </summary>
            TwoColumn_1B_1B,

            /// <summary>
            /// 2 Columns - 2,2 Buttons
            /// </summary>
            TwoColumn_2B_2B,

            /// <summary>
            /// 2 Columns - 3,3 Buttons
            /// </summary>
            TwoColumn_3B_3B,

            /// <summary>
            /// 3 Columns - 1,1,1 Buttons
            /// </summary>
            ThreeColumn_1B_1B_1B,

            /// <summary>
            /// 3 Columns - 2,2,2 Buttons
            /// </summary>
            ThreeColumn_2B_2B_2B,

            /// <summary>
            /// 3 Columns - 3,3,3 Buttons
            /// </summary>
            ThreeColumn_3B_3B_3B,

            /// <summary>
            /// 2 Columns - 1,3 Buttons
            /// </summary>
            TwoColumn_1B_3B,

            /// <summary>
            /// 3 Columns - 1,3,3 Buttons
            /// </summary>
            ThreeColumn_1B_3B_3B,

            /// <summary>
            /// 3 Columns - 3,3,1 Buttons
            /// </summary>
            ThreeColumn_3B_3B_1B,

            /// <summary>
            /// 2 Columns - 3,1 Buttons
            /// </summary>
            TwoColumn_3B_1B,
            // named by 018, written here; numbers not in the first commit
            AlisseKeypads_1Column1B = 14,
            AlisseKeypads_1Column2B = 15,
            AlisseKeypads_1Column3B = 16,
            AlisseKeypads_2Column1B1B = 17,
            AlisseKeypads_2Column1B3B = 18,
            AlisseKeypads_2Column2B2B = 19,
            AlisseKeypads_2Column3B1B = 20,
            AlisseKeypads_2Column3B3B = 21,
            AlisseKeypads_3Column1B1B1B = 22,
            AlisseKeypads_3Column1B3B3B = 23,
            AlisseKeypads_3Column2B2B2B = 24,
            AlisseKeypads_3Column3B3B1B = 25,
            AlisseKeypads_3Column3B3B3B = 26,
            AlisseKeypads_Unknown = 27,
            Column1B = 28,
            Column1B1B = 29,
            Column1B1B1B = 30,
            Column2B = 31,
            Column2B1B = 32,
            Column2B2B = 33,
            Column2B2B2B = 34,
            Column3B = 35,
            Column3B1B = 36,
            Column3B1B1B = 37,
            Column3B3B = 38,
            Column3B3B1B = 39,
            Column3B3B3B = 40
        };

        /// <summary>
        /// Enum Aviena Keypads
        /// </summary>
        public enum AvienaKeypad
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// 1 Toggle
            /// </summary>
            OneColumn_1T,

            /// <summary>
            /// 2 Columns - 1,1 Toggle
            /// </summary>
            TwoColumn_1T_1T,

            /// <summary>
            /// 2 Columns - 2,2 Toggles
            /// </summary>
            TwoColumn_2T_2T,

            /// <summary>
            /// 2 Columns - 1 Button, 1 Toggle
            /// </summary>
            TwoColumn_1B_1T,

            /// <summary>
            /// 1 Column - 1,1 Button,Toggle
            /// </summary>
            OneColumn_1T1B,

            /// <summary>
            /// 1 Column - 1 Button,Toggle
            /// </summary>
            OneColumn_1B1T,

            /// <summary>
            /// 2 Columns - 2 Buttons, 2 Toggles
            /// </summary>
            TwoColumn_2B_2T,

            /// <summary>
            /// 2 Columns - 1,1 Toggle,Button
            /// </summary>
            TwoColumn_1T1B_1T1B,

            /// <summary>
            /// 2 Columns - 1 Button,Toggle,1 Button,Toggle
            /// </summary>
            TwoColumn_1B1T_1B1T,

            /// <summary>
            /// 2 Columns - 1,2 Toggles
            /// </summary>
            TwoColumn_1B_2T,

            /// <summary>
            /// 2 Columns - 2,1 Toggles
            /// </summary>
            TwoColumn_2B_1T,

            /// <summary>
            /// 3 Columns - 1,1,1 Toggles
            /// </summary>
            ThreeColumn_1T_1T_1T,

            /// <summary>
            /// 4 Columns - 1,1,1,1 Toggles
            /// </summary>
            FourColumn_1T_1T_1T_1T,

            /// <summary>
            /// 3 Columns - 1 Buttom, 1,1 Toggles
            /// </summary>
            ThreeColumn_1B_1T_1T,

            /// <summary>
            /// 3 Columns - 1,1,Button 1 Toggle
            /// </summary>
            ThreeColumn_1T_1T_1B,

            /// <summary>
            /// 3 Columns - 1,Button, 1 Toggle,Button
            /// </summary>
            ThreeColumn_1B_1B_1T,

            /// <summary>
            /// 3 Columns - 1, Toggle, 1 Button,1 Button
            /// </summary>
            ThreeColumn_1T_1B_1B,

            /// <summary>
            /// 1 Column - 1,1,1 Toggles
            /// </summary>
            OneColumn_3T,

            /// <summary>
            /// 1 Column - 2 Buttons,1 Toggles
            /// </summary>
            OneColumn_2B1T,

            /// <summary>
            /// 1 Column - 1 Button, 2 Toggles
            /// </summary>
            OneColumn_1T2B,
            // named by 033, written here; numbers not in the first commit
            AvienaButton = 21,
            AvienaButton_Above_SimpleRaiseLower = 22,
            AvienaButton_AvienaButton = 23,
            AvienaButton_AvienaButton_AvienaButton_AvienaButton = 24,
            AvienaButton_AvienaButton_SimpleRaiseLower_SimpleRaiseLower = 25,
            Horizontal_AvienaButton_AvienaButton_AvienaButton = 26,
            Horizontal_AvienaButton_AvienaButton_AvienaButton_AvienaButton = 27,
            Horizontal_AvienaButton_AvienaButton_SimpleRaiseLower = 28,
            Horizontal_AvienaButton_SimpleRaiseLower_SimpleRaiseLower = 29,
            Horizontal_SimpleRaiseLower_AvienaButton_AvienaButton = 30,
            Horizontal_SimpleRaiseLower_SimpleRaiseLower_AvienaButton = 31,
            SimpleRaiseLower_Above_AvienaButton = 32,
            SimpleRaiseLower_AvienaButton = 33,
            SimpleRaiseLower_AvienaButton_SimpleRaiseLower_AvienaButton = 34,
            SimpleRaiseLower_SimpleRaiseLower_AvienaButton_AvienaButton = 35,
            SimpleRaiseLower_SimpleRaiseLower_TallAvienaButton = 36,
            TallSimpleRaiseLower_AvienaButton_AvienaButton = 37,
            Vertical_AvienaButton_AvienaButton_AvienaButton = 38,
            Vertical_AvienaButton_SimpleRaiseLower_SimpleRaiseLower = 39,
            Vertical_SimpleRaiseLower_SimpleRaiseLower_AvienaButton = 40
        };

        #region TSERIES
        /// <summary>
        /// Enum BallastInterface Panels
        /// </summary>
        public enum BallastInterface
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// BMF
            /// </summary>
            BMF,

            /// <summary>
            /// BMJ
            /// </summary>
            BMJ,

            /// <summary>
            /// XPJ
            /// </summary>
            XPJ,

            /// <summary>
            /// LI_LMF
            /// </summary>
            LI_LMF,

            /// <summary>
            /// LI_BMJ_WBX
            /// </summary>
            LI_BMJ_WBX,

            /// <summary>
            /// LI_BMJ_TVI
            /// </summary>
            LI_BMJ_TVI,

            /// <summary>
            /// Hi_Lume
            /// </summary>
            Hi_Lume,

            /// <summary>
            /// Hi_Lume1Percent
            /// </summary>
            Hi_Lume1Percent,
            // members named by 007, written here; numbers not in the first commit
            BMJTVI,
            HI0Point1Percent,
            HI1Percent,
            None,
            LMF,
            BMJWBX,
            // named by 058, written here; numbers not in the first commit
            BLMF = 15,
            BallastInterface2 = 16,
            BallastInterface3 = 17,
            BallastInterface7 = 18,
            BallastInterface8 = 19,
            HiLum015TVInterface = 20,
            HiLum03TVInterface = 21,
            TviBmj = 22,
            // named by 018, written here; numbers not in the first commit
            Custom = 23,
            Fluorescent = 24,
            GeneralElectricEcoFlex = 25,
            HiLumen = 26,
            HighPressureSodium = 27,
            MPFFiveChannel = 28,
            MetronomePLede = 29,
            QSeriesFiveChannel = 30,
            Sylvania = 31
        };

        /// <summary>
        /// Enum BallastDriver Panels
        /// </summary>
        public enum BallastDriver
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// TSeriesDali
            /// </summary>
            TSeriesDali,
            // named by 018, written here; numbers not in the first commit
            Ballast2 = 2,
            DAM0_10v = 3
        };
        #endregion

        #region DaylightPackageType
        /// <summary>
        /// CCO Daylight Package Type
        /// </summary>
        public enum CCODaylightPackageType
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            /// <summary>
            /// Outdoor
            /// </summary>
            Outdoor,
            /// <summary>
            /// Indoor
            /// </summary>
            Indoor,
            /// <summary>
            /// Skylight
            /// </summary>
            Skylight,
            /// <summary>
            /// Atrium
            /// </summary>
            Atrium,
            /// <summary>
            /// Outdoor third party
            /// </summary>
            OutdoorThirdParty,
            /// <summary>
            /// Indoor third party
            /// </summary>
            IndoorThirdParty,
            /// <summary>
            /// Third party door sensor
            /// </summary>
            ThirdPartyDoorSensor,
            /// <summary>
            /// Empty
            /// </summary>
            Empty,
            // members named by 007, written here; numbers not in the first commit
            HaikuBatteryMotorizedShade,
            HaikuCordedMotorizedShade,
            // named by 058, written here; numbers not in the first commit
            Door = 11,
            // named by 018, written here; numbers not in the first commit
            Datdim3 = 12,
            Dcodim3 = 13,
            Dcodim3p = 14,
            Dfdim3_dfdim3p = 15,
            Dodim3 = 16,
            Door_Lock_Sensor = 17,
            Dsdim3 = 18,
            Dsodim3p = 19
        }
        #endregion

        #region CeilingMountDaylightIRSensorKits
        /// <summary>
        /// Ceiling Mount Daylight IR Sensor Kits
        /// </summary>
        public enum CeilingMountDaylightIRSensorKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            /// <summary>
            /// Daylight
            /// </summary>
            Daylight,
            /// <summary>
            /// IR
            /// </summary>
            IR,
            /// <summary>
            /// Daylight IR
            /// </summary>
            DaylightIR,
            /// <summary>
            /// Mounted shadow sensor
            /// </summary>
            Belridor_Shadow_Sensor,
            // named by 058, written here; numbers not in the first commit
            ECD_ECDIR = 5,
            ECIR = 6,
            LRF2_DCRB = 7,
            LRF2_SSW = 8,
            // named by 018, written here; numbers not in the first commit
            DaylightIRSensor = 9,
            DaylightSensor = 10,
            IRSensor = 11
        }
        #endregion

        #region CeilingMountOccSensorKits
        /// <summary>
        /// Ceiling Mount Occupancy Sensor Kits
        /// </summary>
        public enum CeilingMountOccSensorKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            /// <summary>
            /// Wireless
            /// </summary>
            Wireless,
            /// <summary>
            /// LOS Dual Technology
            /// </summary>
            LOS_CDT,
            /// <summary>
            /// LOS Infrared
            /// </summary>
            LOS_CIR,
            /// <summary>
            /// LOS Ultrasonic
            /// </summary>
            LOS_CUS,
            /// <summary>
            /// Empty
            /// </summary>
            Empty,
            /// <summary>
            /// Ceiling motion wireless V2
            /// </summary>
            CeilingMotionWirelessV2,
            /// <summary>
            /// Remote temperature sensor
            /// </summary>
            RemoteTemperatureSensor,
            /// <summary>
            /// LOS2 Dual Technology
            /// </summary>
            LOS2_CDT,
            /// <summary>
            /// LOS2 Infrared
            /// </summary>
            LOS2_CIR,
            // members named by 007, written here; numbers not in the first commit
            LS2_CDT,
            LS2_CIR,
            // named by 058, written here; numbers not in the first commit
            LRF2_OCR2B = 12,
            LRF2_OCRB = 13,
            // named by 033, written here; numbers not in the first commit
            LowCostCeilingMount = 14,
            // named by 018, written here; numbers not in the first commit
            C_LOS_CDT = 15,
            C_LOS_CDT_WLS = 16,
            C_LOS_CIR = 17,
            C_LOS_CIR_Wls = 18,
            C_LOS_CUS = 19,
            OS_C_CDT = 20,
            OS_NAV = 21,
            RemoteTempKit = 22,
            SC_C_CDT = 23,
            SC_C_CDT_WLN = 24,
            SC_NAV = 25
        }
        #endregion

        /// <summary>
        /// Enum Darter Devices
        /// </summary>
        public enum DarterDevices
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            /// <summary>
            /// Dimmer
            /// </summary>
            DarterDimmer,
            /// <summary>
            /// AccessoryDimmer
            /// </summary>
            DarterAccessoryDimmer,
            /// <summary>
            /// Switch
            /// </summary>
            DarterSwitch,
            /// <summary>
            /// AccessorySwitch
            /// </summary>
            DarterAccessorySwitch,
            /// <summary>
            /// DarterKeypad_2b
            /// </summary>
            DarterKeypad_2B,

            /// <summary>
            /// DarterKeypad_3b
            /// </summary>
            DarterKeypad_3B,

            /// <summary>
            /// DarterKeypad_4b
            /// </summary>
            DarterKeypad_4B,

            /// <summary>
            /// DarterKeypad_3BRL
            /// </summary>
            DarterKeypad_3BRL,


            /// <summary>
            /// DarterHybridKeypad_2b
            /// </summary>
            DarterHybridKeypad_2B,

            /// <summary>
            /// DarterHybridKeypad_4b
            /// </summary>
            DarterHybridKeypad_4B,

            /// <summary>
            /// DarterHybridKeypad_3BRL
            /// </summary>
            DarterHybridKeypad_3BRL,
            
            /// <summary>
            ///  Fan control device for sunnata locus
            /// </summary>
            SunnataFanControl,
            // named by 018, written here; numbers not in the first commit
            Dimmer = 13,
            DimmerPhantom = 14,
            Fan = 15,
            FourB = 16,
            Hybrid2B = 17,
            Hybrid3BRL = 18,
            Hybrid4B = 19,
            None = 20,
            Sunnata_FanSpeedControl = 21,
            Switch = 22,
            SwitchPhantom = 23,
            ThreeB = 24,
            ThreeBRl = 25,
            TouchDimmer = 26,
            TouchSwitch = 27,
            TwoBrl = 28
        }

        /// <summary>
        /// Enum Dynamic Keypad Button kits
        /// </summary>
        public enum DynamicKeypadButtonKits
        {
            /// <summary>
            /// Unknown dynamic keypad button
            /// </summary>
            Unknown,

            /// <summary>
            /// 1 Button wall station..
            /// </summary>
            dkpTouch1B,

            /// <summary>
            /// 1 Button wall station + Raise/Lower..
            /// </summary>
            dkpTouch1BRL,

            /// <summary>
            /// 2 Buttons..
            /// </summary>
            dkpTouch2B,

            /// <summary>
            /// 2 Buttons+ Raise/Lower..
            /// </summary>
            dkpTouch2BRL,

            /// <summary>
            /// 3 Buttons..
            /// </summary>
            dkpTouch3B,

            /// <summary>
            /// 3 Buttons + Raise/Lower..
            /// </summary>
            dkpTouch3BRL,

            /// <summary>
            /// 4 Buttons..
            /// </summary>
            dkpTouch4B,

            /// <summary>
            /// 4 Buttons + Raise/Lower..
            /// </summary>
            dkpTouch4BRL,

            /// <summary>
            /// 5 Buttons..
            /// </summary>
            dkpTouch5B,

            /// <summary>
            /// 5 Buttons + Raise/Lower
            /// </summary>
            dkpTouch5BRL,

            /// <summary>
            /// 6 Buttons..
            /// </summary>
            dkpTouch6B,

            /// <summary>
            /// 6 Buttons + Raise/Lower..
            /// </summary>
            dkpTouch6BRL,
            
            /// <summary>
            /// 7 Buttons..
            /// </summary>
            dkpTouch7B,
            
            /// <summary>
            ///  4 Smallest buttons
            /// </summary>
            dkpTouch4S,

            /// <summary>
            /// 1 Button + Raise/Lower..
            /// </summary>
            dkpTouch1RL,

            /// <summary>
            /// 2 Buttons + Raise/Lower..
            /// </summary>
            dkpTouch2RL,

            /// <summary>
            /// 3 Buttons Direct..
            /// </summary>
            dkpTouch3BD,

            /// <summary>
            /// 3 Smallest buttons
            /// </summary>
            dkpTouch3S,
            // members named by 007, written here; numbers not in the first commit
            None,
            // named by 018, written here; numbers not in the first commit
            BRL_M = 20,
            Eight = 21,
            Eleven = 22,
            Empty = 23,
            Five = 24,
            Five_M = 25,
            Four = 26,
            Four_M = 27,
            Fourteen = 28,
            Hui_M = 29,
            Nine = 30,
            One = 31,
            Seven = 32,
            Six = 33,
            Ten = 34,
            Thirteen = 35,
            Three = 36,
            Twelve = 37,
            Two = 38
            
        }
        
        /// <summary>
        /// Enum HiPower Keypads
        /// </summary>
        public enum HiPower
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// HP2
            /// </summary>
            HP2,

            /// <summary>
            /// HP4
            /// </summary>
            HP4,

            /// <summary>
            /// HP6
            /// </summary>
            HP6,

            /// <summary>
            /// Empty
            /// </summary>
            Empty,
            // named by 018, written here; numbers not in the first commit
            DefaultClickable = 5,
            FourSix = 6,
            FourTen = 7,
            Six = 8,
            Two = 9
        }
        /// <summary>
        /// Enum class InLine Device
        /// </summary>
        public enum InLineDevice
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// In line dimmer
            /// </summary>
            InLineDimmer,

            /// <summary>
            /// In line switch
            /// </summary>
            InLineSwitch
        }

        /// <summary>
        /// Enum GrafikEyeType
        /// </summary>
        public enum GrafikEyeType
        {
            /// <summary>
            /// Unknown GrafikEye
            /// </summary>
            Unknown,

            /// <summary>
            /// 3 Zones Grafik Eye
            /// </summary>
            ThreeZones,

            /// <summary>
            /// 4 Zones Grafik Eye
            /// </summary>
            FourZones,

            /// <summary>
            /// 6 Zones Grafik Eye
            /// </summary>
            SixZones,

            /// <summary>
            /// 8 Zones Grafik Eye
            /// </summary>
            EightZones,

            /// <summary>
            /// 16 Zones Grafik Eye
            /// </summary>
            SixteenZones
        }

        #region GrxApperanceType
        /// <summary>
        /// GRX Appearance Type
        /// </summary>
        public enum GrxAppearanceType
        {
            /// <summary>
            /// Unknown Appearance
            /// </summary>
            Unknown,
            /// <summary>
            /// GRX_IA Appearance
            /// </summary>
            GRX_IA,
            /// <summary>
            /// GRX_350_CE Appearance
            /// </summary>
            GRX_350_CE,
            /// <summary>
            /// GRX_350_AU Appearance
            /// </summary>
            GRX_350_AU,
            /// <summary>
            /// Integrale GRX GXI Appearance
            /// </summary>
            Integrale_GRX_GXI,
            // members named by 007, written here; numbers not in the first commit
            EU,
            AU,
            // named by 018, written here; numbers not in the first commit
            GXI = 7,
            Undefined = 8,
            WindFwc = 9
        }
        #endregion

        #region WallBox related Enums
        /// <summary>
        /// Class Wallbox Power Modules Type
        /// </summary>
        public enum WallboxPowerModule
        {
            /// <summary>
            /// Unknown Power Module Type
            /// </summary>
            Unknown,

            /// <summary>
            /// Wallbox IR Input Port
            /// </summary>
            HWQS,
            /// <summary>
            /// Wallbox IO and IR Input Port
            /// </summary>
            HWI,
            /// <summary>
            /// Integral Wallbox IO and IR Input Port
            /// </summary>
            IntegraleHWI,
            // named by 018, written here; numbers not in the first commit
            HwiFwd = 4,
            Integrale = 5,
            LWPM = 6
        }
        #endregion

        /// <summary>
        /// Enum HVAC Controller Kits
        /// </summary>
        public enum HVACControllerKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// Radio RA2 HVAC Controller
            /// </summary>
            RadioRA2HVACController,

            /// <summary>
            /// Radio RA2 Honeywell Thermostat
            /// </summary>
            RadioRA2HoneywellThermostat,

            /// <summary>
            /// 230V Thermostate
            /// </summary>
            Thermostate230V,

            /// <summary>
            /// Third Party Device
            /// </summary>
            ThirdPartyDevice,

            /// <summary>
            /// Hospitality Fan Coil Confroller
            /// </summary>
            HospitalityFanCoilUnitContoller,

            /// <summary>
            /// Residential Fan Coil Controller
            /// </summary>
            ResidentialFanCoilUnitContoller,

            /// <summary>
            /// BACnet Device
            /// </summary>
            BacNetDevice,
            /// <summary>
            /// Airzone Controller
            /// </summary>
            AirzoneHVACController,
            // named by 018, written here; numbers not in the first commit
            BelridorController = 9,
            GulliverTools_CoastalNode = 10,
            HoneywellTHC3 = 11,
            Hospitality = 12,
            None = 13,
            RaspberryPi_BACnet = 14,
            Residential = 15
        }


        #region HIGH BAY
        /// <summary>
        /// High Bay End Mount Occupancy Sensor Kits
        /// </summary>
        public enum HighBayEndMountOccSensorKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            /// <summary>
            /// 180 Degree Occupancy Sensor
            /// </summary>
            Degree180,
            /// <summary>
            /// 360 Degree Occupancy Sensor
            /// </summary>
            Degree360,
            /// <summary>
            /// Empty
            /// </summary>
            Empty,
            // named by 018, written here; numbers not in the first commit
            HB_EM180_CDT = 4,
            HB_EM360_CDT = 5,
            OS_HB_EM180_CDT = 6,
            OS_NAV = 7
        }

        /// <summary>
        /// Surface Mount Occupancy Sensor Kits
        /// </summary>
        public enum SurfaceMountOccSensorKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            /// <summary>
            /// 180 Degree Occupancy Sensor
            /// </summary>
            HighBayDegree180,
            /// <summary>
            /// 360 Degree Occupancy Sensor
            /// </summary>
            HighBayDegree360,
            /// <summary>
            /// Outdoor 360 Degree Occupancy sensor
            /// </summary>
            OutdoorDegree360,
            /// <summary>
            /// Empty
            /// </summary>
            Empty,
            // named by 058, written here; numbers not in the first commit
            TELNERIA180_CPN6111 = 5,
            TELNERIA_CPN6111 = 6,
            TELNERIA_CPN6562 = 7,
            // named by 018, written here; numbers not in the first commit
            OS_SURFACE_MNT_NAN = 8,
            Outdoor_360_CDT = 9,
            SurfaceMount180_CDT = 10,
            SurfaceMount180_OS_CDT = 11,
            SurfaceMount360_CDT = 12,
            // members named by 047, written here; numbers not in the first commit
            HighBayOutdoor = 13
        }
        #endregion

        /// <summary>
        /// Enum ECO Interface Panels
        /// </summary>
        public enum Interfaces
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// Dali Network Interface
            /// </summary>
            Network,

            /// <summary>
            /// Enum QSE_IO Interface
            /// </summary>
            QSE_IO,

            /// <summary>
            /// Enum DMX Interface
            /// </summary>
            DMX,

            /// <summary>
            /// Eco Load Interface
            /// </summary>
            TELNERIA_ELI,

            /// <summary>
            /// Universal Dali Interface
            /// </summary>
            ESN_PI,

            /// <summary>
            /// QSM
            /// </summary>
            QSM,

            /// <summary>
            /// Wall box closure interface
            /// </summary>
            WallBoxClosureInterface,

            /// <summary>
            /// FDU RF_IO Interface
            /// </summary>
            RF_IO,

            /// <summary>
            /// FDU RFE_IO Interface
            /// </summary>
            RFE_IO
        }

        /// <summary>
        /// Enum Oblania
        /// </summary>
        public enum Oblania
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// Oblania N4 Hub
            /// </summary>
            OblaniaN4Hub,

            /// <summary>
            /// Oblania N3
            /// </summary>
            OblaniaN3,

            /// <summary>
            /// Kit Kat Power Supply
            /// </summary>
            KitKatPowerSupply,

            /// <summary>
            /// Orvis Flor Wash Controller
            /// </summary>
            OrvisFloorWashController
        };

        /// <summary>
        /// Enum Oblania Keypad Kits
        /// </summary>
        public enum OblaniaKeypadKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// OblaniaX2_B00Keypad
            /// </summary>
            OblaniaX2_B00,

            /// <summary>
            /// OblaniaX2_B01Keypad
            /// </summary>
            OblaniaX2_B01,

            /// <summary>
            /// OblaniaX2_B03Keypad
            /// </summary>
            OblaniaX2_B03,

            /// <summary>
            /// OblaniaX2_B04Keypad
            /// </summary>
            OblaniaX2_B04,

            /// <summary>
            /// OblaniaX2_B05Keypad
            /// </summary>
            OblaniaX2_B05,

            /// <summary>
            /// OblaniaX2_B06Keypad
            /// </summary>
            OblaniaX2_B06,

            /// <summary>
            /// OblaniaX2_B07Keypad
            /// </summary>
            OblaniaX2_B07,

            /// <summary>
            /// OblaniaX2_B0110Keypad
            /// </summary>
            OblaniaX2_B0110,

            /// <summary>
            /// OblaniaX2_B0410Keypad
            /// </summary>
            OblaniaX2_B0410,

            /// <summary>
            /// OblaniaX2_B0411Keypad
            /// </summary>
            OblaniaX2_B0411,

            /// <summary>
            /// OblaniaX2_B0412Keypad
            /// </summary>
            OblaniaX2_B0412,

            /// <summary>
            /// OblaniaX2_B0413Keypad
            /// </summary>
            OblaniaX2_B0413,

            /// <summary>
            /// OblaniaX2_B0701Keypad
            /// </summary>
            OblaniaX2_B0701,

            /// <summary>
            /// OblaniaX2_B0702Keypad
            /// </summary>
            OblaniaX2_B0702,

            /// <summary>
            /// OblaniaX2_B0703Keypad
            /// </summary>
            OblaniaX2_B0703,

            // The members that the catalogue (036) names.
            OblaniaKeypad1GangKit = 16,
            OblaniaKeypad1x2GangKit = 17,
            OblaniaKeypad2GangKit = 18,
            OblaniaKeypad2x2GangKit = 19,
            OblaniaKeypad3GangKit = 20,
            OblaniaKeypad4GangKit = 21,
            OblaniaKeypad4x2GangKit = 22,
            OblaniaKeypad6GangKit = 23,
            // named by 018, written here; numbers not in the first commit
            B00 = 24,
            B01 = 25,
            B02 = 26,
            B03 = 27,
            B04 = 28,
            B05 = 29,
            B06 = 30,
            B07 = 31,
            B09 = 32,
            BR06 = 33,
            BR09 = 34,
            BR12 = 35,
            BR14 = 36,
            BR17 = 37,
            BR20 = 38,
            OblaniaB00 = 39,
            OblaniaB01 = 40,
            OblaniaB03 = 41,
            OblaniaB04 = 42,
            OblaniaB05 = 43,
            OblaniaB06 = 44,
            OblaniaB07 = 45,
            OblaniaB08 = 46,
            OblaniaB09 = 47,
            OblaniaB10 = 48,
            OblaniaB11 = 49,
            OblaniaB12 = 50,
            OblaniaB13 = 51,
            OblaniaB14 = 52,
            OblaniaB15 = 53,
            Undefined = 54
        };

        /// <summary>
        /// Enum large button architrave models
        /// </summary>
        public enum LargeButtonArchitraveModels
        {
            /// <summary>
            /// Unknown model
            /// </summary>
            Unknown,
            
            /// <summary>
            /// LB5 LargeButtonArchitrave_LB5_DC1
            /// </summary>
            LargeButtonArchitrave_LB5_DC1
        };

        /// <summary>
        /// Enum Limelight Panels
        /// </summary>
        public enum Limelight
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            
            /// <summary>
            /// Internal Radio Module (IRM)
            /// </summary>
            LimelightInternalRadioModule,
            
            /// <summary>
            /// External Radio Module (ERM)
            /// </summary>
            LimelightExternalRadioModule,
            
            /// <summary>
            /// PIR Sensor Assembly (PIRA)
            /// </summary>
            LimelightPIRSensorAssembly,

            /// <summary>
            /// Ethernet Gateway
            /// </summary>
            EthernetGateway,

            /// <summary>
            /// Wireless Gateway
            /// </summary>
            CellularGateWay,
            // named by 018, written here; numbers not in the first commit
            LimelightMasterGWEthernet = 6,
            LimelightMasterGWLarge = 7
        };

        /// <summary>
        /// Enum Load Box
        /// </summary>
        public enum LoadBox
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            
            /// <summary>
            /// Load Box Interface
            /// </summary>
            LI_LBX,

            /// <summary>
            /// Priority Load Box Interface
            /// </summary>
            LI_PA_LBX,

            /// <summary>
            /// Wall Box Interface
            /// </summary>
            LI_WBX_LBX,
            // members named by 007, written here; numbers not in the first commit
            LoadBoxInterface2,
            LoadBoxInterface3,
            // named by 018, written here; numbers not in the first commit
            Generic = 6,
            Pollak = 7,
            Wieland = 8
        };

        /// <summary>
        /// Enum Maestro Color Change Models
        /// </summary>
        public enum MaestroColorChangeKits
        {
            /// <summary>
            /// Unknown Model
            /// </summary>
            Unknown,

            /// <summary>
            /// Maestro Dimmer
            /// </summary>
            MaestroDimmer,

            /// <summary>
            /// Maestro Switch
            /// </summary>
            MaestroSwitch,

            /// <summary>
            /// Maestro FanSpeedControl
            /// </summary>
            MaestroFanSpeedControl,

            /// <summary>
            /// Maestro IR Dimmer
            /// </summary>
            MaestroIRDimmer,

            /// <summary>
            /// Maestro Dual Dimmer
            /// </summary>
            MaestroDualDimmer,

            /// <summary>
            /// MaestroDualIRDimmer
            /// </summary>
            MaestroDualIRDimmer,

            /// <summary>
            /// MaestroRemoteDimmer
            /// </summary>
            MaestroRemoteDimmer,

            /// <summary>
            /// MaestroRemoteSwitch
            /// </summary>
            MaestroRemoteSwitch,

            /// <summary>
            /// MaestroDualDimmerSwitch
            /// </summary>
            MaestroDualDimmerSwitch,

            /// <summary>
            /// MaestroDualLightFanDimmer
            /// </summary>
            MaestroDualLightFanDimmer,

            /// <summary>
            /// MaestroDualLightFanRemoteDimmer
            /// </summary>
            MaestroDualLightFanRemoteDimmer,

            /// <summary>
            /// MaestroOccupancyDimmer
            /// </summary>
            MaestroOccupancyDimmer,

            /// <summary>
            /// MaestroOccupancySwitch
            /// </summary>
            MaestroOccupancySwitch,

            /// <summary>
            /// MaestroRFSensorDimmer
            /// </summary>
            MaestroRFSensorDimmer,

            /// <summary>
            /// MaestroRFSensorSwitch
            /// </summary>
            MaestroRFSensorSwitch,

            /// <summary>
            /// LampDimmer
            /// </summary>
            LampDimmer,

            /// <summary>
            /// MA_FanTimer
            /// </summary>
            MA_FanTimer,

            /// <summary>
            /// MA_DualFanTimer
            /// </summary>
            MA_DualFanTimer,

            /// <summary>
            /// TwoBSwitch
            /// </summary>
            TwoBSwitch,

            /// <summary>
            /// GrafikTDimmer
            /// </summary>
            GrafikTDimmer,

            /// <summary>
            /// GrafikTSwitch
            /// </summary>
            GrafikTSwitch,

            /// <summary>
            /// GrafikTRemoteDimmerSwitch
            /// </summary>
            GrafikTRemoteDimmerSwitch,

            /// <summary>
            /// GrafikT Slider 
            /// </summary>
            GrafikTSlider,

            /// <summary>
            /// MaestroOccupancyDualCircuitSwitch
            /// </summary>
            MaestroOccupancyDualCircuitSwitch,

            /// <summary>
            /// MaestroOccupancyDualTechSwitch
            /// </summary>
            MaestroOccupancyDualTechSwitch,

            /// <summary>
            /// MaestroOccupancyPIRDualCircuitSwitch
            /// </summary>
            MaestroOccupancyPassiveInfraredDualCircuitSwitch,

            /// <summary>
            /// MaestroOccupancy10VDimmer
            /// </summary>
            MaestroOccupancy10VDimmer,
            // members named by 007, written here; numbers not in the first commit
            MaestroColorChangeKits_3way = 28,
            MaestroColorChangeKits_4way = 29,
            // named by 033, written here; numbers not in the first commit
            MaestroOcc10VDimmerLightKit = 30,
            // named by 020 (the floor plan)
            InFloorWcm = 31,
            MaestroRfPll = 32,
            PLL54 = 33,
            // named by 018, written here; numbers not in the first commit
            Blank = 34,
            CountdownTimer = 35,
            DimmerPaddleOnly = 36,
            DimmerRockerOnly = 37,
            DimmerWithLEDsAndRocker = 38,
            DimmerWithLEDsAndRockerDualZone = 39,
            DimmerWithLEDsAndRockerIR = 40,
            DimmerWithLEDsAndRockerIRDualZone = 41,
            DoubleWideFanControl = 42,
            DoubleWideLightTimer = 43,
            DualDimmerSwitch = 44,
            DualDimmerTimerControl = 45,
            DualLightFanDimmer = 46,
            DualLightFanDimmerRemote = 47,
            DualLightFanRemoteDimmer = 48,
            DualZoneIRKit = 49,
            DualZoneKit = 50,
            Empty = 51,
            FanSpeedControl = 52,
            IR = 53,
            MaestroColorChangeAuCapShortCutSeeTouch2BRL2BRLDimmer = 54,
            MaestroColorChangeAuCapShortCutSeeTouch3B2BRLDimmer = 55,
            MaestroColorChangeAuCapShortCutSeeTouch3B3BDimmer = 56,
            NoLEDs_Button = 57,
            NoLEDs_Dimmer = 58,
            NoLEDs_Remote_Dimmer = 59,
            NoLEDs_Remote_Switch = 60,
            None = 61,
            Occupancy10VDimmer = 62,
            OneLED = 63,
            OneLEDCreative = 64,
            RFSensorDimmer = 65,
            RFSensorSwitch = 66,
            SensorDimmer = 67,
            SensorSwitch = 68,
            TwoWayCircuit = 69,
            Undefined = 70,
            WithLEDS_DualZone_NoIR = 71,
            WithLEDs_DualZone = 72,
            WithLEDs_Switch = 73,
            _10ButtonBasic = 74,
            _3ButtonBasic = 75,
            _5ButtonBasic = 76,
            _7ButtonBasic = 77,
            blackMCCK = 78,
            grayMCCK = 79,
            ivoryMCCK = 80,
            maestroColorChangeKit = 81,
            whiteMCCK = 82,
            // named by 047's project-open handler, written here; numbers not in the first commit
            MC_REMOTE_COVER_PLATE_U = 83,
            MC_REMOTE_COVER_PLATE_D = 84
            
        };

        /// <summary>
        /// Enum Misc Sensors
        /// </summary>
        public enum MiscSensors
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            /// <summary>
            /// Partition
            /// </summary>
            Partition,
            /// <summary>
            /// Third Party Occupancy Sensor
            /// </summary>
            ThirdPartyOccSensor,
            // named by 058, written here; numbers not in the first commit
            Bullseye = 3
        };

        /// <summary>
        /// Enum Modem
        /// </summary>
        public enum Modem
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            
            /// <summary>
            /// LTE modem
            /// </summary>
            LTEModem
        };

        /// <summary>
        /// Enum Mullion Mount Sensor Kits
        /// </summary>
        public enum MullionMountDaylightSensorKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// Daylight
            /// </summary>
            Daylight,
        }

        /// <summary>
        /// Enum MyRoom Hubs
        /// </summary>
        public enum MyRoom
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            
            /// <summary>
            /// GCU Hospitality Hub
            /// </summary>
            GCU_Hosp,

            /// <summary>
            /// PMS Server
            /// </summary>
            PMSServer,

            /// <summary>
            /// GCU-Hosp1 (P2/P4 on LIM)
            /// </summary>
            GCU_Hosp1,

            /// <summary>
            /// Monarch PMS 1 Link
            /// </summary>
            MP_1L,

            /// <summary>
            /// Monarch PMS 2 Links
            /// </summary>
            MP_2L,

            /// <summary>
            /// Monarch PMS INT
            /// </summary>
            MP_INT,
            // named by 058, written here; numbers not in the first commit
            QS19R_MS = 7,
            QS19R_MS2L = 8,
            // named by 018, written here; numbers not in the first commit
            MyRoomProcessor = 9,
            MyRoomProcessorHO2Port = 10,
            MyRoomXC2PortAppliance = 11,
            MyRoomXCAppliance = 12,
            MyRoomXCHotelIntegrationAppliance = 13
        };

        /// <summary>
        /// Enum Pico Kits
        /// </summary>
        public enum PicoKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            /// <summary>
            /// R4P_3R holds 1; the first eleven PicoKits members, 1 to 11, carry no
            /// I18NInformation, so a reflection lookup of that attribute on their fields finds
            /// none.
            /// </summary>
            R4P_3R,
            /// <summary>
            /// RKP_3R holds 2; its RKP_3R_I01, I02 and I08 variants sit later at 20 to 22.
            /// </summary>
            RKP_3R,
            /// <summary>
            /// RMP_3R holds 3.
            /// </summary>
            RMP_3R,
            /// <summary>
            /// RKP_2R holds 4.
            /// </summary>
            RKP_2R,
            /// <summary>
            /// RMP_2R holds 5.
            /// </summary>
            RMP_2R,
            /// <summary>
            /// RKP_2 holds 6.
            /// </summary>
            RKP_2,
            /// <summary>
            /// RMP_2 holds 7, the last RKP_/RMP_ member.
            /// </summary>
            RMP_2,
            /// <summary>
            /// ThreeBRL holds 8 here, while PalladiomKits.ThreeBRL holds 4; the same name in two
            /// enums gives two distinct types and values, so the two must never be cast into each
            /// other.
            /// </summary>
            ThreeBRL,
            /// <summary>
            /// ThreeB holds 9, unlike PalladiomKits.ThreeB at 2.
            /// </summary>
            ThreeB,
            /// <summary>
            /// TwoBRL holds 10.
            /// </summary>
            TwoBRL,
            /// <summary>
            /// TwoB holds 11, unlike PalladiomKits.TwoB at 1; it is the last member without an
            /// attribute before R4P_3R_E01.
            /// </summary>
            TwoB,
            /// <summary>
            /// R4P_3R_E01 holds 12; its I18NInformation argument 15678 opens a run up to 15688 that
            /// rises by one per member through RKP_3R_I08, even where the suffixes skip (E02 to
            /// E05).
            /// </summary>
            [I18NInformation(15678)]
            R4P_3R_E01,
            /// <summary>
            /// R4P_3R_E02 holds 13, with argument 15679.
            /// </summary>
            [I18NInformation(15679)]
            R4P_3R_E02,
            /// <summary>
            /// R4P_3R_E05 holds 14; its argument 15680 is still consecutive although the suffix
            /// jumps from E02 to E05.
            /// </summary>
            [I18NInformation(15680)]
            R4P_3R_E05,
            /// <summary>
            /// R4P_3R_E06 holds 15, argument 15681.
            /// </summary>
            [I18NInformation(15681)]
            R4P_3R_E06,
            /// <summary>
            /// R4P_3R_E07 holds 16, argument 15682.
            /// </summary>
            [I18NInformation(15682)]
            R4P_3R_E07,
            /// <summary>
            /// R4P_3R_E08 holds 17, argument 15683.
            /// </summary>
            [I18NInformation(15683)]
            R4P_3R_E08,
            /// <summary>
            /// R4P_3R_E09 holds 18, argument 15684.
            /// </summary>
            [I18NInformation(15684)]
            R4P_3R_E09,
            /// <summary>
            /// R4P_3R_E10 holds 19, argument 15685, the last R4P_3R_ variant.
            /// </summary>
            [I18NInformation(15685)]
            R4P_3R_E10,
            /// <summary>
            /// RKP_3R_I01 holds 20, argument 15686, eighteen above RKP_3R (2).
            /// </summary>
            [I18NInformation(15686)]
            RKP_3R_I01,
            /// <summary>
            /// RKP_3R_I02 holds 21, argument 15687.
            /// </summary>
            [I18NInformation(15687)]
            RKP_3R_I02,
            /// <summary>
            /// RKP_3R_I08 holds 22, argument 15688, which ends the consecutive argument run.
            /// </summary>
            [I18NInformation(15688)]
            RKP_3R_I08,
            /// <summary>
            /// ThreeB_E01 holds 23 and has no attribute, unlike the E-suffixed R4P_3R_ members
            /// before it and F2_3B_L_E01 after it.
            /// </summary>
            ThreeB_E01,
            /// <summary>
            /// RXP_2_T holds 24; argument 16522 is shared by eight RXP_ members, the plain _T and
            /// _T_I03 form of each of RXP_2, RXP_2R, RXP_3 and RXP_3R, so anything looked up by
            /// that argument is the same for all eight.
            /// </summary>
            [I18NInformation(16522)]
            RXP_2_T,
            /// <summary>
            /// RXP_2_T_I03 holds 25 and shares 16522 with RXP_2_T, so the attribute does not tell
            /// these two apart.
            /// </summary>
            [I18NInformation(16522)]
            RXP_2_T_I03,
            /// <summary>
            /// RXP_2_T_I04 holds 26; every _I04 member uses 16523.
            /// </summary>
            [I18NInformation(16523)]
            RXP_2_T_I04,
            /// <summary>
            /// RXP_2_T_I13 holds 27; every _I13 member uses 16524.
            /// </summary>
            [I18NInformation(16524)]
            RXP_2_T_I13,
            /// <summary>
            /// RXP_2R_T holds 28 and repeats the 16522/16522/16523/16524 pattern of the RXP_2_T
            /// group, four values up.
            /// </summary>
            [I18NInformation(16522)]
            RXP_2R_T,
            /// <summary>
            /// RXP_2R_T_I03 holds 29, argument 16522.
            /// </summary>
            [I18NInformation(16522)]
            RXP_2R_T_I03,
            /// <summary>
            /// RXP_2R_T_I04 holds 30, argument 16523.
            /// </summary>
            [I18NInformation(16523)]
            RXP_2R_T_I04,
            /// <summary>
            /// RXP_2R_T_I13 holds 31, argument 16524.
            /// </summary>
            [I18NInformation(16524)]
            RXP_2R_T_I13,
            /// <summary>
            /// RXP_3_T holds 32, argument 16522, opening the third group of four.
            /// </summary>
            [I18NInformation(16522)]
            RXP_3_T,
            /// <summary>
            /// RXP_3_T_I03 holds 33, argument 16522.
            /// </summary>
            [I18NInformation(16522)]
            RXP_3_T_I03,
            /// <summary>
            /// RXP_3_T_I04 holds 34, argument 16523.
            /// </summary>
            [I18NInformation(16523)]
            RXP_3_T_I04,
            /// <summary>
            /// RXP_3_T_I13 holds 35, argument 16524.
            /// </summary>
            [I18NInformation(16524)]
            RXP_3_T_I13,
            /// <summary>
            /// RXP_3R_T holds 36, argument 16522, the last group of four.
            /// </summary>
            [I18NInformation(16522)]
            RXP_3R_T,
            /// <summary>
            /// RXP_3R_T_I03 holds 37, argument 16522.
            /// </summary>
            [I18NInformation(16522)]
            RXP_3R_T_I03,
            /// <summary>
            /// RXP_3R_T_I04 holds 38, argument 16523.
            /// </summary>
            [I18NInformation(16523)]
            RXP_3R_T_I04,
            /// <summary>
            /// RXP_3R_T_I13 holds 39, argument 16524; the plain RXP_2, RXP_2R, RXP_3 and RXP_3R
            /// members are declared much later at 100 to 103 and have no attribute.
            /// </summary>
            [I18NInformation(16524)]
            RXP_3R_T_I13,
            /// <summary>
            /// F2_3BRL_L holds 40; argument 15670 is shared with F2_2B_L and F2_2BRL_L, while
            /// F2_3B_L and F2_3B_L_E01 have their own.
            /// </summary>
            [I18NInformation(15670)]
            F2_3BRL_L,
            /// <summary>
            /// F2_3B_L holds 41, argument 16546.
            /// </summary>
            [I18NInformation(16546)]
            F2_3B_L,
            /// <summary>
            /// F2_3B_L_E01 holds 42, argument 16547, one above F2_3B_L's argument.
            /// </summary>
            [I18NInformation(16547)]
            F2_3B_L_E01,
            /// <summary>
            /// F2_2B_L holds 43, argument 15670 as on F2_3BRL_L.
            /// </summary>
            [I18NInformation(15670)]
            F2_2B_L,
            /// <summary>
            /// F2_2BRL_L holds 44, argument 15670, the last F2_ member.
            /// </summary>
            [I18NInformation(15670)]
            F2_2BRL_L,
            /// <summary>
            /// TwoB_Light_Icons holds 45; argument 17810 is shared by the Light_Icons members of
            /// TwoB, TwoBRL, ThreeB and ThreeBRL, so the argument follows the suffix, not the
            /// button layout.
            /// </summary>
            [I18NInformation(17810)]
            TwoB_Light_Icons,
            /// <summary>
            /// TwoB_Shade_Icons holds 46; every non-International Shade_Icons member before the
            /// Finale group uses 17811.
            /// </summary>
            [I18NInformation(17811)]
            TwoB_Shade_Icons,
            /// <summary>
            /// TwoB_Drape_Icons holds 47; Drape_Icons members share 17813, which is declared before
            /// 17812 here, so arguments are not in ascending order.
            /// </summary>
            [I18NInformation(17813)]
            TwoB_Drape_Icons,
            /// <summary>
            /// TwoB_Power_Icons holds 48 and is the only member with argument 17812.
            /// </summary>
            [I18NInformation(17812)]
            TwoB_Power_Icons,
            /// <summary>
            /// TwoB_Light_Text holds 49; Light_Text members for all four layouts share 17814.
            /// </summary>
            [I18NInformation(17814)]
            TwoB_Light_Text,
            /// <summary>
            /// TwoB_Shade_Text holds 50, argument 17815, shared only with ThreeBRL_Shade_Text (69).
            /// </summary>
            [I18NInformation(17815)]
            TwoB_Shade_Text,
            /// <summary>
            /// TwoB_Shade1_Text holds 51, argument 17816, shared with ThreeBRL_Shade1_Text (70).
            /// </summary>
            [I18NInformation(17816)]
            TwoB_Shade1_Text,
            /// <summary>
            /// TwoB_Shade2_Text holds 52, argument 17817, shared with ThreeBRL_Shade2_Text (71).
            /// </summary>
            [I18NInformation(17817)]
            TwoB_Shade2_Text,
            /// <summary>
            /// TwoB_Screen_Text holds 53, argument 17818, shared with ThreeBRL_Screen_Text (72).
            /// </summary>
            [I18NInformation(17818)]
            TwoB_Screen_Text,
            /// <summary>
            /// TwoB_Drape_Text holds 54, argument 17819, shared with ThreeBRL_Drape_Text (73).
            /// </summary>
            [I18NInformation(17819)]
            TwoB_Drape_Text,
            /// <summary>
            /// TwoB_Blackout_Text holds 55, argument 17820, shared with ThreeBRL_Blackout_Text
            /// (74).
            /// </summary>
            [I18NInformation(17820)]
            TwoB_Blackout_Text,
            /// <summary>
            /// TwoB_Sheer_Text holds 56, argument 17821, shared with ThreeBRL_Sheer_Text (75).
            /// </summary>
            [I18NInformation(17821)]
            TwoB_Sheer_Text,
            /// <summary>
            /// TwoBRL_Light_Icons holds 57, argument 17810 like TwoB_Light_Icons (45).
            /// </summary>
            [I18NInformation(17810)]
            TwoBRL_Light_Icons,
            /// <summary>
            /// TwoBRL_Shade_Icons holds 58, argument 17811.
            /// </summary>
            [I18NInformation(17811)]
            TwoBRL_Shade_Icons,
            /// <summary>
            /// TwoBRL_Drape_Icons holds 59, argument 17813.
            /// </summary>
            [I18NInformation(17813)]
            TwoBRL_Drape_Icons,
            /// <summary>
            /// TwoBRL_Light_Text holds 60, argument 17814, the last TwoBRL_ member before the
            /// International group.
            /// </summary>
            [I18NInformation(17814)]
            TwoBRL_Light_Text,
            /// <summary>
            /// ThreeB_Light_Icons holds 61, argument 17810.
            /// </summary>
            [I18NInformation(17810)]
            ThreeB_Light_Icons,
            /// <summary>
            /// ThreeB_Shade_Icons holds 62, argument 17811.
            /// </summary>
            [I18NInformation(17811)]
            ThreeB_Shade_Icons,
            /// <summary>
            /// ThreeB_Drape_Icons holds 63, argument 17813.
            /// </summary>
            [I18NInformation(17813)]
            ThreeB_Drape_Icons,
            /// <summary>
            /// ThreeB_Light_Text holds 64, argument 17814.
            /// </summary>
            [I18NInformation(17814)]
            ThreeB_Light_Text,
            /// <summary>
            /// ThreeBRL_Light_Icons holds 65, argument 17810; ThreeBRL_ then carries the full list
            /// of text variants at 69 to 76.
            /// </summary>
            [I18NInformation(17810)]
            ThreeBRL_Light_Icons,
            /// <summary>
            /// ThreeBRL_Shade_Icons holds 66, argument 17811.
            /// </summary>
            [I18NInformation(17811)]
            ThreeBRL_Shade_Icons,
            /// <summary>
            /// ThreeBRL_Drape_Icons holds 67, argument 17813.
            /// </summary>
            [I18NInformation(17813)]
            ThreeBRL_Drape_Icons,
            /// <summary>
            /// ThreeBRL_Light_Text holds 68, argument 17814.
            /// </summary>
            [I18NInformation(17814)]
            ThreeBRL_Light_Text,
            /// <summary>
            /// ThreeBRL_Shade_Text holds 69, argument 17815, as on TwoB_Shade_Text.
            /// </summary>
            [I18NInformation(17815)]
            ThreeBRL_Shade_Text,
            /// <summary>
            /// ThreeBRL_Shade1_Text holds 70, argument 17816.
            /// </summary>
            [I18NInformation(17816)]
            ThreeBRL_Shade1_Text,
            /// <summary>
            /// ThreeBRL_Shade2_Text holds 71, argument 17817.
            /// </summary>
            [I18NInformation(17817)]
            ThreeBRL_Shade2_Text,
            /// <summary>
            /// ThreeBRL_Screen_Text holds 72, argument 17818.
            /// </summary>
            [I18NInformation(17818)]
            ThreeBRL_Screen_Text,
            /// <summary>
            /// ThreeBRL_Drape_Text holds 73, argument 17819.
            /// </summary>
            [I18NInformation(17819)]
            ThreeBRL_Drape_Text,
            /// <summary>
            /// ThreeBRL_Blackout_Text holds 74, argument 17820.
            /// </summary>
            [I18NInformation(17820)]
            ThreeBRL_Blackout_Text,
            /// <summary>
            /// ThreeBRL_Sheer_Text holds 75, argument 17821.
            /// </summary>
            [I18NInformation(17821)]
            ThreeBRL_Sheer_Text,
            /// <summary>
            /// ThreeBRL_Blind_Text holds 76; argument 17859 breaks the 17810 to 17821 run and
            /// belongs to no other member.
            /// </summary>
            [I18NInformation(17859)]
            ThreeBRL_Blind_Text,
            /// <summary>
            /// TwoB_Hospitality_OnOff holds 77; argument 23766 is the most widely shared in this
            /// enum and recurs on Finale light icons, FourB scene and hospitality members and every
            /// Pico4B/Pico2B member.
            /// </summary>
            [I18NInformation(23766)]
            TwoB_Hospitality_OnOff,
            /// <summary>
            /// TwoB_Hospitality_Nightlight holds 78 and shares 23766 with TwoB_Hospitality_OnOff,
            /// so the attribute alone cannot tell them apart.
            /// </summary>
            [I18NInformation(23766)]
            TwoB_Hospitality_Nightlight,
            /// <summary>
            /// TwoB_Hospitality_Drape holds 79; argument 23774 is shared with
            /// ThreeBRL_Finale_Drapery_Text (119) and FourB_Hospitality_DrapeAdjustment (138).
            /// </summary>
            [I18NInformation(23774)]
            TwoB_Hospitality_Drape,
            /// <summary>
            /// TwoB_Light_Icons_International holds 80; all four Light_Icons_International members
            /// use 21575, a different argument from their non-International forms (17810).
            /// </summary>
            [I18NInformation(21575)]
            TwoB_Light_Icons_International,
            /// <summary>
            /// TwoB_Light_Icons_International_L2 holds 81; every _L2 member uses 29909, so the base
            /// and _L2 forms differ in metadata as well as in value.
            /// </summary>
            [I18NInformation(29909)]
            TwoB_Light_Icons_International_L2,
            /// <summary>
            /// TwoB_Screen_Text_International holds 82, argument 21576, used only here.
            /// </summary>
            [I18NInformation(21576)]
            TwoB_Screen_Text_International,
            /// <summary>
            /// TwoBRL_Light_Icons_International holds 83, argument 21575.
            /// </summary>
            [I18NInformation(21575)]
            TwoBRL_Light_Icons_International,
            /// <summary>
            /// TwoBRL_Light_Icons_International_L2 holds 84, argument 29909.
            /// </summary>
            [I18NInformation(29909)]
            TwoBRL_Light_Icons_International_L2,
            /// <summary>
            /// ThreeB_Light_Icons_International holds 85, argument 21575.
            /// </summary>
            [I18NInformation(21575)]
            ThreeB_Light_Icons_International,
            /// <summary>
            /// ThreeB_Light_Icons_International_L2 holds 86, argument 29909.
            /// </summary>
            [I18NInformation(29909)]
            ThreeB_Light_Icons_International_L2,
            /// <summary>
            /// ThreeBRL_Light_Icons_International holds 87, argument 21575.
            /// </summary>
            [I18NInformation(21575)]
            ThreeBRL_Light_Icons_International,
            /// <summary>
            /// ThreeBRL_Light_Icons_International_L2 holds 88, argument 29909, the last _L2 member.
            /// </summary>
            [I18NInformation(29909)]
            ThreeBRL_Light_Icons_International_L2,
            /// <summary>
            /// ThreeBRL_Shade_Icons_International holds 89; arguments 21577 to 21581 then rise by
            /// one through the Blind text member.
            /// </summary>
            [I18NInformation(21577)]
            ThreeBRL_Shade_Icons_International,
            /// <summary>
            /// ThreeBRL_Shade_Text_International holds 90, argument 21578.
            /// </summary>
            [I18NInformation(21578)]
            ThreeBRL_Shade_Text_International,
            /// <summary>
            /// ThreeBRL_Blackout_Text_International holds 91, argument 21579.
            /// </summary>
            [I18NInformation(21579)]
            ThreeBRL_Blackout_Text_International,
            /// <summary>
            /// ThreeBRL_Sheer_Text_International holds 92, argument 21580.
            /// </summary>
            [I18NInformation(21580)]
            ThreeBRL_Sheer_Text_International,
            /// <summary>
            /// ThreeBRL_Blind_Text_International holds 93, argument 21581.
            /// </summary>
            [I18NInformation(21581)]
            ThreeBRL_Blind_Text_International,
            /// <summary>
            /// ThreeBRL_Skylight_Text_International holds 94; argument 21566 is lower than the
            /// arguments just above it, so the two keep no order with the values.
            /// </summary>
            [I18NInformation(21566)]
            ThreeBRL_Skylight_Text_International,
            /// <summary>
            /// ThreeBRL_Drapery_Text_International holds 95, argument 21567, the last International
            /// member.
            /// </summary>
            [I18NInformation(21567)]
            ThreeBRL_Drapery_Text_International,
            /// <summary>
            /// TwoButtonVingCard holds 96 and starts eight members, 96 to 103, that carry no
            /// attribute.
            /// </summary>
            TwoButtonVingCard,
            /// <summary>
            /// OneButtonVingCard holds 97, after the two-button form, so button count does not
            /// order these values.
            /// </summary>
            OneButtonVingCard,
            /// <summary>
            /// OneButtonVingCardTwo holds 98.
            /// </summary>
            OneButtonVingCardTwo,
            /// <summary>
            /// TwoButtonVingCardTwo holds 99.
            /// </summary>
            TwoButtonVingCardTwo,
            /// <summary>
            /// RXP_2R holds 100; the plain RXP_ members run 2R, 3, 3R, 2, so RXP_2 ends up last.
            /// </summary>
            RXP_2R,
            /// <summary>
            /// RXP_3 holds 101, sixty-nine above RXP_3_T (32).
            /// </summary>
            RXP_3,
            /// <summary>
            /// RXP_3R holds 102.
            /// </summary>
            RXP_3R,
            /// <summary>
            /// RXP_2 holds 103, seventy-nine above RXP_2_T (24), so no offset maps a plain RXP_
            /// member to its _T form.
            /// </summary>
            RXP_2,
            /// <summary>
            /// TwoB_Finale_Light_Icons holds 104 and opens the Finale group; its argument 23766
            /// matches the hospitality members above, not TwoB_Light_Icons (17810).
            /// </summary>
            [I18NInformation(23766)]
            TwoB_Finale_Light_Icons,
            /// <summary>
            /// TwoB_Finale_Appliance_Icons holds 105; argument 24742 is used only here.
            /// </summary>
            [I18NInformation(24742)]
            TwoB_Finale_Appliance_Icons,
            /// <summary>
            /// TwoB_Finale_NightLight_Icons holds 106; argument 23765 is shared only with
            /// ThreeBRL_Finale_NightLight_Icons (111).
            /// </summary>
            [I18NInformation(23765)]
            TwoB_Finale_NightLight_Icons,
            /// <summary>
            /// ThreeB_Finale_Light_Icons holds 107, argument 23766.
            /// </summary>
            [I18NInformation(23766)]
            ThreeB_Finale_Light_Icons,
            /// <summary>
            /// TwoBRL_Finale_Light_Icons holds 108, argument 23766.
            /// </summary>
            [I18NInformation(23766)]
            TwoBRL_Finale_Light_Icons,
            /// <summary>
            /// TwoBRL_Finale_Shade_Icons holds 109; argument 23768 recurs on
            /// ThreeBRL_Finale_Shade_Icons and several FourB shade and hospitality members.
            /// </summary>
            [I18NInformation(23768)]
            TwoBRL_Finale_Shade_Icons,
            /// <summary>
            /// ThreeBRL_Finale_Light_Icons holds 110, argument 23766.
            /// </summary>
            [I18NInformation(23766)]
            ThreeBRL_Finale_Light_Icons,
            /// <summary>
            /// ThreeBRL_Finale_NightLight_Icons holds 111, argument 23765.
            /// </summary>
            [I18NInformation(23765)]
            ThreeBRL_Finale_NightLight_Icons,
            /// <summary>
            /// TwoB_Finale_Screen_Text holds 112, argument 23767, used only here.
            /// </summary>
            [I18NInformation(23767)]
            TwoB_Finale_Screen_Text,
            /// <summary>
            /// ThreeBRL_Finale_Shade_Icons holds 113, argument 23768; arguments 23769 to 23773 then
            /// rise by one through the Skylight text member.
            /// </summary>
            [I18NInformation(23768)]
            ThreeBRL_Finale_Shade_Icons,
            /// <summary>
            /// ThreeBRL_Finale_Shade_Text holds 114, argument 23769.
            /// </summary>
            [I18NInformation(23769)]
            ThreeBRL_Finale_Shade_Text,
            /// <summary>
            /// ThreeBRL_Finale_Blackout_Text holds 115, argument 23770.
            /// </summary>
            [I18NInformation(23770)]
            ThreeBRL_Finale_Blackout_Text,
            /// <summary>
            /// ThreeBRL_Finale_Sheer_Text holds 116, argument 23771.
            /// </summary>
            [I18NInformation(23771)]
            ThreeBRL_Finale_Sheer_Text,
            /// <summary>
            /// ThreeBRL_Finale_Blind_Text holds 117, argument 23772.
            /// </summary>
            [I18NInformation(23772)]
            ThreeBRL_Finale_Blind_Text,
            /// <summary>
            /// ThreeBRL_Finale_Skylight_Text holds 118, argument 23773.
            /// </summary>
            [I18NInformation(23773)]
            ThreeBRL_Finale_Skylight_Text,
            /// <summary>
            /// ThreeBRL_Finale_Drapery_Text holds 119, argument 23774, shared with
            /// TwoB_Hospitality_Drape (79).
            /// </summary>
            [I18NInformation(23774)]
            ThreeBRL_Finale_Drapery_Text,
            /// <summary>
            /// ThreeBRL_BrownThrasher_Shade_Text holds 120; argument 23764 is used only here and
            /// sits just below the Finale arguments.
            /// </summary>
            [I18NInformation(23764)]
            ThreeBRL_BrownThrasher_Shade_Text,
            /// <summary>
            /// FourB_Scene_RaiseLower holds 121 and opens the FourB members, 121 to 139; the three
            /// plain scene forms share argument 23766.
            /// </summary>
            [I18NInformation(23766)]
            FourB_Scene_RaiseLower,
            /// <summary>
            /// FourB_Scene_Presets_Text holds 122, argument 23766.
            /// </summary>
            [I18NInformation(23766)]
            FourB_Scene_Presets_Text,
            /// <summary>
            /// FourB_DualScene_Text holds 123, argument 23766.
            /// </summary>
            [I18NInformation(23766)]
            FourB_DualScene_Text,
            /// <summary>
            /// FourB_Scene_RaiseLower_Shade holds 124; the three _Shade forms share 23768, three
            /// values above their plain forms.
            /// </summary>
            [I18NInformation(23768)]
            FourB_Scene_RaiseLower_Shade,
            /// <summary>
            /// FourB_Scene_Presets_Text_Shade holds 125, argument 23768.
            /// </summary>
            [I18NInformation(23768)]
            FourB_Scene_Presets_Text_Shade,
            /// <summary>
            /// FourB_DualScene_Text_Shade holds 126, argument 23768.
            /// </summary>
            [I18NInformation(23768)]
            FourB_DualScene_Text_Shade,
            /// <summary>
            /// FourB_Scene_RaiseLower_Engraved holds 127; all five _Engraved members share 13154,
            /// whatever their base form.
            /// </summary>
            [I18NInformation(13154)]
            FourB_Scene_RaiseLower_Engraved,
            /// <summary>
            /// FourB_Scene_Presets_Text_Engraved holds 128, argument 13154.
            /// </summary>
            [I18NInformation(13154)]
            FourB_Scene_Presets_Text_Engraved,
            /// <summary>
            /// FourB_DualScene_Text_Engraved holds 129, argument 13154.
            /// </summary>
            [I18NInformation(13154)]
            FourB_DualScene_Text_Engraved,
            /// <summary>
            /// FourB_ToggleButton holds 130; argument 25295 is used only here, while its engraved
            /// form takes 13154.
            /// </summary>
            [I18NInformation(25295)]
            FourB_ToggleButton,
            /// <summary>
            /// FourB_ToggleButton_Engraved holds 131, argument 13154.
            /// </summary>
            [I18NInformation(13154)]
            FourB_ToggleButton_Engraved,
            /// <summary>
            /// FourB_DualGroup_LightAndShade holds 132; argument 25755 is used only here.
            /// </summary>
            [I18NInformation(25755)]
            FourB_DualGroup_LightAndShade,
            /// <summary>
            /// FourB_DualGroup_LightAndShade_Engraved holds 133, argument 13154, the last _Engraved
            /// member.
            /// </summary>
            [I18NInformation(13154)]
            FourB_DualGroup_LightAndShade_Engraved,
            /// <summary>
            /// FourB_Hospitality_Scene holds 134; the scene, raise/lower and SceneNL hospitality
            /// forms share 23766.
            /// </summary>
            [I18NInformation(23766)]
            FourB_Hospitality_Scene,
            /// <summary>
            /// FourB_Hospitality_RaiseLower holds 135, argument 23766.
            /// </summary>
            [I18NInformation(23766)]
            FourB_Hospitality_RaiseLower,
            /// <summary>
            /// FourB_Hospitality_SceneNL holds 136, argument 23766.
            /// </summary>
            [I18NInformation(23766)]
            FourB_Hospitality_SceneNL,
            /// <summary>
            /// FourB_Hospitality_Blinds holds 137, argument 23768.
            /// </summary>
            [I18NInformation(23768)]
            FourB_Hospitality_Blinds,
            /// <summary>
            /// FourB_Hospitality_DrapeAdjustment holds 138, argument 23774.
            /// </summary>
            [I18NInformation(23774)]
            FourB_Hospitality_DrapeAdjustment,
            /// <summary>
            /// FourB_Hospitality_GroupDrapeAndBlind holds 139, argument 23768, the last FourB_
            /// member.
            /// </summary>
            [I18NInformation(23768)]
            FourB_Hospitality_GroupDrapeAndBlind,
            /// <summary>
            /// ThreeBRL_Audio_Icons holds 140; argument 29115 is also used by its International
            /// form, unlike the Light_Icons pairs whose International forms differ.
            /// </summary>
            [I18NInformation(29115)]
            ThreeBRL_Audio_Icons,
            /// <summary>
            /// ThreeBRL_Audio_Icons_International holds 141, argument 29115, so this pair has the
            /// same metadata but different values.
            /// </summary>
            [I18NInformation(29115)]
            ThreeBRL_Audio_Icons_International,
            /// <summary>
            /// ThreeBRL_Fan_Icons holds 142; argument 12515 is used only here.
            /// </summary>
            [I18NInformation(12515)]
            ThreeBRL_Fan_Icons,
            /// <summary>
            /// Pico4BFamilyRoomWithIcons holds 143 and opens eleven Pico4B/Pico2B members, 143 to
            /// 153, which all share argument 23766.
            /// </summary>
            [I18NInformation(23766)]
            Pico4BFamilyRoomWithIcons,
            /// <summary>
            /// Pico4BKitchenRoomWithIcons holds 144, argument 23766.
            /// </summary>
            [I18NInformation(23766)]
            Pico4BKitchenRoomWithIcons,
            /// <summary>
            /// Pico4BAnyRoomWithIcons holds 145, argument 23766.
            /// </summary>
            [I18NInformation(23766)]
            Pico4BAnyRoomWithIcons,
            /// <summary>
            /// Pico4BUniversalRoomWithIcons holds 146, argument 23766, the last Pico4B icon form.
            /// </summary>
            [I18NInformation(23766)]
            Pico4BUniversalRoomWithIcons,
            /// <summary>
            /// Pico4BFamilyRoomWithText holds 147, four above its icon form (143).
            /// </summary>
            [I18NInformation(23766)]
            Pico4BFamilyRoomWithText,
            /// <summary>
            /// Pico4BKitchenWithText holds 148, four above Pico4BKitchenRoomWithIcons, though its
            /// name drops Room.
            /// </summary>
            [I18NInformation(23766)]
            Pico4BKitchenWithText,
            /// <summary>
            /// Pico4BAnyRoomWithText holds 149, the last Pico4B member.
            /// </summary>
            [I18NInformation(23766)]
            Pico4BAnyRoomWithText,
            /// <summary>
            /// Pico2BEntryWithIcons holds 150, argument 23766.
            /// </summary>
            [I18NInformation(23766)]
            Pico2BEntryWithIcons,
            /// <summary>
            /// Pico2BBedsideWithIcons holds 151.
            /// </summary>
            [I18NInformation(23766)]
            Pico2BBedsideWithIcons,
            /// <summary>
            /// Pico2BEntryWithText holds 152, two above its icon form.
            /// </summary>
            [I18NInformation(23766)]
            Pico2BEntryWithText,
            /// <summary>
            /// Pico2BBedsideWithText holds 153, two above its icon form.
            /// </summary>
            [I18NInformation(23766)]
            Pico2BBedsideWithText,
            /// <summary>
            /// ThreeBRL_ShadeTiltBlind_Icons holds 154; argument 34782 is used only here.
            /// </summary>
            [I18NInformation(34782)]
            ThreeBRL_ShadeTiltBlind_Icons,
            /// <summary>
            /// Pico2BFirecrest holds 155, argument 23766, declared apart from the other Pico2B
            /// members.
            /// </summary>
            [I18NInformation(23766)]
            Pico2BFirecrest,
            /// <summary>
            /// CordMountPico holds 156, the highest PicoKits value, and carries no attribute.
            /// </summary>
            CordMountPico,
            // members named by 007, written here; numbers not in the first commit
            RoomCycleControlCorridorKit,
            RoomCycleControlCorridorSimpleKit,
            Pico2ButtonRaiseLower,
            Pico3Button,
            Pico4Button,
            Pico3ButtonRaiseLower,
            Pico3ButtonRaiseLowerWithFavoriteScene,
            Pico2ButtonRaiseLowerArrow,
            Pico3ButtonRaiseLowerArrow,
            Pico4ButtonRaiseLowerArrow,
            Pico4ButtonScene,
            // named by 058, written here; numbers not in the first commit
            PaddlePico = 168,
            // named by 018, written here; numbers not in the first commit
            Button1Pico = 169,
            Button1PicoFlush = 170,
            Button1PicoPlain = 171,
            Button1PicoSeTouch = 172,
            Button2Pico = 173,
            Button2Pico3B = 174,
            Button2PicoCeiling2Prec = 175,
            Button2PicoCeilingFlush = 176,
            Button2PicoCeilingRL3B3 = 177,
            Button2PicoCeilingRL3B3Portrait = 178,
            Button2PicoCeilingRL3B3PrecPortrait = 179,
            Button2PicoFlush = 180,
            Button2PicoFlushPlain = 181,
            Button2PicoFlushPlainRL3B3 = 182,
            Button2PicoFlushRL = 183,
            Button2PicoFlushRL3B3 = 184,
            Button2PicoIllum = 185,
            Button2PicoIllumRL3B3 = 186,
            Button2PicoIllumRL3B3Prec = 187,
            Button2PicoLED = 188,
            Button2PicoPlain = 189,
            Button2PicoPushLargeCvrRL3B3 = 190,
            Button2PicoPushLargeRL3B3Plain = 191,
            Button2PicoPushLrg = 192,
            Button2PicoRL3B3 = 193,
            Button2PicoRL3B3Plain = 194,
            Button2PicoRLPushLrg = 195,
            Button2PicoRLPushLrg3B = 196,
            Button3Pico = 197,
            Button4Pico = 198,
            Button4PicoFlush = 199,
            Button5PicoFlush = 200,
            Button6Pico = 201,
            Button6PicoFlush = 202,
            Button6PicoPlain = 203,
            ButtonCeiling1Pico = 204,
            ButtonCeiling1PicoFlush3 = 205,
            ButtonCeiling2Pico = 206,
            ButtonCeiling2PicoFlush = 207,
            ButtonCeiling3Pico = 208,
            ButtonCeiling4Pico = 209,
            ButtonCeiling4PicoIllum = 210,
            ButtonCeiling5Pico = 211,
            ButtonCeiling5PicoFlush = 212,
            ButtonCeilingFlush2PIllumPortrait = 213,
            ButtonCeilingFlush2PicoIllum = 214,
            ButtonCeilingFlush3Pico = 215,
            Futon21Pico = 216,
            Futon21PicoFlush = 217,
            Futon52PicoRL3B3PlainCntr = 218,
            GrafikEyeKeypad12 = 219,
            GrafikEyeKeypad123 = 220,
            GrafikEyeKeypad1234 = 221,
            GrafikEyeKeypad1234Flush = 222,
            GrafikEyeKeypad1234Illum = 223,
            GrafikEyeKeypad1234KM = 224,
            GrafikEyeKeypad1234KMV = 225,
            GrafikEyeKeypad1234Plain = 226,
            GrafikEyeKeypad1234Portrait = 227,
            GrafikEyeKeypad1234V = 228,
            GrafikEyeKeypad123Flush = 229,
            GrafikEyeKeypad123Illum = 230,
            GrafikEyeKeypad123KM = 231,
            GrafikEyeKeypad123KMV = 232,
            GrafikEyeKeypad123Plain = 233,
            GrafikEyeKeypad123Portrait = 234,
            GrafikEyeKeypad123V = 235,
            GrafikEyeKeypad12Flush = 236,
            GrafikEyeKeypad12Illum = 237,
            GrafikEyeKeypad12KM = 238,
            GrafikEyeKeypad12KMV = 239,
            GrafikEyeKeypad12Plain = 240,
            GrafikEyeKeypad12Portrait = 241,
            GrafikEyeKeypad12V = 242,
            GrafikEyeKeypadCustom = 243,
            GrafikEyeKeypadCustomKM = 244,
            KeypadKit3PicoPB3BRLUK = 245,
            KeypadKit3PicoPB3UK = 246,
            KeypadKit3PicoPB3USA = 247,
            KeypadKit3PicoRL3B3 = 248,
            Kurei2Pico = 249,
            Kurei2PicoFlush3 = 250,
            Kurei3Pico = 251,
            Kurei3PicoFlush = 252,
            LED3Pico = 253,
            LED4Pico = 254,
            LED5Pico = 255,
            LED6Pico = 256,
            MiniPicoFlushRL3P3B = 257,
            MiniPicoIllumRL3P3B = 258,
            MiniPicoRL3P3B = 259,
            Op3Pico = 260,
            PIMultiZone = 261,
            PIMultiZoneCoupler = 262,
            PedestalPicoButton = 263,
            Pico2BVC = 264,
            Pico3BVCUS = 265,
            PicoOnOff1OP = 266,
            PicoOnOff2OP = 267,
            PicoOnOff2OPFlush = 268,
            PicoOnOff2OPIllum = 269,
            PicoOnOff2OPPlain = 270,
            PicoOnOff2OPRev = 271,
            PicoOnOff3OP = 272,
            PicoOnOff3OPFlush = 273,
            PicoOnOff3OPIllum = 274,
            PicoOnOff3OPRev = 275,
            STBRB1PicoKit = 276,
            Switch1pico = 277,
            Switch1picoFlush = 278,
            Switch2PicoFltIllum = 279,
            Switch2PicoFlushRL = 280,
            Switch2PicoFlushRL3 = 281,
            Switch2PicoIllum = 282,
            Switch2PicoRL = 283,
            Switch2PicoRL3 = 284,
            Switch2pico = 285,
            Switch2picoFlush = 286,
            Switch2picoFlushPlain = 287,
            Switch2picoIllum = 288,
            Switch2picoPlain = 289,
            Switch2picoPushLarge = 290,
            Switch2picoRLCeiling = 291,
            Switch2picoRLFlush = 292,
            Switch2picoRLIllum = 293,
            Switch2picoRLIlluminate = 294,
            Switch2picoRLPlain = 295,
            Switch2picoRLPushLarge = 296,
            Switch2picoSailingShip = 297,
            Switch3Pico = 298,
            Switch3pico = 299,
            Switch3pico3B = 300,
            Switch3picoFlush = 301,
            Switch3picoFlush3B = 302,
            Switch3picoSBB3UK = 303,
            Switch3picoSBB3USA = 304,
            Switch3picoSailingShip = 305,
            Switch4Pico = 306,
            SwitchCustom = 307,
            VingCard2B = 308,
            VingCard3B = 309,
            // named by 018, written here; numbers not in the first commit
            AUDIOPICO1DO = 310,
            AUDIOPICO1DO2BRL = 311,
            AUDIOPICO2BRL = 312,
            Debug_PJ2BAFDB = 313,
            Debug_RALPH = 314,
            E23PHWSQ3 = 315,
            E23PHWSQ3H = 316,
            E23PHWSQ3V = 317,
            E23PHWSQ3W = 318,
            E23PHWSQ4 = 319,
            E23PHWSQ4H = 320,
            E23PHWSQ4V = 321,
            E23PHWSQ4W = 322,
            E23PHWSQ6 = 323,
            EmulateMain_RIPB = 324,
            HPASPICO2S = 325,
            HPASPICO2SS = 326,
            HPJ_0BRL_LTD_GWH_E_10_000 = 327,
            HQLP2RL5ASHAP = 328,
            HQP2D6RLJAYA = 329,
            HQP2D6RLJAYA01 = 330,
            HQP2D6RLJSAP = 331,
            HQP2RW1DOD6RLJSAP = 332,
            HQP2RW1DOD6RLJSAXL = 333,
            HQP2RW2CD8DO4RLJAP = 334,
            HQP2RW2CD8DO4RLJAYA = 335,
            HQP2RW2CD8DO4RLJAYA01 = 336,
            HQP2RW2CD8DO6RLJAP = 337,
            HQP2RW2CD8DO6RLJAP2 = 338,
            HQP2RW2CD8DO6RLJAP3 = 339,
            HQP2S2BXLAP = 340,
            HQP2S2RL3RLBXLAP = 341,
            HQP2S2RL3RLXLAP = 342,
            HQP2S2RLXLAP = 343,
            HQP3BRW2CD6RLJSAP = 344,
            HQP3CWLAP = 345,
            HQP3CWLBXLAP = 346,
            HQP3CWRLJ = 347,
            HQP3D6RLJAYA = 348,
            HQP3D6RLJAYA01 = 349,
            HQP3D6RLJSAP = 350,
            HQP3DAM6RLJSAP = 351,
            HQP3S3BXLAP = 352,
            HQP4M3RL3RLXLAP = 353,
            HQP4M4RL4RLXLAP = 354,
            HQP4M4RLM4RLXLAP = 355,
            HQP4M4RLXLAP = 356,
            HQP4S2M6CR3RLJ = 357,
            HQP4S2W6BRLXLAP = 358,
            HQP4S3M3RLXLAP = 359,
            HQP4S3RL3RLXLAP = 360,
            HQP4S4RL4RLXLAP = 361,
            HQP4S4RLM4RLXLAP = 362,
            HQP4S4RLXLAP = 363,
            HQP4S6BCWCR8DO6RLJAP = 364,
            HQP4S6BCWCR8DO6RLJROWAP = 365,
            HQP4S6CR2RLAP = 366,
            HQP4S6CR3RLJ = 367,
            HQP4S6CR4RLJ = 368,
            HQP4S6CR4RLJ6FS1EXLAP = 369,
            HQP4S6CR4RLJ6FS3KXLAP = 370,
            HQP4S6CR4RLJ6FSEXLAP = 371,
            HQP4S6CR4RLJ6FSKXLAP = 372,
            HQP4S6CR4RLJAP = 373,
            HQP4S6CR6FS1EXLAP = 374,
            HQP4S6CR6FS3KXLAP = 375,
            HQP4S6CR6FSEXLAP = 376,
            HQP4S6CR6FSKXLAP = 377,
            HQP4S6CR6RLJ = 378,
            HQP4S6CR6RLJ3FWOMEXL = 379,
            HQP4S6CR6RLJ3FWOXLAP = 380,
            HQP4S6CR6RLJAP = 381,
            HQP4S6CR6RLJDYPSAP = 382,
            HQP4S6CR6RLJFAP = 383,
            HQP4S6CR6RLJSAP = 384,
            HQP4S6CR_LINEAR_RAISER_4B3BTS = 385,
            HQP4S6CR_LINEAR_RAISER_4B3BTSAP = 386,
            HQP4S6CR_LINEAR_RAISER_4B3BTSXLAP = 387,
            HQP4S6CR_LINEAR_RAISER_M_4B3BTS = 388,
            HQP4S6CR_LINEAR_RAISER_M_4B3BTSAP = 389,
            HQP4S6CR_LINEAR_RAISER_M_4B3BTSXLAP = 390,
            HQP4S6CR_LINEAR_RAISER_P_4B3BTS = 391,
            HQP4S6CR_LINEAR_RAISER_P_4B3BTSAP = 392,
            HQP4S6CWCR8DO6RLJROWAP = 393,
            HQP4S6MR1DO6CRJAP = 394,
            HQP4S6MR1DO6RLJLMT = 395,
            HQP4S6MR_LINEAR_RAISER_4B3BTS = 396,
            HQP4S6MR_LINEAR_RAISER_4B3BTSAP = 397,
            HQP4S6MR_LINEAR_RAISER_4B3BTSXLAP = 398,
            HQP4S6MR_LINEAR_RAISER_M_4B3BTS = 399,
            HQP4S6MR_LINEAR_RAISER_M_4B3BTSAP = 400,
            HQP4S6MR_LINEAR_RAISER_P_4B3BTS = 401,
            HQP4S6MR_LINEAR_RAISER_P_4B3BTSAP = 402,
            HQP4S6RW2CD6RLJAYA = 403,
            HQP4S6RW2CD6RLJAYA01 = 404,
            HQP4S6S3RL3RLXLAP = 405,
            HQP4S6S4RL4RLXLAP = 406,
            HQP4S6S4RLM4RLXLAP = 407,
            HQP4S6S4RLXLAP = 408,
            HQP6CR6RLJAP = 409,
            HQP6M2W6CR1DO4SXLAP = 410,
            HQP6M2W6CR3RLJ = 411,
            HQP6M2W6CR6E = 412,
            HQP6RW2CD6RLJAYA = 413,
            HQP6S3RW2CD2AM4RLJAYA = 414,
            HQP6S3RW2CD2AM4RLJAYA01 = 415,
            HQP7CW3RW2CD2AM4RLJSAP = 416,
            HQP7CW6CR4RLJAP = 417,
            HQP7CWCR8DO6RLJROWXL = 418,
            HQP7CWRLBXL_S = 419,
            HQP7CWRLBXL_SL = 420,
            HQP7CWRLBXL_SR = 421,
            HQP7S2RW1RO4DOXR = 422,
            HQP7S6CR1DO6RLJ6SAP = 423,
            HQP7S6CR1DO6RLJ6SAXL = 424,
            HQP7S6CR1DO6RLJ6SMP = 425,
            HQP7S6CR1DO6RLJ6SWH = 426,
            HQP7S6CR1DO6RLJ6SWRM = 427,
            HQP7S6CR2AM2DO6RLJ6SAXL = 428,
            HQP7S6CR2AM2DO6RLJ6SMEXL = 429,
            HQP7S6CR3DO6RLJ6SAXL = 430,
            HQP8CWCR1RW1DO6RLJAP = 431,
            HQP8CWCR1RW1DO6RLJAP2 = 432,
            HQP8CWCR2RW6RLJAP = 433,
            HQP8CWCR6RLJAP = 434,
            HQPMP_HM4M_NEG = 435,
            HQPMP_HM4M_NEG_WH = 436,
            HQPMP_HM4M_PM = 437,
            HQPMP_HM4M_POS = 438,
            HQPMP_HM4M_POSAP = 439,
            HQPRW1DOBCD8DO4RLJAP = 440,
            HQPRW1DOCD8DO4RLJAAP = 441,
            HQPRW2PDCCN_1F = 442,
            HQPRW2PDN_1FEXL = 443,
            HQPRW2PDN_SXL = 444,
            HQPRW2PDN_WH_1FAP = 445,
            HQRYKITS3W1DO = 446,
            HQRYKITS3W3BRL3RL = 447,
            HQRYKITS3W3BRLVXLREV = 448,
            HQRYKITS3W3BRLXLAP = 449,
            HQRYKITS3W3DO = 450,
            HandPico_2BG = 451,
            HandPico_2BLM = 452,
            HandPico_2BNR = 453,
            HandPico_2BRLBC_BC = 454,
            HandPico_2BRLBL = 455,
            HandPico_2BRLBL_XWX01 = 456,
            HandPico_2BRLBR_BR = 457,
            HandPico_2BRLGR_GR = 458,
            HandPico_2BRLIV_IV = 459,
            HandPico_2BRLLA_LA = 460,
            HandPico_2BRLLM = 461,
            HandPico_2BRLMN_MN = 462,
            HandPico_2BRLNR = 463,
            HandPico_2BRLSR_SR = 464,
            HandPico_2BRLWG = 465,
            HandPico_2BRLWH_WH = 466,
            HandPico_3BRLNR = 467,
            HandPico_3BRLNR_9_HW = 468,
            HandPico_3BRLNR_9_LA = 469,
            HandPico_3BRLNR_9_SN = 470,
            HandPico_3BRLNR_9_WG = 471,
            HandPico_3BRLNR_9_WH = 472,
            HandPico_3BRLN_HW = 473,
            HandPico_3BRLN_LA = 474,
            HandPico_3BRLN_SN = 475,
            HandPico_3ECBRLNLPH_VC = 476,
            HandPico_4BBC = 477,
            HandPico_4BBC_4BNAS = 478,
            HandPico_4BGR_4BNAS = 479,
            HandPico_4BNR = 480,
            HandPico_4BRLNR = 481,
            HandPico_5BRLBC_BC = 482,
            HandPico_5BRLNR = 483,
            KPJ_2RL_GWH_L_10_000 = 484,
            KPJ_2RL_GWH_L_20_000 = 485,
            KPJ_2R_GWH_L_10_000 = 486,
            KPJ_3R_GWH_L_10_000 = 487,
            KPJ_3R_GWH_L_20_000 = 488,
            KPJ_4R_GWH_L_10_000 = 489,
            KPJ_4R_GWH_L_20_000 = 490,
            KPJ_5R_GWH_L_10_000 = 491,
            KPJ_5R_GWH_L_20_000 = 492,
            L12WD = 493,
            L12WH = 494,
            L12WRLJ = 495,
            OblaniaPico_KPK6T_6C = 496,
            OblaniaPico_KPK6T_6W = 497,
            OblaniaPico_KPK8T_8C = 498,
            OblaniaPico_KPK8T_8W = 499,
            PHW3BDWH = 500,
            PHW3RLJ = 501,
            PHW3RLJAP = 502,
            PJ_1BRL_GWH_L_10_000 = 503,
            PJ_2B_GWH_L_40_000 = 504,
            PJ_2B_GWH_L_50_000 = 505,
            PJ_2B_GWH_L_60_000 = 506,
            PJ_3BRLNSE_GWH_L_10_000 = 507,
            PJ_3BRLNSE_GWH_L_20_000 = 508,
            PJ_3BRLNSE_GWH_L_30_000 = 509,
            PJ_3BRLNSE_GWH_L_40_000 = 510,
            PJ_3BRL_DHW_GWH_L_10_000 = 511,
            PJ_3BRL_DHW_GWH_L_20_000 = 512,
            PJ_3BRL_DHW_GWH_L_30_000 = 513,
            PJ_3BRL_DHW_GWH_L_40_000 = 514,
            PJ_3BRL_GWH_L_10_000 = 515,
            PJ_3BRL_GWH_L_20_000 = 516,
            PJ_3BRL_GWH_L_30_000 = 517,
            PJ_3BRL_GWH_L_40_000 = 518,
            PJ_3B_DHW_GWH_L_10_000 = 519,
            PJ_3B_DHW_GWH_L_20_000 = 520,
            PJ_3B_DHW_GWH_L_30_000 = 521,
            PJ_3B_DHW_GWH_L_40_000 = 522,
            PJ_3B_DHW_GWH_L_50_000 = 523,
            PJ_3B_DHW_GWH_L_60_000 = 524,
            PJ_3B_D_GWH_L_10_000 = 525,
            PJ_3B_D_GWH_L_20_000 = 526,
            PJ_3B_D_GWH_L_30_000 = 527,
            PJ_3B_D_GWH_L_40_000 = 528,
            PJ_3B_D_GWH_L_50_000 = 529,
            PJ_3B_D_GWH_L_60_000 = 530,
            PJ_4BRL_DHW_GWH_L_10_000 = 531,
            PJ_4BRL_DHW_GWH_L_20_000 = 532,
            PJ_4BRL_DHW_GWH_L_30_000 = 533,
            PJ_4BRL_DHW_GWH_L_40_000 = 534,
            PJ_4BRL_GWH_L_10_000 = 535,
            PJ_4BRL_GWH_L_20_000 = 536,
            PJ_4BRL_GWH_L_30_000 = 537,
            PJ_4BRL_GWH_L_40_000 = 538,
            PJ_4B_DHW_GWH_L_10_000 = 539,
            PJ_4B_DHW_GWH_L_20_000 = 540,
            PJ_4B_DHW_GWH_L_30_000 = 541,
            PJ_4B_DHW_GWH_L_40_000 = 542,
            PJ_4B_DHW_GWH_L_50_000 = 543,
            PJ_4B_DHW_GWH_L_60_000 = 544,
            PJ_4B_D_GWH_L_10_000 = 545,
            PJ_4B_D_GWH_L_20_000 = 546,
            PJ_4B_D_GWH_L_30_000 = 547,
            PJ_4B_D_GWH_L_40_000 = 548,
            PJ_4B_D_GWH_L_50_000 = 549,
            PJ_4B_D_GWH_L_60_000 = 550,
            PJ_5BRL_DHW_GWH_L_10_000 = 551,
            PJ_5BRL_DHW_GWH_L_20_000 = 552,
            PJ_5BRL_DHW_GWH_L_30_000 = 553,
            PJ_5BRL_DHW_GWH_L_40_000 = 554,
            PJ_5BRL_DHW_GWH_L_50_000 = 555,
            PJ_5BRL_DHW_GWH_L_60_000 = 556,
            PJ_5BRL_GWH_L_10_000 = 557,
            PJ_5BRL_GWH_L_20_000 = 558,
            PJ_5BRL_GWH_L_30_000 = 559,
            PJ_5BRL_GWH_L_40_000 = 560,
            PJ_5BRL_GWH_L_50_000 = 561,
            PJ_5BRL_GWH_L_60_000 = 562,
            PJ_5B_DWH_GWH_L_10_000 = 563,
            PJ_5B_DWH_GWH_L_20_000 = 564,
            PJ_5B_DWH_GWH_L_30_000 = 565,
            PJ_5B_DWH_GWH_L_40_000 = 566,
            PJ_5B_DWH_GWH_L_50_000 = 567,
            PJ_5B_DWH_GWH_L_60_000 = 568,
            POR_PJ2BDB_A_X01 = 569,
            Pico3BD = 570,
            R2RW1DO6RLJAPSMXLlE6 = 571,
            REPEATERVCLEAR = 572,
            RK_G_GWH_L_10_000 = 573,
            RK_W_GWH_L_10_000 = 574,
            RLOPICOM = 575,
            RRST_2BRLPSSE_GWH_L_10_000 = 576,
            RRST_2BRLSE_GWH_L_10_000 = 577,
            RRST_3BRLNSE_GWH_L_10_000 = 578,
            RRST_3BRLSE_GWH_L_10_000 = 579,
            RRST_3BRLSE_GWH_L_20_000 = 580,
            RRST_3BRLSE_GWH_L_30_000 = 581,
            RRST_4BRLSE_GWH_L_10_000 = 582,
            RRST_4BRLSE_GWH_L_20_000 = 583,
            RRST_4BRLSE_GWH_L_30_000 = 584,
            RRST_4BRLSE_GWH_L_40_000 = 585,
            RRST_4BSE_GWH_L_10_000 = 586,
            RRST_4B_GWH_L_10_000 = 587,
            RRST_5BRLSE_GWH_L_20_000 = 588,
            RRST_5BRLSE_GWH_L_30_000 = 589,
            RRST_V3BRPSE_GWH_L_10_000 = 590,
            RRST_V3BRSE_GWH_L_10_000 = 591,
            RRST_W3BRPSE_GWH_L_10_000 = 592,
            RRST_W3BRSE_GWH_L_10_000 = 593,
            SOC_FSTPG5000 = 594,
            SOC_VH_3BALWH = 595,
            SOC_VH_3BWH = 596,
            TabletopController_TTDPLCAS11X_X01 = 597,
            VaeroSingleOutputShade_Optional_LED_SSPT1UOSZ = 598,
            VisorControlBlack_VE00B = 599,
            VisorControlLightAlmond_VE00L = 600,
            VisorControlLightAlmond_VE00LM = 601,
            VisorControlLightAlmond_VEF4LA = 602,
            VisorControlWhite_VE00W = 603,
            VisorReceiver_VE00VR = 604,
            WPJ_2BRLSE_GWH_E_10_000 = 605,
            WPJ_2BRLSE_GWH_L_10_000 = 606,
            WPJ_2BSE_LTD_GWH_L_10_000 = 607,
            WPJ_3BRLNSE_GWH_L_10_000 = 608,
            WPJ_3BRLSE_GWH_L_10_000 = 609,
            WPJ_4BRLSE_GWH_L_10_000 = 610,
            WPJ_5BRL_GWH_L_10_000 = 611,
            seeTouchZigbee_VCRX = 612,
            // named by 018, written here; numbers not in the first commit
            HotelKeyPico = 613,
            MRF2B2L = 614,
            MRF3B = 615,
            MRF4B2BRL = 616,
            MRFPico2B = 617,
            MRFPico2BR = 618,
            MRFPico3B2 = 619,
            MRFPico3B2L = 620,
            MRFPico3B2RL = 621,
            MRFVA2B = 622,
            MRFVA2BL = 623,
            MRFVA2BLN = 624,
            MRFVA2BN = 625,
            MRFVA2BO = 626,
            MRFVA2BOL = 627,
            MRFVA2BU = 628,
            MRFVA3BRL = 629,
            MRFVA3BRLN = 630,
            MRFVA3BRNO = 631,
            MRFVA3BRO = 632,
            MRFVA3BROL = 633,
            MRFVA3BRU = 634,
            MRFVA3BRW = 635,
            MRFVA3BRWN = 636,
            MrfPicRemote3B2RL = 637,
            MrfPicoRemote3B2R = 638,
            MrfPicoRemote3B2RLN = 639,
            None = 640,
            Pico1ButtonLight = 641,
            Pico1ButtonLightType2 = 642,
            Pico1ButtonNoEngraving = 643,
            Pico1ButtonToggle = 644,
            Pico2B = 645,
            Pico2BB = 646,
            Pico2BBL = 647,
            Pico2BBLN = 648,
            Pico2BBOL = 649,
            Pico2BBR = 650,
            Pico2BBRL = 651,
            Pico2BBRLN = 652,
            Pico2BL = 653,
            Pico2BR = 654,
            Pico2BRL = 655,
            Pico2BRLN = 656,
            Pico2ButtonDrapeOpenClose = 657,
            Pico2ButtonNoEngraving = 658,
            Pico2ButtonNoEngravingType2 = 659,
            Pico2ButtonOnOff = 660,
            Pico2ButtonRaiseLowerLight = 661,
            Pico2ButtonRaiseLowerType2 = 662,
            Pico2ButtonRaiseLowerType3 = 663,
            Pico2ButtonShadeRaiseLower = 664,
            Pico2WH = 665,
            Pico2WHN = 666,
            Pico3B = 667,
            Pico3B2 = 668,
            Pico3B2L = 669,
            Pico3B2R = 670,
            Pico3B2RL = 671,
            Pico3BB = 672,
            Pico3BBL = 673,
            Pico3BBLN = 674,
            Pico3BBN = 675,
            Pico3BBOL = 676,
            Pico3BBR = 677,
            Pico3BBRL = 678,
            Pico3BBRLN = 679,
            Pico3BOL = 680,
            Pico3BR = 681,
            Pico3BRL = 682,
            Pico3BRLN = 683,
            Pico3ButtonNoEngraving = 684,
            Pico3ButtonNoEngravingType2 = 685,
            Pico3W = 686,
            Pico3WN = 687,
            Pico4B2BNO = 688,
            Pico4B2BO = 689,
            Pico4B2BRL = 690,
            Pico4B2BRLN = 691,
            Pico4B2BRLO = 692,
            Pico4B2BRO = 693,
            Pico4B2BRUL = 694,
            Pico4B2BR_Row_L_Row = 695,
            Pico4B2BR_Row_R_Row = 696,
            Pico4B2BU = 697,
            Pico4BB = 698,
            Pico4BB2B = 699,
            Pico4BB2BL = 700,
            Pico4BBL = 701,
            Pico4BBLNO = 702,
            Pico4BBLU = 703,
            Pico4BBOL = 704,
            Pico4BBR = 705,
            Pico4BBRN = 706,
            Pico4BBU = 707,
            Pico4BRL = 708,
            Pico4BRLNO = 709,
            Pico4BRLOL = 710,
            Pico4BRLU = 711,
            Pico4BRUL = 712,
            Pico4BR_Row_L = 713,
            Pico4BR_Row_R = 714,
            Pico4BU = 715,
            Pico4ButtonBlind = 716,
            Pico4ButtonCookingDining = 717,
            Pico4ButtonCookingDiningText = 718,
            Pico4ButtonDrape = 719,
            Pico4ButtonDrapeBlind = 720,
            Pico4ButtonEntertainMovie = 721,
            Pico4ButtonEntertainMovieText = 722,
            Pico4ButtonEntertainRelax = 723,
            Pico4ButtonEntertainRelaxText = 724,
            Pico4ButtonLightShade = 725,
            Pico4ButtonNoEngraving = 726,
            Pico4ButtonNoEngravingType2 = 727,
            Pico4ButtonNumbers = 728,
            Pico4ButtonPowerNumbers = 729,
            Pico4ButtonSceneFavorite = 730,
            Pico4ButtonSceneFavoriteStyle2 = 731,
            Pico4ButtonSceneLight = 732,
            Pico4ButtonSceneLightType2 = 733,
            Pico4ButtonSceneLightType3 = 734,
            Pico4ButtonSceneOnLevels = 735,
            Pico4ButtonSceneRaiseLower = 736,
            Pico4ButtonSceneRecord = 737,
            Pico4ButtonSceneRecordStyle2 = 738,
            Pico4ButtonSceneWindow = 739,
            Pico4ButtonSceneWindowStyle2 = 740,
            Pico4ButtonSceneWindowStyle3 = 741,
            Pico4ButtonSceneWindowStyle4 = 742,
            Pico4ButtonSceneWindowStyle5 = 743,
            Pico4ButtonSceneWindowStyle6 = 744,
            Pico4ButtonSceneWindowStyle7 = 745,
            Pico4ButtonShadePresets = 746,
            Pico4ButtonShadeRaiseLower = 747,
            Pico4ButtonSunLevels = 748,
            Pico4ButtonSunMoon = 749,
            Pico4ButtonSunRaiseLower = 750,
            Pico4ButtonTwoShades = 751,
            Pico4ButtonTwoZones = 752,
            Pico5Button = 753,
            Pico5ButtonNoEngraving = 754,
            Pico5ButtonNoEngravingType2 = 755,
            PicoKitBulkGroup = 756,
            PicoKitBulkGroupWithMid = 757,
            PicoKitBulkGroupWithRaiseLower = 758,
            PicoKitBulkGroupWithRaiseLowerType2 = 759,
            PicoKitDrape = 760,
            PicoKitDrapeWithMid = 761,
            PicoKitDrapeWithRaiseLower = 762,
            PicoKitDrapeWithRaiseLowerType2 = 763,
            PicoKitLight = 764,
            PicoKitLightWithMid = 765,
            PicoKitLightWithRaiseLower = 766,
            PicoKitLightWithRaiseLowerType2 = 767,
            PicoKitShade = 768,
            PicoKitShadeWithMid = 769,
            PicoKitShadeWithRaiseLower = 770,
            PicoKitShadeWithRaiseLowerType2 = 771,
            PicoNoEngraving = 772,
            PicoRemote2B = 773,
            PicoRemote2B2L = 774,
            PicoRemote2BB = 775,
            PicoRemote2BBR = 776,
            PicoRemote2BBRLN = 777,
            PicoRemote2BOL = 778,
            PicoRemote2BR = 779,
            PicoRemote2BR2L = 780,
            PicoRemote2BRL = 781,
            PicoRemote2BRLN = 782,
            PicoRemote3B = 783,
            PicoRemote3B2 = 784,
            PicoRemote3B2L = 785,
            PicoRemote3B2LN = 786,
            PicoRemote3B2R = 787,
            PicoRemote3B2RL = 788,
            PicoRemote3BB = 789,
            PicoRemote3BBL = 790,
            PicoRemote3BBR = 791,
            PicoRemote3W = 792,
            PicoRemote3WN = 793,
            PicoRemoteVA2B = 794,
            PicoRemoteVA2BL = 795,
            PicoRemoteVA2BLN = 796,
            PicoRemoteVA2BN = 797,
            PicoRemoteVA2BNO = 798,
            PicoRemoteVA2BO = 799,
            PicoRemoteVA2BOL = 800,
            PicoRemoteVA2BU = 801,
            PicoRemoteVA3BRL = 802,
            PicoRemoteVA3BRLN = 803,
            PicoRemoteVA3BRNO = 804,
            PicoRemoteVA3BRO = 805,
            PicoRemoteVA3BROL = 806,
            PicoRemoteVA3BRU = 807,
            PicoRemoteVA3BRW = 808,
            PicoRemoteVA3BRWN = 809,
            PicoVA2B = 810,
            PicoVA2BL = 811,
            PicoVA2BLN = 812,
            PicoVA2BLO = 813,
            PicoVA2BN = 814,
            PicoVA2BNO = 815,
            PicoVA2BO = 816,
            PicoVA2BOL = 817,
            PicoVA2BU = 818,
            PicoVA2BUL = 819,
            PicoVA2BW = 820,
            PicoVA2BWN = 821,
            PicoVA3BRL = 822,
            PicoVA3BRLN = 823,
            PicoVA3BRLO = 824,
            PicoVA3BRNO = 825,
            PicoVA3BRO = 826,
            PicoVA3BROL = 827,
            PicoVA3BRU = 828,
            PicoVA3BRUL = 829,
            PicoVA3BRW = 830,
            PicoVA3BRWN = 831,
            VA2ButtonAlertGoodNight = 832,
            VA2ButtonAlertGoodNightText = 833,
            VA2ButtonAppliance = 834,
            VA2ButtonBlackoutText = 835,
            VA2ButtonBlank = 836,
            VA2ButtonBlankType2 = 837,
            VA2ButtonCorridorPrivacy = 838,
            VA2ButtonDrape = 839,
            VA2ButtonDrapeIcon = 840,
            VA2ButtonDrapeText = 841,
            VA2ButtonHomeAway = 842,
            VA2ButtonHomeAwayText = 843,
            VA2ButtonLight = 844,
            VA2ButtonLightText = 845,
            VA2ButtonLightType2 = 846,
            VA2ButtonLightType3 = 847,
            VA2ButtonLightType4 = 848,
            VA2ButtonMoonPower = 849,
            VA2ButtonNightLight = 850,
            VA2ButtonPower = 851,
            VA2ButtonScreenIcon = 852,
            VA2ButtonScreenIconType2 = 853,
            VA2ButtonScreenText = 854,
            VA2ButtonServicePrivacy = 855,
            VA2ButtonShade = 856,
            VA2ButtonShade1Text = 857,
            VA2ButtonShade2Text = 858,
            VA2ButtonShadeText = 859,
            VA2ButtonSheerText = 860,
            VA2ButtonSunPower = 861,
            VA3ButtonDrape = 862,
            VA3ButtonLight = 863,
            VA3ButtonLightOnOn = 864,
            VA3ButtonLightText = 865,
            VA3ButtonLightType2 = 866,
            VA3ButtonLightType3 = 867,
            VA3ButtonShade = 868,
            VA4ButtonDrape = 869,
            VA4ButtonLight = 870,
            VA4ButtonLightLeftRight = 871,
            VA4ButtonLightLeftRightType2 = 872,
            VA4ButtonLightLeftRightType3 = 873,
            VA4ButtonLightText = 874,
            VA4ButtonOpenCloseLeftRight = 875,
            VA4ButtonShade = 876,
            VA5ButtonAudio = 877,
            VA5ButtonAudioNoText = 878,
            VA5ButtonBlackoutOpenClose = 879,
            VA5ButtonBlackoutOpenCloseType2 = 880,
            VA5ButtonBlackoutText = 881,
            VA5ButtonBlindOpenClose = 882,
            VA5ButtonBlindOpenCloseType2 = 883,
            VA5ButtonBlindText = 884,
            VA5ButtonBlindWithMiddleIcon = 885,
            VA5ButtonDrape = 886,
            VA5ButtonDrapeText = 887,
            VA5ButtonDraperyOpenClose = 888,
            VA5ButtonDraperyOpenCloseType2 = 889,
            VA5ButtonFan = 890,
            VA5ButtonLight = 891,
            VA5ButtonLightText = 892,
            VA5ButtonLightType2 = 893,
            VA5ButtonLightType3 = 894,
            VA5ButtonLightType4 = 895,
            VA5ButtonNightLight = 896,
            VA5ButtonOpenClose = 897,
            VA5ButtonOpenCloseType2 = 898,
            VA5ButtonScreenText = 899,
            VA5ButtonShade = 900,
            VA5ButtonShade1Text = 901,
            VA5ButtonShade2Text = 902,
            VA5ButtonShadeBlind = 903,
            VA5ButtonShadeOpenClose = 904,
            VA5ButtonShadeOpenCloseType2 = 905,
            VA5ButtonShadeText = 906,
            VA5ButtonSheerOpenClose = 907,
            VA5ButtonSheerOpenCloseType2 = 908,
            VA5ButtonSheerText = 909,
            VA5ButtonSkylightOpenClose = 910,
            VA5ButtonSkylightOpenCloseType2 = 911,
            VingCardPico = 912,
            // named by 018's programmable Pico, written here; numbers not in the first commit
            BLANK = 913,
            CPF1 = 914,
            CPF4F = 915,
            CPF4RL = 916,
            DOKF4 = 917,
            DOKF4D = 918,
            D_PICO = 919,
            D_PICO2 = 920,
            D_PICO3 = 921,
            D_PICO3H = 922,
            D_PICO3H2 = 923,
            D_PICO3HCI = 924,
            D_PICO3SCL = 925,
            D_PICO3SCLI = 926,
            D_PICO3SLEE = 927,
            D_PICO4 = 928,
            D_PICO4H = 929,
            ESSENTIAL_4B = 930,
            ESSENTIAL_4BRL = 931,
            GWP = 932,
            HWIC_2BRL_RB = 933,
            HWIC_2B_RB = 934,
            HWIC_3BRL_RB = 935,
            HWIC_3B_RB = 936,
            HWI_VA_2BRL_FO_RB = 937,
            HWI_VA_2BRL_FO_WW = 938,
            HWI_VA_2BRL_FS_BL = 939,
            HWI_VA_2BRL_FS_GR = 940,
            HWI_VA_2BRL_FS_LV = 941,
            HWI_VA_2BRL_FS_NF = 942,
            HWI_VA_2BRL_FS_PK = 943,
            HWI_VA_2BRL_FS_RD = 944,
            HWI_VA_2BRL_FS_TL = 945,
            HWI_VA_2BRL_FS_US = 946,
            HWI_VA_2BRL_GS_GR = 947,
            HWI_VA_2BRL_GS_LV = 948,
            HWI_VA_2BRL_GS_US = 949,
            HWI_VA_2BRL_GS_WW = 950,
            HWI_VA_2B_FO_RB = 951,
            HWI_VA_2B_FO_WW = 952,
            HWI_VA_2B_FS_BL = 953,
            HWI_VA_2B_FS_GR = 954,
            HWI_VA_2B_FS_LV = 955,
            HWI_VA_2B_FS_NF = 956,
            HWI_VA_2B_FS_PK = 957,
            HWI_VA_2B_FS_RD = 958,
            HWI_VA_2B_FS_TL = 959,
            HWI_VA_2B_FS_US = 960,
            HWI_VA_2B_GS_GR = 961,
            HWI_VA_2B_GS_LV = 962,
            HWI_VA_2B_GS_US = 963,
            HWI_VA_2B_GS_WW = 964,
            HWI_VA_3BRL_FO_RB = 965,
            HWI_VA_3BRL_FO_WW = 966,
            HWI_VA_3BRL_FS_BL = 967,
            HWI_VA_3BRL_FS_GR = 968,
            HWI_VA_3BRL_FS_LV = 969,
            HWI_VA_3BRL_FS_NF = 970,
            HWI_VA_3BRL_FS_PK = 971,
            HWI_VA_3BRL_FS_RD = 972,
            HWI_VA_3BRL_FS_TL = 973,
            HWI_VA_3BRL_FS_US = 974,
            HWI_VA_3BRL_GS_GR = 975,
            HWI_VA_3BRL_GS_LV = 976,
            HWI_VA_3BRL_GS_US = 977,
            HWI_VA_3BRL_GS_WW = 978,
            HWI_VA_3BRL_Surface_1A_WH = 979,
            HWI_VA_3BRL_Surface_2B_Center_WH = 980,
            HWI_VA_3B_FO_RB = 981,
            HWI_VA_3B_FO_WW = 982,
            HWI_VA_3B_FS_BL = 983,
            HWI_VA_3B_FS_GR = 984,
            HWI_VA_3B_FS_LA_1FS_WW = 985,
            HWI_VA_3B_FS_LA_BL = 986,
            HWI_VA_3B_FS_LA_GR = 987,
            HWI_VA_3B_FS_LA_LV = 988,
            HWI_VA_3B_FS_LA_NF = 989,
            HWI_VA_3B_FS_LA_PK = 990,
            HWI_VA_3B_FS_LA_RD = 991,
            HWI_VA_3B_FS_LA_TL = 992,
            HWI_VA_3B_FS_LA_US = 993,
            HWI_VA_3B_FS_LV = 994,
            HWI_VA_3B_FS_NF = 995,
            HWI_VA_3B_FS_PK = 996,
            HWI_VA_3B_FS_RD = 997,
            HWI_VA_3B_FS_TL = 998,
            HWI_VA_3B_FS_US = 999,
            HWI_VA_3B_GS_GR = 1000,
            HWI_VA_3B_GS_LV = 1001,
            HWI_VA_3B_GS_US = 1002,
            HWI_VA_3B_GS_WW = 1003,
            MRF2_2B = 1004,
            MRF2_2BL = 1005,
            MRF2_2BL_BLK = 1006,
            MRF2_2BL_DARK_2BL = 1007,
            MRF2_2BL_GRY = 1008,
            MRF2_2BL_WHT = 1009,
            MRF2_2BRL = 1010,
            MRF2_2BRL_2BL = 1011,
            MRF2_2BRL_BLK = 1012,
            MRF2_2BRL_DARK_2BRL = 1013,
            MRF2_2BRL_GRY = 1014,
            MRF2_2BRL_WHT = 1015,
            MRF2_3B = 1016,
            MRF2_3BRL_BLK = 1017,
            MRF2_3BRL_DARK = 1018,
            MRF2_3BRL_GRY = 1019,
            MRF2_3BRL_WHT = 1020,
            MRF2_3B_BLK = 1021,
            MRF2_3B_DARK = 1022,
            MRF2_3B_GRY = 1023,
            MRF2_3B_WHT = 1024,
            MRF2_4BF = 1025,
            MRF5_4BD = 1026,
            MRF5_4BRLD = 1027,
            PICO_1B = 1028,
            PICO_4B = 1029,
            PICO_4BL = 1030,
            PICO_4BRL_BL = 1031,
            PJS4 = 1032,
            PJS4RL = 1033,
            PJSD2 = 1034,
            PJSD2RL = 1035,
            PROX_1BW = 1036,
            PROX_2BW = 1037,
            PROX_2BW_S = 1038,
            P_4_BUTTON_1_LEVER = 1039,
            P_4_BUTTON_1_LEVER_AS = 1040,
            P_4_BUTTON_2_LEVERS = 1041,
            P_4_BUTTON_2_LEVERS_AS = 1042,
            P_4_BUTTON_LEFT_RIGHT_LEVER = 1043,
            P_4_BUTTON_RAISE_LOWER = 1044,
            P_4_BUTTON_SIMPLE_RAISE_LOWER = 1045,
            P_4_BUTTON_TALLMOST_SQUARE = 1046,
            P_4_BUTTON_TOP_BOTTOM_LEVER = 1047,
            P_6_BUTTON = 1048,
            P_HALF_DOME_BUTTON_2B_RAISE_LOWER = 1049,
            P_HALF_DOME_BUTTON_2B_RAISE_LOWER_AS = 1050,
            P_HALF_DOME_BUTTON_3B = 1051,
            P_HALF_DOME_BUTTON_3B_AS = 1052,
            P_HALF_DOME_BUTTON_3B_AS_POWER_REVERSE_SCENE_CENTER = 1053,
            P_HALF_DOME_BUTTON_3B_AS_POWER_SCENE_CENTER = 1054,
            P_HALF_DOME_BUTTON_3B_POWER_REVERSE_SCENE_CENTER = 1055,
            P_HALF_DOME_BUTTON_3B_POWER_SCENE_CENTER = 1056,
            P_HALF_DOME_BUTTON_3B_SCENE_CENTER = 1057,
            P_HALF_DOME_BUTTON_4B = 1058,
            P_HALF_DOME_BUTTON_4B_AS = 1059,
            P_HALF_DOME_BUTTON_4B_AS_POWER_REVERSE_SCENE_CENTER = 1060,
            P_HALF_DOME_BUTTON_4B_AS_POWER_SCENE_CENTER = 1061,
            P_HALF_DOME_BUTTON_4B_POWER_REVERSE_SCENE_CENTER = 1062,
            P_HALF_DOME_BUTTON_4B_POWER_SCENE_CENTER = 1063,
            P_HALF_DOME_BUTTON_4B_SCENE_CENTER = 1064,
            P_HALF_DOME_BUTTON_5B = 1065,
            P_HALF_DOME_BUTTON_5B_AS = 1066,
            P_HALF_DOME_BUTTON_5B_AS_POWER = 1067,
            P_HALF_DOME_BUTTON_5B_POWER = 1068,
            P_HALF_DOME_BUTTON_5B_POWER_REVERSE = 1069,
            P_HALF_DOME_BUTTON_ANTIQUE_BRONZE = 1070,
            P_HALF_DOME_BUTTON_ANTIQUE_PEWTER = 1071,
            P_HALF_DOME_BUTTON_AS = 1072,
            P_HALF_DOME_BUTTON_BRIGHT_BRASS = 1073,
            P_HALF_DOME_BUTTON_DARK_WALNUT = 1074,
            P_HALF_DOME_BUTTON_GLOSSY_DARK_WALNUT = 1075,
            P_HALF_DOME_BUTTON_GLOSSY_LIGHT_ALMOND = 1076,
            P_HALF_DOME_BUTTON_GLOSSY_WHITE = 1077,
            P_HALF_DOME_BUTTON_IVORY = 1078,
            P_HALF_DOME_BUTTON_LIGHT_ALMOND = 1079,
            P_HALF_DOME_BUTTON_POLISHED_NICKEL = 1080,
            P_HALF_DOME_BUTTON_REAL_DARK_BRONZE = 1081,
            P_HALF_DOME_BUTTON_WALNUT = 1082,
            P_HALF_DOME_BUTTON_WHITE = 1083,
            P_HD_BUTTON_RAISE_LOWER = 1084,
            P_HD_BUTTON_SIMPLE_ANTIQUE_BRONZE = 1085,
            P_HD_BUTTON_SIMPLE_ANTIQUE_PEWTER = 1086,
            P_HD_BUTTON_SIMPLE_BRIGHT_BRASS = 1087,
            P_HD_BUTTON_SIMPLE_DARK_WALNUT = 1088,
            P_HD_BUTTON_SIMPLE_IVORY = 1089,
            P_HD_BUTTON_SIMPLE_LIGHT_ALMOND = 1090,
            P_HD_BUTTON_SIMPLE_POLISHED_NICKEL = 1091,
            P_HD_BUTTON_SIMPLE_REAL_DARK_BRONZE = 1092,
            P_HD_BUTTON_SIMPLE_WALNUT = 1093,
            P_HD_BUTTON_SQUARE = 1094,
            P_HD_BUTTON_SQUARE_AS = 1095,
            P_HD_BUTTON_SQUARE_AS_NO_RELEASE = 1096,
            P_HD_BUTTON_SQUARE_AS_SCENE = 1097,
            P_HD_BUTTON_SQUARE_AS_SCENE_NO_RELEASE = 1098,
            P_HD_BUTTON_SQUARE_NO_RELEASE = 1099,
            P_HD_BUTTON_SQUARE_SCENE = 1100,
            P_HD_BUTTON_SQUARE_SCENE_NO_RELEASE = 1101,
            P_PICO_2B = 1102,
            P_PICO_2B_AS = 1103,
            P_PICO_2B_ROUND = 1104,
            P_PICO_2B_ROUND_AS = 1105,
            P_PICO_2B_R_SQUARE = 1106,
            P_PICO_2B_R_SQUARE_AS = 1107,
            P_PICO_4B = 1108,
            P_PICO_5B = 1109,
            Pico1ButtonRaiseTheme = 1110,
            PicoKits1ButtonRaise = 1111,
            PicoKits1ButtonRaiseOverLower = 1112,
            PicoKits1ButtonSwitch = 1113,
            PicoKits2ButtonHoldDouble = 1114,
            PicoKits2ButtonSwitch = 1115,
            PicoKits3ButtonBelridor = 1116,
            PicoKits3ButtonBelridor180Degrees = 1117,
            PicoKits3ButtonBelridorHz = 1118,
            PicoKits3ButtonBelridorVertWithBorder = 1119,
            PicoKits3ButtonBelridorVertWithBorder180Degrees = 1120,
            PicoKits3ButtonBelridorVertical = 1121,
            PicoKits3ButtonBelridorVertical180Degrees = 1122,
            PicoKits3ButtonBelridorVertical270Degrees = 1123,
            PicoKits3ButtonBelridorVertical90Degrees = 1124,
            PicoKits3ButtonBelridorVerticalWithKeypadBorderStyle = 1125,
            PicoKits3ButtonBelridorVerticalWithKeypadBorderStyle180Degrees = 1126,
            PicoKits3ButtonBelridorVerticalWithKeypadBorderStyle270Degrees = 1127,
            PicoKits3ButtonBelridorVerticalWithKeypadBorderStyle90Degrees = 1128,
            PicoKits3ButtonBelridorVerticalWithKeypadBorderStyleAndOffZone = 1129,
            PicoKits3ButtonBelridorVerticalWithKeypadBorderStyleAndOffZone180Degrees = 1130,
            PicoKits3ButtonBelridorVerticalWithKeypadBorderStyleAndOffZone270Degrees = 1131,
            PicoKits3ButtonBelridorVerticalWithKeypadBorderStyleAndOffZone90Degrees = 1132,
            PicoKits3ButtonDoubleRockerLeftLeftRaiseLower = 1133,
            PicoKits3ButtonDoubleRockerLeftRaiseLower = 1134,
            PicoKits3ButtonDoubleRockerLeftRaiseLower90Degrees = 1135,
            PicoKits3ButtonDoubleRockerVerticalRotatedLeftRaiseOffLower = 1136,
            PicoKits3ButtonLeftNonIneHorizontal = 1137,
            PicoKits3ButtonMasterBedroomStyleHorz = 1138,
            PicoKits3ButtonMasterBedroomStyleHorz180Degrees = 1139,
            PicoKits3ButtonMasterBedroomStyleHorz270Degrees = 1140,
            PicoKits3ButtonMasterBedroomStyleHorz90Degrees = 1141,
            PicoKits3ButtonRaiseOffZoneTap = 1142,
            PicoKits3ButtonSwitchThemeWhite = 1143,
            PicoKits3ButtonSwitchWhiteCircleBlue = 1144,
            PicoKits3ButtonSwitchWhiteCircleBlueRaised = 1145,
            PicoKits3ButtonVertical = 1146,
            PicoKits3ButtonVertical180Degrees = 1147,
            PicoKits3ButtonVertical180DegreesRotation = 1148,
            PicoKits3ButtonVertical270Degrees = 1149,
            PicoKits3ButtonVertical90Degrees = 1150,
            PicoKits3ButtonWhiteIzonHorz = 1151,
            PicoKits3ButtonWhiteQuizHorz = 1152,
            PicoKits3ButtonWhiteQuizHorz90Degrees = 1153,
            PicoKits3ButtonWhiteQuizVert = 1154,
            PicoKits3ButtonWhiteQuizVert180Degrees = 1155,
            PicoKits3ButtonWhiteQuizVert90Degrees = 1156,
            PicoKits3ButtonZone = 1157,
            PicoKits3ButtonZone180Degrees = 1158,
            PicoKits3ButtonZoneVertical = 1159,
            PicoKits3ButtonZoneVertical180Degrees = 1160,
            PicoKits3ButtonZoneVertical90Degrees = 1161,
            PicoKits3ButtonZoneVerticalWithOff = 1162,
            PicoKits4ButtonBelridor = 1163,
            PicoKits4ButtonBelridor270 = 1164,
            PicoKits4ButtonBelridorHorizontal = 1165,
            PicoKits4ButtonBelridorHorizontal180Degrees = 1166,
            PicoKits4ButtonBelridorHorizontal270Degrees = 1167,
            PicoKits4ButtonBelridorHorizontal90Degrees = 1168,
            PicoKits4ButtonBelridorHorizontalIconX4 = 1169,
            PicoKits4ButtonBelridorHorizontalIconX4180Degrees = 1170,
            PicoKits4ButtonBelridorHorizontalNoBottomLeftEngrave = 1171,
            PicoKits4ButtonBelridorHorizontalNoBottomLeftEngrave180Degrees = 1172,
            PicoKits4ButtonBelridorHorizontalNoBottomLeftEngrave90Degrees = 1173,
            PicoKits4ButtonBelridorVert = 1174,
            PicoKits4ButtonBelridorVertical = 1175,
            PicoKits4ButtonBelridorVertical180Degrees = 1176,
            PicoKits4ButtonBelridorVertical270Degrees = 1177,
            PicoKits4ButtonBelridorVertical90Degrees = 1178,
            PicoKits4ButtonBelridorVerticalNoSubtitles = 1179,
            PicoKits4ButtonBelridorVerticalNoSubtitles180Degrees = 1180,
            PicoKits4ButtonBelridorVerticalNoSubtitles270Degrees = 1181,
            PicoKits4ButtonBelridorVerticalNoSubtitles90Degrees = 1182,
            PicoKits4ButtonBelridorVerticalRisingShade = 1183,
            PicoKits4ButtonBelridorVerticalWithKeypadBorderStyle = 1184,
            PicoKits4ButtonBelridorVerticalWithKeypadBorderStyleNoRightEngrave = 1185,
            PicoKits4ButtonMasterBedroomStyle = 1186,
            PicoKits4ButtonMasterBedroomStyle180Degrees = 1187,
            PicoKits4ButtonMasterBedroomStyle270Degrees = 1188,
            PicoKits4ButtonMasterBedroomStyle90Degrees = 1189,
            PicoKits4ButtonMasterBedroomStyleHorz = 1190,
            PicoKits4ButtonMasterBedroomStyleHorz180Degrees = 1191,
            PicoKits4ButtonMasterBedroomStyleHorz270Degrees = 1192,
            PicoKits4ButtonMasterBedroomStyleHorz90Degrees = 1193,
            PicoKits4ButtonMasterBedroomStyleNoBottomLeftEngrave = 1194,
            PicoKits4ButtonMasterBedroomStyleNoBottomLeftEngrave180Degrees = 1195,
            PicoKits4ButtonMasterBedroomStyleNoBottomLeftEngrave90Degrees = 1196,
            PicoKits4ButtonMasterBedroomStyleVert = 1197,
            PicoKits4ButtonMasterBedroomStyleVert90Degrees = 1198,
            PicoKits4ButtonSwitch = 1199,
            PicoKits4ButtonSwitchBlue = 1200,
            PicoKits4ButtonSwitchBlueWithBorderTextLine1Different = 1201,
            PicoKits4ButtonSwitchBlueWithBorderTextLine2Different = 1202,
            PicoKits4ButtonSwitchBlueWithBorderTextLine3Different = 1203,
            PicoKits4ButtonSwitchBlueWithBorderTextLine4Different = 1204,
            PicoKits4ButtonSwitchBlueWithBorderTextLine5Different = 1205,
            PicoKits4ButtonSwitchBlueWithBorderTextLine6Different = 1206,
            PicoKits4ButtonSwitchBlueWithBorderTextLine7Different = 1207,
            PicoKits4ButtonSwitchWithBorderTextLine1Different = 1208,
            PicoKits4ButtonSwitchWithBorderTextLine2Different = 1209,
            PicoKits4ButtonWhiteIzonHorz270Degrees = 1210,
            PicoKits4ButtonWhiteIzonHorz90Degrees = 1211,
            PicoKits4ButtonWhiteIzonVert = 1212,
            PicoKits4ButtonWhiteIzonVert180Degrees = 1213,
            PicoKits4ButtonWhiteQuiz = 1214,
            PicoKits4ButtonWhiteQuiz180Degrees = 1215,
            PicoKits4ButtonWhiteQuiz90Degrees = 1216,
            PicoKits4ButtonWhiteQuizHorz = 1217,
            PicoKits4ButtonWhiteQuizHorz180Degrees = 1218,
            PicoKits4ButtonWhiteQuizHorz270Degrees = 1219,
            PicoKits4ButtonWhiteQuizHorz90Degrees = 1220,
            PicoKits4ButtonWhiteQuizVert = 1221,
            PicoKits4ButtonWhiteQuizVert180Degrees = 1222,
            PicoKits4ButtonWhiteQuizVert270Degrees = 1223,
            PicoKits4ButtonWhiteQuizVert90Degrees = 1224,
            PicoKits4ButtonZone = 1225,
            PicoKits4ButtonZone270 = 1226,
            PicoKits4ButtonZoneVert = 1227,
            PicoKits5Button = 1228,
            PicoKits5Button180Degrees = 1229,
            PicoKits5Button270Degrees = 1230,
            PicoKits5Button90Degrees = 1231,
            PicoKits5ButtonGraphic = 1232,
            PicoKits5ButtonGraphic180Degrees = 1233,
            PicoKits5ButtonGraphic270Degrees = 1234,
            PicoKits5ButtonGraphic90Degrees = 1235,
            PicoKits6ButtonWhiteIconX4 = 1236,
            PicoKits6ButtonWhiteIconX4180Degrees = 1237,
            PicoKits6ButtonWhiteIconX4270Degrees = 1238,
            PicoKits6ButtonWhiteIconX490Degrees = 1239,
            PicoKits7ButtonLScenes = 1240,
            PicoKits7ButtonLegacyLScenes = 1241,
            PicoKits7ButtonLegacyRScenes = 1242,
            PicoKits7ButtonRScenes = 1243,
            TAG3X6 = 1244,
            TAG4X1 = 1245,
            TAG4X2 = 1246,
            TGB4X1 = 1247,
            TGB4X2 = 1248,
            TGB6X2 = 1249,
            TGB8X2 = 1250,
            TGBD8X1 = 1251,
            TGBD8X2 = 1252,
            VA_2B = 1253,
            VA_2BRL = 1254,
            VA_2BRL_RF = 1255,
            VA_2BRL_RF_LA = 1256,
            VA_2B_RF = 1257,
            VA_2B_RF_LA = 1258,
            VA_3B = 1259,
            VA_3BRL = 1260,
            VA_3BRL_4K = 1261,
            VA_3BRL_BL = 1262,
            VA_3BRL_GR = 1263,
            VA_3BRL_LV = 1264,
            VA_3BRL_RF = 1265,
            VA_3BRL_RF_LA = 1266,
            VA_3B_RF = 1267,
            VA_3B_RF_LA = 1268,
            VA_BRL_5KW_3BRL = 1269,
            VCP = 1270,
            VCP_BLUE_1BCP_RECESS = 1271,
            VCP_WHITE_1BCP_SURFACE = 1272,
            VRF4 = 1273,
            VRF4D = 1274,
            VRF4MS = 1275,
            VRF4MS_DARK = 1276,
            VRF4S = 1277,
            VRF4SD = 1278,
            Pico2BAlertGoodNight = 1279,
            Pico2BAlertGoodNightText = 1280,
            Pico2BHomeAway = 1281,
            Pico2BHomeAwayText = 1282,
            Pico2BRLBlackout = 1283,
            Pico2BRLDrape = 1284,
            Pico2BRLDrapeRaiseLower = 1285,
            Pico2BRLLightShade = 1286,
            Pico2BRLLightfan = 1287,
            Pico2BRLOpenClose = 1288,
            Pico2BRLRollerShade = 1289,
            Pico2BRLRollerShadeRaiseLower = 1290,
            Pico2BRLScreen = 1291,
            Pico2BRLShade = 1292,
            Pico2BRLSheer = 1293,
            Pico3BRLAudio2 = 1294,
            Pico3BRLAudioPico = 1295,
            Pico3BRLDrape2 = 1296,
            Pico3BRLDrape2BlindSingleDouble = 1297,
            Pico3BRLDrape2BlindSingleDoubleRaiseLower = 1298,
            Pico3BRLDrape2RaiseLower = 1299,
            Pico3BRLLight = 1300,
            Pico3BRLLight2 = 1301,
            Pico3BRLLight2RaiseLower = 1302,
            Pico3BRLLightCeilingFan = 1303,
            Pico3BRLLightShade = 1304,
            Pico3BRLScene2 = 1305,
            Pico3BRLScene2RaiseLower = 1306,
            Pico3BRLShade2 = 1307,
            Pico3BRLShade2BlindSingleDouble = 1308,
            Pico3BRLShade2BlindSingleDoubleRaiseLower = 1309,
            Pico3BRLShade2RaiseLower = 1310,
            Pico3BRLShadeBlind = 1311,
            Pico4BInternationalBlind = 1312,
            Pico4BInternationalDrape = 1313,
            Pico4BInternationalDrapeBlind = 1314,
            Pico4BInternationalRaiseLower = 1315,
            Pico4BInternationalSun = 1316,
            Pico4BInternationalSunMoon = 1317,
            Pico4BLightPreset = 1318,
            Pico4BLightScene = 1319,
            Pico4BLightShade = 1320,
            Pico4BLightTwoGroup = 1321,
            Pico4BNumbered = 1322,
            Pico4BPowerGroups = 1323,
            Pico4BSceneCookingDining = 1324,
            Pico4BSceneEntertainMovie = 1325,
            Pico4BSceneEntertainRelax = 1326,
            Pico4BShadePreset = 1327,
            Pico4BShadeRaiseLower = 1328,
            Pico4BShadeTwoGroup = 1329,
            Pico4BTextCookingDining = 1330,
            Pico4BTextEntertainMovie = 1331,
            Pico4BTextEntertainRelax = 1332,
            PicoApplianceLight = 1333,
            PicoApplianceOpenClose = 1334,
            PicoArchitectural2BBlackoutText = 1335,
            PicoArchitectural2BDrape = 1336,
            PicoArchitectural2BDrapeText = 1337,
            PicoArchitectural2BLight = 1338,
            PicoArchitectural2BLightHotel = 1339,
            PicoArchitectural2BLightInternational = 1340,
            PicoArchitectural2BLightNightlight = 1341,
            PicoArchitectural2BLightText = 1342,
            PicoArchitectural2BPower = 1343,
            PicoArchitectural2BRLDrape = 1344,
            PicoArchitectural2BRLLight = 1345,
            PicoArchitectural2BRLLightHotel = 1346,
            PicoArchitectural2BRLLightInternational = 1347,
            PicoArchitectural2BRLLightOnOff = 1348,
            PicoArchitectural2BRLLightText = 1349,
            PicoArchitectural2BRLShade = 1350,
            PicoArchitectural2BRLShadeInternational = 1351,
            PicoArchitectural2BScreenHotel = 1352,
            PicoArchitectural2BScreenInternational = 1353,
            PicoArchitectural2BScreenText = 1354,
            PicoArchitectural2BShade = 1355,
            PicoArchitectural2BShade1Text = 1356,
            PicoArchitectural2BShade2Text = 1357,
            PicoArchitectural2BShadeText = 1358,
            PicoArchitectural2BSheerText = 1359,
            PicoArchitectural3BDrape = 1360,
            PicoArchitectural3BHotelSecurity = 1361,
            PicoArchitectural3BHotelSecurityInternational = 1362,
            PicoArchitectural3BLight = 1363,
            PicoArchitectural3BLightFavorite = 1364,
            PicoArchitectural3BLightHotel = 1365,
            PicoArchitectural3BLightInternational = 1366,
            PicoArchitectural3BLightText = 1367,
            PicoArchitectural3BRLBlackoutHotel = 1368,
            PicoArchitectural3BRLBlackoutInternational = 1369,
            PicoArchitectural3BRLBlackoutText = 1370,
            PicoArchitectural3BRLBlindCustom = 1371,
            PicoArchitectural3BRLBlindHotel = 1372,
            PicoArchitectural3BRLBlindInternational = 1373,
            PicoArchitectural3BRLBlindText = 1374,
            PicoArchitectural3BRLDrape = 1375,
            PicoArchitectural3BRLDrapeText = 1376,
            PicoArchitectural3BRLDraperyHotel = 1377,
            PicoArchitectural3BRLDraperyInternational = 1378,
            PicoArchitectural3BRLLight = 1379,
            PicoArchitectural3BRLLightHotel = 1380,
            PicoArchitectural3BRLLightInternational = 1381,
            PicoArchitectural3BRLLightNightlight = 1382,
            PicoArchitectural3BRLLightOnOff = 1383,
            PicoArchitectural3BRLLightText = 1384,
            PicoArchitectural3BRLScreenText = 1385,
            PicoArchitectural3BRLShade = 1386,
            PicoArchitectural3BRLShade1Text = 1387,
            PicoArchitectural3BRLShade2Text = 1388,
            PicoArchitectural3BRLShadeHotel = 1389,
            PicoArchitectural3BRLShadeInternational = 1390,
            PicoArchitectural3BRLShadeText = 1391,
            PicoArchitectural3BRLShadeTextHotel = 1392,
            PicoArchitectural3BRLShadeTextInternational = 1393,
            PicoArchitectural3BRLSheerHotel = 1394,
            PicoArchitectural3BRLSheerInternational = 1395,
            PicoArchitectural3BRLSheerText = 1396,
            PicoArchitectural3BRLSkylightHotel = 1397,
            PicoArchitectural3BRLSkylightInternational = 1398,
            PicoArchitectural3BSecurity = 1399,
            PicoArchitectural3BSecurityInternational = 1400,
            PicoArchitectural3BShade = 1401,
            PicoInternational2BDrape = 1402,
            PicoInternational2BMoon = 1403,
            PicoInternational2BSun = 1404,
            PicoKits = 1405,
            PicoRimOpenClose = 1406,
            PicoRimScence = 1407,
            PicoRimSceneOnly2 = 1408,
            PicoRimSceneOnly2RaiseLower = 1409,
            PicoRimSceneOnlyDye = 1410,
            PicoRimSceneOnlyDye2 = 1411,
            PicoRimSceneOnlyDye2RaiseLower = 1412,
            PicoRimSceneRaiseLower = 1413,
            PicoRimSmartBulb = 1414,
            // members named by 047, written here; numbers not in the first commit
            PicoPedestalKit = 1415,
            PicoWallplateKit = 1416
        };

        /// <summary>
        /// Enum Plug In Dimmer
        /// </summary>
        public enum PlugInDimmer
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// Single plug plug-in dimmer
            /// </summary>
            SinglePlugPlugInDimmer,

            /// <summary>
            /// Plug-in switch
            /// </summary>
            PlugInSwitch,

            /// <summary>
            /// European plug-in dimmer
            /// </summary>
            EuropeanPlugInDimmer,

            /// <summary>
            /// Outdoor plug-in switch
            /// </summary>
            OutdoorPluginSwitch,
            // named by 018, written here; numbers not in the first commit
            OutdoorPlugInDimmer = 5,
            SinglePlugInDimmer = 6,
            SinglePlugInSwitch = 7,
            Switch = 8
        };

        /// <summary>
        /// Enum PNL Kits
        /// </summary>
        public enum PNLKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            
            /// <summary>
            /// PNL8
            /// </summary>
            PNL8,

            /// <summary>
            /// PNL5
            /// </summary>
            PNL5,

            /// <summary>
            /// HWBP_2S_1_Phase
            /// </summary>
            HWBP_2S_1_Phase,

            /// <summary>
            /// HWBP_2S_3_Phase
            /// </summary>
            HWBP_2S_3_Phase,

            /// <summary>
            /// HWAP_8D_1_Phase
            /// </summary>
            HWAP_8D_1_Phase,

            /// <summary>
            /// HWAP_8D_3_Phase
            /// </summary>
            HWAP_8D_3_Phase,

            /// <summary>
            /// HWBP_8D_1_Phase
            /// </summary>
            HWBP_8D_1_Phase,

            /// <summary>
            /// HWBP_8D_3_Phase
            /// </summary>
            HWBP_8D_3_Phase,

            /// <summary>
            /// HS_3_4
            /// </summary>
            HS_3_4,

            /// <summary>
            /// HS_8_72
            /// </summary>
            HS_8_72,

            /// <summary>
            /// LV21
            /// </summary>
            LV21,

            /// <summary>
            /// LV14
            /// </summary>
            LV14,

            /// <summary>
            /// LV17
            /// </summary>
            LV17,

            /// <summary>
            /// DRP4
            /// </summary>
            DRP4,

            /// <summary>
            /// DRP8
            /// </summary>
            DRP8,

            /// <summary>
            /// DRP8NEW
            /// </summary>
            DRP8NEW,

            /// <summary>
            /// DRP5
            /// </summary>
            DRP5,

            /// <summary>
            /// DRP10
            /// </summary>
            DRP10,

            /// <summary>
            /// LV16
            /// </summary>
            LV16,

            /// <summary>
            /// LV16_4Links
            /// </summary>
            LV16_4Links,

            /// <summary>
            /// DRP2
            /// </summary>
            DRP2,

            /// <summary>
            /// DRP4_120
            /// </summary>
            DRP4_120,

            /// <summary>
            /// DRP5_120
            /// </summary>
            DRP5_120,

            /// <summary>
            /// DRP8_120
            /// </summary>
            DRP8_120,

            /// <summary>
            /// DRP9_120
            /// </summary>
            DRP9_120,

            /// <summary>
            /// HWIDRP8AFCI_1_Phase
            /// </summary>
            DRP8_AFCI_1_Phase,

            /// <summary>
            /// HWIDRP8AFCI_3_Phase
            /// </summary>
            DRP8_AFCI_3_Phase,

            /// <summary>
            /// Q Panel- Q POE PNL
            /// </summary>
            Q_POE_PNL,

            /// <summary>
            /// PD8 PNL- PD8 PNL, 8 SUB
            /// </summary>
            PD8_PNL_8_SUB,

            /// <summary>
            /// PDC- Dimming C
            /// </summary>
            PD2_16T_DV,

            /// <summary>
            /// PDC- Dimming C
            /// </summary>
            PD6_42T_DV,

            /// <summary>
            /// PDC- Dimming C
            /// </summary>
            PD10_65T_DV,

            /// <summary>
            /// PDC- Dimming C
            /// </summary>
            PD4_42T_DV,

            /// <summary>
            /// PDC- Dimming C
            /// </summary>
            PD8_65T_DV,

            /// <summary>
            /// PD8_120FT
            /// </summary>
            HWR_PD_8_120FT,

            /// <summary>
            /// Q_POE_PNL_EM Panel- Q_POE_PNL_EM
            /// </summary>
            Q_POE_PNL_EM,

            // The members that the catalogue (036) names.
            PB4_60_347V_Unit_PowerShifter = 37,
            PB6_347_800_Unit_PowerShifter = 38,
            // members named by 007, written here; numbers not in the first commit
            DRP36_RA_GP = 39,
            DRP36_RA_GP_BC = 40,
            DRP24_RA_U = 41,
            DRP24_RA_U_BC = 42,
            PowerPanel = 43,
            SwitchGearPanel = 44,
            PNLKits195FPSR = 45,
            PNLKits20FPSR = 46,
            PNLKits10WPSR = 47,
            kpen_a = 48,
            kpen = 49,
            kto2 = 50,
            kto2_a = 51,
            LIMITED = 52,
            HWQS_LIMITED = 53,
            Parametric = 54,
            // named by 058, written here; numbers not in the first commit
            QS19R = 55,
            // named by 033, written here; numbers not in the first commit
            PNLBalancedAFCISurface = 56,
            PNLBalancedAFCISurfaceDual = 57,
            PNLBalancedAFCISurfaceInductive = 58,
            PNLBalancedAFCISurfaceTrim = 59,
            PNLEnclosure12prMatchingJunction = 60,
            PNLEnclosure12prRPMCl2 = 61,
            PNLEnclosure20prMatchingJunction = 62,
            PNLEnclosure20prRPMCl2 = 63,
            PNLEnclosure20prTrimKitRPMCl2 = 64,
            PNLEnclosure20prWirelessRepeaterRPM = 65,
            PNLEnclosure20prWirelessRepeaterTrimKit = 66,
            PNLEnclosure8prRPMCl2 = 67,
            PNLKit = 68,
            // named by 020 (the floor plan)
            LoadScheduledPnlKit = 69,
            // named by 018, written here; numbers not in the first commit
            DRP_9 = 70,
            DR_4F = 71,
            HQ8SUB_8_120 = 72,
            HQDR_10path = 73,
            HQDR_10path_120 = 74,
            HQDR_10path_240 = 75,
            HQDR_12path_240 = 76,
            HQDR_2US_T = 77,
            HQDR_4US = 78,
            HQDR_4US_120 = 79,
            HQDR_5US_120 = 80,
            HQDR_8path = 81,
            HQDR_8path_120 = 82,
            HQDR_8path_240 = 83,
            HQDR_9path_240 = 84,
            HQDR_USB_2_US = 85,
            HQ_LV16 = 86,
            HQ_LV21_120 = 87,
            HWAP_8D_120_NFR_5_120_NF_X14 = 88,
            HWAP_8D_208_NFR_8_120NF = 89,
            HWBP_2S = 90,
            HWBP_2S_120 = 91,
            HWBP_2S_208 = 92,
            HWBP_4S = 93,
            HWBP_8D_120_NFR_5_120NF_X34 = 94,
            HWBP_8D_208_NFR_8_120NF_X32 = 95,
            HWI_LV17_120 = 96,
            HWI_PNL_5D = 97,
            HWI_PNL_8D = 98,
            HWI_P_120 = 99,
            HWR_PD_5_120 = 100,
            HWR_PD_8_120 = 101,
            HWR_PD_8_240 = 102,
            HWR_PD_8_AFCI_120_240 = 103,
            HWR_PD_9_120 = 104,
            HW_AP4D = 105,
            HW_AP6D = 106,
            HW_BP6D = 107,
            HW_BP8D = 108,
            LV14cb_120 = 109,
            LV16_120_3W_22 = 110,
            LV16_208_120_3W_344 = 111,
            LV17cb_120 = 112,
            LV17e_120 = 113,
            L_LV14_230 = 114,
            MRLV16 = 115,
            None = 116,
            PD_10 = 117,
            PD_5 = 118,
            PD_8F = 119,
            PD_8_SUB = 120,
            PNLNone = 121,
            POE = 122,
            POE_EM = 123,
            Trasformer_P1_A = 124,
            // members named by 047, written here; numbers not in the first commit
            EveryenPanel = 125,
            FarpointPanel = 126,
            FortyEightChannelDinRailPowerPanel = 127,
            INTEGRATORMODULEENUM_24STATION = 128,
            SLIMII_BP6B_4_TRSm = 129,
            SLIMII_BP6B_4_TRSmBf = 130,
            SLIMII_BP6B_8_TRSM = 131,
            SLIMII_BP6B_8_TRSmBf = 132,
            SixtyChannelDinRailPowerPanel = 133,
            SlImI_BP6B_4_TRSm = 134,
            SlImI_BP6B_8_TRSM = 135,
            ThirtySixChannelDinRailPowerPanel = 136,
            TimerPanel = 137,
            TwelveChannelDinRailPowerPanel = 138,
            TwentyFourChannelDinRailPowerPanel = 139,
            YaleDinRailPanel = 140
        };

        /// <summary>
        /// Enum PowPak
        /// </summary>
        public enum PowPak
        {
            /// <summary>
            /// Plugin Dimmer With One Reapt
            /// </summary>
            PowPakPlugInDimmerOneReceptacle,

            /// <summary>
            /// Plugin Dimmer With Three Reapt
            /// </summary>
            PowPakPlugInDimmerThreeReceptacles,

            /// <summary>
            /// Plugin Appliance One Reapt
            /// </summary>
            PowPakPlugInApplianceOneReceptacle,

            /// <summary>
            /// Plugin Appliance Three Reapt
            /// </summary>
            PowPakPlugInApplianceThreeReceptacles,

            /// <summary>
            /// SoftSwitch Powpak
            /// </summary>
            PowPakSoftSwitch,

            /// <summary>
            /// Contact Closure Output
            /// </summary>
            PowPakCCO,

            /// <summary>
            /// ECO
            /// </summary>
            PowPakEco,

            /// <summary>
            /// Relay 
            /// </summary>
            PowPakRelay,

            /// <summary>
            /// 0-10 V
            /// </summary>
            PowPak0To10V,

            /// <summary>
            /// 0-10 V - Fixture Contoller
            /// </summary>
            PowPak0To10VFixtureContoller,

            /// <summary>
            /// ECO - Fixture Contoller
            /// </summary>
            PowPakEcoFixtureContoller,

            /// <summary>
            /// 0-10 V - Fixture Contoller With Sensor
            /// </summary>
            PowPak0To10VFixtureContollerWithSensor,

            /// <summary>
            /// ECO - Fixture Contoller With Sensor
            /// </summary>
            PowPakEcoFixtureContollerWithSensor,

            /// <summary>
            /// Single 20A Recreceptacle Module.
            /// </summary>
            PowPak20AReceptacle,

            /// <summary>
            /// VivePowPak5R
            /// </summary>
            VivePowPak5R,

            /// <summary>
            /// VivePowPak5R868
            /// </summary>
            VivePowPak5R868,

            /// <summary>
            /// VivePowPak5RCCO
            /// </summary>
            VivePowPak5RCCO,

            /// <summary>
            /// VivePowPakCCO24
            /// </summary>
            VivePowPakCCO24,

            /// <summary>
            /// VivePowPakCCO24868
            /// </summary>
            VivePowPakCCO24868,

            /// <summary>
            /// VivePowPakEco
            /// </summary>
            VivePowPakEco,

            /// <summary>
            /// VivePowPak16RRelay
            /// </summary>
            VivePowPak16RRelay,

            /// <summary>
            /// VivePowPak16RRelay868
            /// </summary>
            VivePowPak16RRelay868,

            /// <summary>
            /// VivePowPak16RCCORelay
            /// </summary>
            VivePowPak16RCCORelay,

            /// <summary>
            /// VivePowPak0To10V
            /// </summary>
            VivePowPak0To10V,

            /// <summary>
            /// VivePowPak0To10VFixtureContoller
            /// </summary>
            VivePowPak0To10VFixtureContoller,

            /// <summary>
            /// VivePowPakEcoFixtureContoller
            /// </summary>
            VivePowPakEcoFixtureContoller,

            /// <summary>
            /// VivePowPak0To10VFixtureContollerWithSensor
            /// </summary>
            VivePowPak0To10VFixtureContollerWithSensor,

            /// <summary>
            /// VivePowPakEcoFixtureContollerWithSensor
            /// </summary>
            VivePowPakEcoFixtureContollerWithSensor,

            /// <summary>
            /// Single 20A Recreceptacle Module
            /// </summary>
            VivePowPak20AReceptacle,

            /// <summary>
            /// Single 20A RecCCO Receptacle Module.
            /// </summary>
            VivePowPak20RCCOReceptacle,

            /// <summary>
            /// VivePowPak8T
            /// </summary>
            VivePowPak8T,

            /// <summary>
            /// VivePowPak8T868
            /// </summary>
            VivePowPak8T868,

            /// <summary>
            /// KiwiPowPakEcoFixtureContoller
            /// </summary>
            KiwiPowPakEcoFixtureContoller,

            /// <summary>
            /// KiwiPowPakEcoFixtureContollerWithOccupanySensor
            /// </summary>
            KiwiPowPakEcoFixtureContollerWithOccupanySensor,

            /// <summary>
            /// KiwiPowPakEcoFixtureContollerWithVacancySensor
            /// </summary>
            KiwiPowPakEcoFixtureContollerWithVacancySensor,

            /// <summary>
            /// PowPakDAL32
            /// </summary>
            VivePowPakDAL32,
            
            /// <summary>
            /// PowPakDAL04
            /// </summary>
            VivePowPakDAL04,

            /// <summary>
            /// PowPakECO32
            /// </summary>
            VivePowPakECO32,
            
            /// <summary>
            /// PowPakECO04
            /// </summary>
            VivePowPakECO04,

            /// <summary>
            /// VivePowPak8TN
            /// </summary>
            VivePowPak8TN,

            /// <summary>
            /// VivePowPak8T868L
            /// </summary>
            VivePowPak8T868L,

            /// <summary>
            /// VivePowPak8T865
            /// </summary>
            VivePowPak8T865,

            /// <summary>
            /// VivePowPakCCO24868L
            /// </summary>
            VivePowPakCCO24868L,

            /// <summary>
            /// VivePowPakCCO14865
            /// </summary>
            VivePowPakCCO14865,

            /// <summary>
            /// VivePowPakDAL32868L
            /// </summary>
            VivePowPakDAL32868L,

            /// <summary>
            /// VivePowPakDAL32865
            /// </summary>
            VivePowPakDAL32865,

            /// <summary>
            /// VivePowPakDAL04868L
            /// </summary>
            VivePowPakDAL04868L,

            /// <summary>
            /// VivePowPakDAL04865
            /// </summary>
            VivePowPakDAL04865,

            /// <summary>
            /// VivePowPak16RRelay868L
            /// </summary>
            VivePowPak16RRelay868L,

            /// <summary>
            /// VivePowPak16RRelay865
            /// </summary>
            VivePowPak16RRelay865,

            /// <summary>
            /// VivePowPak5R868L
            /// </summary>
            VivePowPak5R868L,

            /// <summary>
            /// Inline vive dimmer
            /// </summary>
            InlineViveDimmer,

            /// <summary>
            /// VivePowPak5T
            /// </summary>
            VivePowPak5T,

            /// <summary>
            /// VivePowPak5R347
            /// </summary>
            VivePowPak5R347,

            /// <summary>
            /// VivePowPakPNEDV
            /// </summary>
            VivePowPakPNEDV,
            // named by 058, written here; numbers not in the first commit
            SixChannelPowPakBoxPhaseControl = 55,
            ThreeChannelPowPakBoxPhaseControl = 56,
            ViveIntegratedControlPowPakBoxCircadianKiwiOccupancy = 57,
            ViveIntegratedControlPowPakBoxCircadianKiwiVacancy = 58,
            // named by 018, written here; numbers not in the first commit
            PowPakModularW16R = 59,
            PowPakPlugInDimmerSeriesW = 60,
            PowPakPlugInDimmerW = 61,
            PowPakRelaySwitchingW16R = 62,
            PowPakRelayW5 = 63,
            ViceVisorPowPakActivationCCO = 64,
            ViceVisorPowPakActivationECO = 65,
            ViceVisorPowPakActivationOneToTenOutput = 66,
            ViceVisorPowPakActivationPlugInDimmer = 67,
            ViceVisorPowPakActivationPlugInSwitch = 68,
            ViceVisorPowPakActivationWithFixtureController = 69,
            ViceVisorPowPakActivationWithFixtureControllerOneToTenOutput = 70,
            ViceVisorPowPakActivationWithFixtureControllerWithSensor = 71,
            ViceVisorPowPakActivationX20 = 72,
            ViceVisorPowPakActivationZeroToTen = 73,
            ViceVisorPowPakECO = 74,
            ViceVisorPowPakECOOneToTenOutput = 75,
            ViceVisorPowPakECOWithFixtureController = 76,
            ViceVisorPowPakECOWithFixtureControllerOneToTenOutput = 77,
            ViceVisorPowPakECOWithFixtureControllerWithSensor = 78,
            ViceVisorPowPakModularX20Output = 79,
            VisorPowPakECOX5 = 80,
            VisorPowPakX5 = 81,
            Vive865FixtureControllerOneToTenOutput = 82,
            Vive865SeriesDaliSingleZoneDriver04 = 83,
            Vive865SeriesDaliSingleZoneDriver32 = 84,
            Vive865VisorPowPakCCOX24Output = 85,
            Vive865VisorPowPakModularX16 = 86,
            Vive865VisorPowPakX8Output = 87,
            Vive868941SeriesDaliSingleZoneDriver04 = 88,
            Vive868941SeriesDaliSingleZoneDriver32 = 89,
            Vive868FixtureControllerOneToTenWithSensorOutput = 90,
            Vive868L941SeriesDaliSingleZoneDriver04 = 91,
            Vive868L941SeriesDaliSingleZoneDriver32 = 92,
            Vive868LFixtureControllerOneToTenWithSensorOutput = 93,
            Vive868LVisorPowPakCCOX24Output = 94,
            Vive868LVisorPowPakModularX16 = 95,
            Vive868LVisorPowPakPakRelayX5Output = 96,
            Vive868LVisorPowPakX8Output = 97,
            Vive868VisorPowPakCCOX24Output = 98,
            Vive868VisorPowPakModularX16 = 99,
            Vive868VisorPowPakPakRelayX5Output = 100,
            Vive868VisorPowPakX8Output = 101,
            Vive934SeriesEcoDimmingZeroToTenOutputX04 = 102,
            Vive934SeriesEcoDimmingZeroToTenOutputX32 = 103,
            VivePowPakCCOX24Output = 104,
            VivePowPakCCOX5Output = 105,
            VivePowPakInlineDimmer = 106,
            VivePowPakModularX16 = 107,
            VivePowPakRelayX5Output = 108,
            VivePowPakX8Output = 109,
            VivePowPakZeroToTenActivation = 110,
            ViveVisorPowPakECONeutralX8Output = 111,
            ViveVisorPowPakModularRelaySwitchingX16 = 112
        };

        /// <summary>
        /// Enum Power Module
        /// </summary>
        public enum PowerModule
        {
            /// <summary>
            /// Unknown Power Module
            /// </summary>
            Unknown,

            /// <summary>
            /// PA
            /// </summary>
            PA,

            /// <summary>
            /// SW_DV
            /// </summary>
            SW_DV,

            /// <summary>
            /// THREE_F
            /// </summary>
            THREE_F,

            /// <summary>
            /// THREE_F_DV
            /// </summary>
            THREE_F_DV,
            
            /// <summary>
            /// PA_DV
            /// </summary>
            PA_DV,

            /// <summary>
            /// SV_DV
            /// </summary>
            SV_DV,

            /// <summary>
            /// GRX TVI
            /// </summary>
            GRX_TVI,

            /// <summary>
            /// LI PB
            /// </summary>
            LI_PB,

            /// <summary>
            /// LI FDB
            /// </summary>
            LI_FDB,

            /// <summary>
            /// LI ELV
            /// </summary>
            LI_ELV,

            /// <summary>
            /// LI WBX
            /// </summary>
            LI_WBX,

            /// <summary>
            /// PWM
            /// </summary>
            PWM,

            /// <summary>
            /// Hi Lume
            /// </summary>
            Hi_Lume,
            /// <summary>
            /// LI_BCI holds 14 in PowerModule, right after Hi_Lume (13); BallastInterface also has
            /// a Hi_Lume member, but there it holds 7 and is a different type.
            /// </summary>
            LI_BCI,
            
            /// <summary>
            /// LI_BCI_WBX holds 15, one above LI_BCI, and joins the other LI_ members of this enum
            /// (LI_PB 8, LI_FDB 9, LI_ELV 10, LI_WBX 11).
            /// </summary>
            LI_BCI_WBX,
            /// <summary>
            /// Empty holds 16, the highest PowerModule value, so any member added after it takes 17
            /// and leaves Empty unchanged, while one inserted above it moves Empty to 17.
            /// </summary>
            Empty,
            // members named by 007, written here; numbers not in the first commit
            None,
            Wbx8,
            // named by 058, written here; numbers not in the first commit
            COPwBP1HPIntegralPowerSupplyADEX = 19,
            COPwDIH1HExternalPowerSupplyADEX = 20,
            PowerModule1 = 21,
            PowerModule2 = 22,
            // named by 018, written here; numbers not in the first commit
            ChiCa = 23,
            Dimmer = 24,
            FavorIEType1 = 25,
            FavorType2 = 26,
            LargeInterPanel = 27,
            NonDimmingPanel = 28,
            PDS = 29,
            Relay = 30,
            SwitchVoltage = 31,
            WBX = 32,
            nStage_1A = 33,
            xChiCa = 34,
            xInterlock = 35,
            // members named by 047, written here; numbers not in the first commit
            Interface = 36
        };
        /// <summary>
        /// Enum Power Pack
        /// </summary>
        public enum PowerPack
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            
            /// <summary>
            /// PowerPack
            /// </summary>
            PP,
            
            /// <summary>
            /// Momentary Switch
            /// </summary>
            MomentarySwitch,
            // named by 058, written here; numbers not in the first commit
            Dry_Contact_Closure = 3
        };

        /// <summary>
        /// Enum Power Supply Type
        /// </summary>
        public enum PowerSupplyType
        {
            /// <summary>
            /// Plugin type
            /// </summary>
            Plugin,

            /// <summary>
            /// Plugin 35V type
            /// </summary>
            Plugin35V,

            /// <summary>
            /// DinRail type
            /// </summary>
            DinRail,

            /// <summary>
            /// Shade type
            /// </summary>
            Shade,

            /// <summary>
            /// J-Box type
            /// </summary>
            J_Box,

            /// <summary>
            /// Individual Cellular type
            /// </summary>
            IndividualCellular,

            /// <summary>
            /// EUIndividualCellular type
            /// </summary>
            EUIndividualCellular,

            /// <summary>
            /// UKIndividualCellular type
            /// </summary>
            UKIndividualCellular,

            /// <summary>
            /// ShadesSupply10PNL type
            /// </summary>
            ShadesSupply10PNL,

            /// <summary>
            /// CellularPowerSupplyPanel
            /// </summary>
            CellularPowerSupplyPanel,

            /// <summary>
            /// myRoom_DinRail holds 10, eight above DinRail (2); PowerSupplyType has no Unknown, so
            /// an unset value reads as Plugin (0), not as any of these later members.
            /// </summary>
            myRoom_DinRail,

            /// <summary>
            /// J_Box35V holds 11, seven above J_Box (4), the same relation Plugin35V (1) has to
            /// Plugin (0) only in name, not in offset.
            /// </summary>
            J_Box35V,

            /// <summary>
            /// QSShadePowerSupply30Panel holds 12, the highest PowerSupplyType value;
            /// ShadesSupply10PNL sits at 8 and Shade at 3, so the shade-related members are spread
            /// across the enum.
            /// </summary>
            QSShadePowerSupply30Panel,
            // named by 018, written here; numbers not in the first commit
            NonPowerSupply = 13,
            PowerPack = 14,
            PowerSupplyThreePortTrim = 15,
            QSPS_24V_DIN = 16,
            QSPS_24V_JBox = 17,
            QSPS_35V_Cellular_JBox = 18,
            QSPS_35V_DIN = 19,
            QSPS_35V_Individual_Cellular_JBox_EU = 20,
            QSPS_35V_Individual_Cellular_JBox_UK = 21,
            QSPS_35V_JBox = 22,
            QSShadePanel4021 = 23,
            QsPowerSupply30PNL = 24,
            QsPowerSupplyWithRoomController = 25,
            SPD_24V_DIN = 26,
            SPD_35V_Tiny_DIN = 27,
            ThreePortPowerSupply = 28
        };

        /// <summary>
        /// Enum Processor
        /// </summary>
        public enum Processor
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            
            /// <summary>
            /// HQ Processor
            /// </summary>
            HQP6_2,

            /// <summary>
            /// HQ Processor
            /// </summary>
            HQP6_1,

            /// <summary>
            /// HQ Processor
            /// </summary>
            HQP6_MDU,

            /// <summary>
            /// HQ Processor
            /// </summary>
            HQP6_MDU_1,

            /// <summary>
            /// Hospitality Hub
            /// </summary>
            GCU_HOSP,

            /// <summary>
            /// Hospitality Hub
            /// </summary>
            GCU_HOSP1,

            /// <summary>
            /// Phoenix Processor
            /// </summary>
            PhoenixProc,

            /// <summary>
            /// Phoenix Processor
            /// </summary>
            Phoenix1P2L2E,

            /// <summary>
            /// Phoenix Processor
            /// </summary>
            Phoenix1P1L1E,

            /// <summary>
            /// Phoenix Processor
            /// </summary>
            PhoenixMDU1P2L2E,

            /// <summary>
            /// Phoenix Processor
            /// </summary>
            PhoenixMDU1P1L1E,

            /// <summary>
            /// Wireless Hub (GCU IQ)
            /// </summary>
            Q_RF,

            /// <summary>
            /// Janus processor kit
            /// </summary>
            JanusProcessorKit,

            /// <summary>
            /// Janus processor ceiling mount
            /// </summary>
            JanusProcessorCeilingMount,
            
            /// <summary>
            /// part number for H, which has a JP2LNW, without battery
            /// Wireless Hub (GCU Homeworks)
            /// </summary>
            H_RF,
            // members named by 007, written here; numbers not in the first commit
            WiredProcessor,
            WiredEnvisionProcessor,
            // named by 058, written here; numbers not in the first commit
            QS_1L = 18,
            QS_2L = 19,
            // named by 018, written here; numbers not in the first commit
            ClearConnect = 20,
            GCU_1ChLink = 21,
            GCU_2ChLink = 22,
            HQP6_1Link = 23,
            HQP6_2Link = 24,
            Janus = 25,
            MDU_1ChLink = 26,
            MDU_2ChLink = 27,
            P1L2E = 28,
            P2L2E = 29,
            P2P1L2E = 30,
            P2P2L2E = 31,
            PhoenixHubQuantumProcessor = 32,
            PhoenixHubQuantumProcessorResi = 33,
            PhoenixTestBench = 34,
            QuantumProcessor = 35
        };

        /// <summary>
        /// Enum Quantum Hub
        /// </summary>
        public enum QuantumHubs
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            
            /// <summary>
            /// 1 Link
            /// </summary>
            QP_1L,

            /// <summary>
            /// 2 Link
            /// </summary>
            QP_2L,

            /// <summary>
            /// 2 Link 1 Eclipse
            /// </summary>
            QP_2L1E_CPN8369,

            /// <summary>
            ///  2 Link
            /// </summary>
            QP2,

            /// <summary>
            ///  3 Link
            /// </summary>
            QP3,

            /// <summary>
            ///  4 Link
            /// </summary>
            QP4,

            /// <summary>
            ///  5 Link 1 Eclipse 1 LED
            /// </summary>
            QP5_1L,

            /// <summary>
            ///  5 Link
            /// </summary>
            QP5_2L,

            /// <summary>
            ///  5 Link
            /// </summary>
            QP5_4L,

            /// <summary>
            ///  8 Link 1 Eclipse. Remote Eclipse charges IQ.
            /// </summary>
            QP8,
            
            /// <summary>
            /// 5 Link (2 Links, 2 Eclipse, 1 Ext Light, 1 Int Light, 1 LED Link)
            /// </summary>
            QP5_2L_EM,
            // named by 058, written here; numbers not in the first commit
            PhoenixDin6 = 12,
            PhoenixQP2L = 13,
            // named by 018, written here; numbers not in the first commit
            PhoenixQP5_2L = 14,
            // named by 018, written here; numbers not in the first commit
            LEDLM1L = 15,
            LEDLM2L = 16,
            Phonenix1L2ELinear = 17,
            LEDLM4L = 18,
            Recessed1L2E = 19,
            Recessed2L2E = 20,
            Recessed2L1E = 21,
            FeatureHub2E1L = 22,
            // named by 047's PoE report, written here; numbers not in the first commit
            v1 = 23,
            v2 = 24,
            v3 = 25,
            v10 = 26
        };
        
        /// <summary>
        /// Enum Quantum Panels
        /// </summary>
        public enum QuantumPanels
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            
            /// <summary>
            /// Low Voltage Lighting Control Panel
            /// </summary>
            LP_CCP,

            /// <summary>
            /// Quantum General Purpose Panel
            /// </summary>
            GP,

            /// <summary>
            /// The Q XP Panel supports one link, one switch and one wall box 
            /// </summary>
            XP
        };

        /// <summary>
        /// Enum Quantum Systems
        /// </summary>
        public enum QuantumFrontEndTools
        {
            /// <summary>
            /// Unknown Tool
            /// </summary>
            Unknown,
            
            /// <summary>
            /// Server
            /// </summary>
            Server,
            
            /// <summary>
            /// PC
            /// </summary>
            PC,
            
            /// <summary>
            /// Ethernet
            /// </summary>
            Ethernet,
            // named by 020 (the floor plan)
            QpbAsystemInterface = 4
        };

        /// <summary>
        /// Enum ViertiKeypads
        /// </summary>
        public enum ViertiKeypads
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// ViertiKeypad_2B
            /// </summary>
            ViertiKeypad_2B,

            /// <summary>
            /// ViertiKeypad_3BRL
            /// </summary>
            ViertiKeypad_3BRL,

            /// <summary>
            /// ViertiKeypad_4B
            /// </summary>
            ViertiKeypad_4B,

            /// <summary>
            /// ViertiHybridKeypad_2B
            /// </summary>
            ViertiHybridKeypad_2B,

            /// <summary>
            /// ViertiHybridKeypad_3BRL
            /// </summary>
            ViertiHybridKeypad_3BRL,

            /// <summary>
            /// ViertiHybridKeypad_4B
            /// </summary>
            ViertiHybridKeypad_4B,

            /// <summary>
            /// ViertiHybridSwitch_2B
            /// </summary>
            ViertiHybridSwitch_2B,

            /// <summary>
            /// ViertiHybridSwitch_3BRL
            /// </summary>
            ViertiHybridSwitch_3BRL,

            /// <summary>
            /// ViertiHybridSwitch_4B
            /// </summary>
            ViertiHybridSwitch_4B,

            /// <summary>
            /// ViertiHybridKeypad_2B2B
            /// </summary>
            ViertiHybridKeypad_2B2B,

            /// <summary>
            /// ViertiHybridKeypad_2B3B
            /// </summary>
            ViertiHybridKeypad_2B3B,

            /// <summary>
            /// ViertiHybridKeypad_2B4B
            /// </summary>
            ViertiHybridKeypad_2B4B,

            /// <summary>
            /// ViertiHybridKeypad_3B2B
            /// </summary>
            ViertiHybridKeypad_3B2B,

            /// <summary>
            /// ViertiHybridKeypad_3B3B
            /// </summary>
            ViertiHybridKeypad_3B3B,

            /// <summary>
            /// ViertiHybridKeypad_3B4B
            /// </summary>
            ViertiHybridKeypad_3B4B,
            /// <summary>
            /// ViertiHybridKeypad_4B2B
            /// </summary>
            ViertiHybridKeypad_4B2B,

            /// <summary>
            /// ViertiHybridKeypad_4B3B
            /// </summary>
            ViertiHybridKeypad_4B3B,

            /// <summary>
            /// ViertiHybridKeypad_4B4B
            /// </summary>
            ViertiHybridKeypad_4B4B,

            /// <summary>
            /// ViertiKeypad_2B2B
            /// </summary>
            ViertiKeypad_2B2B,

            /// <summary>
            /// ViertiKeypad_2B3B
            /// </summary>
            ViertiKeypad_2B3B,

            /// <summary>
            /// ViertiKeypad_2B4B
            /// </summary>
            ViertiKeypad_2B4B,

            /// <summary>
            /// ViertiKeypad_3B2B
            /// </summary>
            ViertiKeypad_3B2B,

            /// <summary>
            /// ViertiKeypad_3B3B
            /// </summary>
            ViertiKeypad_3B3B,

            /// <summary>
            /// ViertiKeypad_3B4B
            /// </summary>
            ViertiKeypad_3B4B,

            /// <summary>
            /// ViertiKeypad_4B2B
            /// </summary>
            ViertiKeypad_4B2B,

            /// <summary>
            /// ViertiKeypad_4B3B
            /// </summary>
            ViertiKeypad_4B3B,

            /// <summary>
            /// ViertiKeypad_4B4B
            /// </summary>
            ViertiKeypad_4B4B,

            /// <summary>
            /// ViertiHybridSwitch_2B2B
            /// </summary>
            ViertiHybridSwitch_2B2B,

            /// <summary>
            /// ViertiHybridSwitch_2B3B
            /// </summary>
            ViertiHybridSwitch_2B3B,

            /// <summary>
            /// ViertiHybridSwitch_2B4B
            /// </summary>
            ViertiHybridSwitch_2B4B,

            /// <summary>
            /// ViertiHybridSwitch_3B2B
            /// </summary>
            ViertiHybridSwitch_3B2B,

            /// <summary>
            /// ViertiHybridSwitch_3B3B
            /// </summary>
            ViertiHybridSwitch_3B3B,

            /// <summary>
            /// ViertiHybridSwitch_3B4B
            /// </summary>
            ViertiHybridSwitch_3B4B,

            /// <summary>
            /// ViertiHybridSwitch_4B2B
            /// </summary>
            ViertiHybridSwitch_4B2B,

            /// <summary>
            /// ViertiHybridSwitch_4B3B
            /// </summary>
            ViertiHybridSwitch_4B3B,

            /// <summary>
            /// ViertiHybridSwitch_4B4B
            /// </summary>
            ViertiHybridSwitch_4B4B,

            // The members that the catalogue (036) names.
            AllEngv = 37,
            B = 38,
            Ctr = 39,
            Empty_L20_L21 = 40,
            L03_L02 = 41,
            L03_L03 = 42,
            L05_L01 = 43,
            L05_L03 = 44,
            L06_Empty = 45,
            L06_L01 = 46,
            L08_L15 = 47,
            L10_C10_L20 = 48,
            L10_L19 = 49,
            L12_L02 = 50,
            L14_L06 = 51,
            L18_L01 = 52,
            L20_C11_L21_C11 = 53,
            L20_C12_L21_C12 = 54,
            L20_C22_L21_C13 = 55,
            L21_B_L20 = 56,
            L21_C10_L20 = 57,
            L21_L25_C11 = 58,
            L23_L18 = 59,
            L24_L19 = 60,
            L26_L20 = 61,
            L32_L31 = 62,
            M01_M02 = 63,
            M03_M04 = 64,
            S01_S01_Empty = 65,
            S01_S01_S01 = 66,
            S06_S06 = 67,
            // named by 018, written here; numbers not in the first commit
            Vierti_2B_OfflineImagePullDownMenu = 68,
            Vierti_2B_RecentlyAddedImagePullDownMenu = 69,
            Vierti_2B_StartingImagePullDownMenu = 70,
            Vierti_3BRL_OfflineImagePullDownMenu = 71,
            Vierti_3BRL_RecentlyAddedImagePullDownMenu = 72,
            Vierti_3BRL_StartingImagePullDownMenu = 73,
            Vierti_4BGang2B3BRL_OfflineImagePullDownMenu = 74,
            Vierti_4BGang2B3BRL_RecentlyAddedImagePullDownMenu = 75,
            Vierti_4BGang2B3BRL_StartingImagePullDownMenu = 76,
            Vierti_4BGang2B4B_OfflineImagePullDownMenu = 77,
            Vierti_4BGang2B4B_RecentlyAddedImagePullDownMenu = 78,
            Vierti_4BGang2B4B_StartingImagePullDownMenu = 79,
            Vierti_4BGang2B_OfflineImagePullDownMenu = 80,
            Vierti_4BGang2B_RecentlyAddedImagePullDownMenu = 81,
            Vierti_4BGang2B_StartingImagePullDownMenu = 82,
            Vierti_4BGang3BRL2B_OfflineImagePullDownMenu = 83,
            Vierti_4BGang3BRL2B_RecentlyAddedImagePullDownMenu = 84,
            Vierti_4BGang3BRL2B_StartingImagePullDownMenu = 85,
            Vierti_4BGang3BRL3BRL_OfflineImagePullDownMenu = 86,
            Vierti_4BGang3BRL3BRL_RecentlyAddedImagePullDownMenu = 87,
            Vierti_4BGang3BRL3BRL_StartingImagePullDownMenu = 88,
            Vierti_4BGang3BRL4B_OfflineImagePullDownMenu = 89,
            Vierti_4BGang3BRL4B_RecentlyAddedImagePullDownMenu = 90,
            Vierti_4BGang3BRL4B_StartingImagePullDownMenu = 91,
            Vierti_4BGang4B2B_OfflineImagePullDownMenu = 92,
            Vierti_4BGang4B2B_RecentlyAddedImagePullDownMenu = 93,
            Vierti_4BGang4B2B_StartingImagePullDownMenu = 94,
            Vierti_4BGang4B3BRL_OfflineImagePullDownMenu = 95,
            Vierti_4BGang4B3BRL_RecentlyAddedImagePullDownMenu = 96,
            Vierti_4BGang4B3BRL_StartingImagePullDownMenu = 97,
            Vierti_4BGang4B4B_OfflineImagePullDownMenu = 98,
            Vierti_4BGang4B4B_RecentlyAddedImagePullDownMenu = 99,
            Vierti_4BGang4B4B_StartingImagePullDownMenu = 100,
            Vierti_4B_OfflineImagePullDownMenu = 101,
            Vierti_4B_RecentlyAddedImagePullDownMenu = 102,
            Vierti_4B_StartingImagePullDownMenu = 103
        };

        /// <summary>
        /// Enum QSSlider
        /// </summary>
        public enum QSSlider
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            
            /// <summary>
            /// 1 Zone Slider with Switch
            /// </summary>
            OneZones_TakeSwitch,

            /// <summary>
            /// 2 Zone Slider with Switch
            /// </summary>
            TwoZones_TakeSwitch,

            /// <summary>
            /// 3 Zone Slider with Switch
            /// </summary>
            ThreeZones_TakeSwitch,

            /// <summary>
            /// 4 Zone Slider with Switch
            /// </summary>
            FourZones_TakeSwitch,
            /// <summary>
            /// 5 Zone Slider with Switch
            /// </summary>
            FiveZones_TakeSwitch,

            /// <summary>
            /// 6 Zone Slider with Switch
            /// </summary>
            SixZones_TakeSwitch,

            /// <summary>
            /// 7 Zone Slider with Switch
            /// </summary>
            SevenZones_TakeSwitch,

            /// <summary>
            /// 8 Zone Slider with Switch
            /// </summary>
            EightZones_TakeSwitch,

            /// <summary>
            ///  9 Zone Slider with Switch
            /// </summary>
            NineZones_TakeSwitch,

            /// <summary>
            ///  10 Zone Slider with Switch
            /// </summary>
            TenZones_TakeSwitch,

            /// <summary>
            /// 11 Zone Slider with Switch
            /// </summary>
            ElevenZones_TakeSwitch,

            /// <summary>
            /// 12 Zone Slider with Switch
            /// </summary>
            TwelveZones_TakeSwitch,

            /// <summary>
            /// 13 Zone Slider with Switch
            /// </summary>
            ThirteenZones_TakeSwitch,

            /// <summary>
            /// 14 Zone Slider with Switch
            /// </summary>
            FourteenZones_TakeSwitch,

            /// <summary>
            /// 15 Zone Slider with Switch
            /// </summary>
            FifteenZones_TakeSwitch,

            /// <summary>
            /// 2 Zone Slider without Switch
            /// </summary>
            TwoZones,

            /// <summary>
            /// 3 Zone Slider without Switch
            /// </summary>
            ThreeZones,

            /// <summary>
            /// 4 Zone Slider without Switch
            /// </summary>
            FourZones,

            /// <summary>
            /// 5 Zone Slider without Switch
            /// </summary>
            FiveZones,

            /// <summary>
            /// 6 Zone Slider without Switch
            /// </summary>
            SixZones,

            /// <summary>
            /// 7 Zone Slider without Switch
            /// </summary>
            SevenZones,

            /// <summary>
            /// 8 Zone Slider without Switch
            /// </summary>
            EightZones,

            /// <summary>
            /// 9 Zone Slider without Switch
            /// </summary>
            NineZones,

            /// <summary>
            /// 10 Zone Slider without Switch
            /// </summary>
            TenZones,

            /// <summary>
            /// 11 Zone Slider without Switch
            /// </summary>
            ElevenZones,

            /// <summary>
            /// 12 Zone Slider without Switch
            /// </summary>
            TwelveZones,

            /// <summary>
            /// 13 Zone Slider without Switch
            /// </summary>
            ThirteenZones,

            /// <summary>
            /// 14 Zone Slider without Switch
            /// </summary>
            FourteenZones,

            /// <summary>
            /// 15 Zone Slider without Switch
            /// </summary>
            FifteenZones,

            /// <summary>
            /// 16 Zone Slider without Switch
            /// </summary>
            SixteenZones
        };

        /// <summary>
        /// Enum QS Panels
        /// </summary>
        public enum QSPanels
        {
            /// <summary>
            /// Low Voltage Panel Lighting Control Panel
            /// </summary>
            QSDINRailPanel,

            /// <summary>
            /// Low Voltage Panel Lighting Control Panel
            /// </summary>
            QSDINRailPanel120V
        };

        /// <summary>
        /// Enum Repeater Type
        /// </summary>
        public enum RepeaterType
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// Main repeater
            /// </summary>
            MainRepeater,

            /// <summary>
            /// Long antenna hybrid repeater
            /// </summary>
            LongAntennaHybridRepeater,

            /// <summary>
            /// Short antenna hybrid repeater
            /// </summary>
            ShortAntennaHybridRepeater,
            // named by 018, written here; numbers not in the first commit
            AuxiliaryRepeater_FromBigAntenna = 4,
            AuxiliaryRepeater_FromSmallAntenna = 5
        };

        /// <summary>
        /// Enum RPM Kits
        /// </summary>
        public enum RPMKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// 4 Amp Dimmer
            /// </summary>
            RPM_4A,
            /// <summary>
            /// 4 Universal
            /// </summary>
            RPM_4U,
            /// <summary>
            /// 4 Square Footage
            /// </summary>
            RPM_4FSQ,
            /// <summary>
            /// 4 Mechanical
            /// </summary>
            RPM_4M,

            /// <summary>
            /// 4R RPM  OEM
            /// </summary>
            RPM_4R,

            /// <summary>
            /// 4V RPM Dimmer
            /// </summary>
            TVM_Kit,
            // members named by 007, written here; numbers not in the first commit
            EightAmpRPMShadeKit,
            TwelveAmpRPMShadeKit,
            TwentyAmpRPMShadeKit,
            RPMHomeBridge,
            RPM,
            // named by 033, written here; numbers not in the first commit
            RPMBreakerModule = 12,
            RPMDimmedBreakerModule = 13,
            RPMModule = 14,
            RPMRelayModule = 15,
            RPMSwitchedBreakerModule = 16,
            // named by 018, written here; numbers not in the first commit
            KIT = 17,
            _4A = 18,
            _4F = 19,
            _4M = 20,
            _4R = 21,
            _4U = 22,
            // named by 047's wiring report, written here; numbers not in the first commit
            RPMKit_4_HV_1 = 23,
            RPMKit_3_HV_1 = 24,
            RPMKit_2_HV_1 = 25,
            RPMKit_1_HV_1 = 26,
            RPMKit_1_HV_2 = 27
        };

        /// <summary>
        /// Enum Shade Kits
        /// </summary>
        public enum ShadeKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            /// <summary>
            /// Blackout holds 1 as the first ShadeKits member after Unknown; each later member is
            /// one more, up to PeacockDrapery at 20, and ShadeKits has no Empty member.
            /// </summary>
            Blackout,
            /// <summary>
            /// Drape holds 2; PeacockDrapery at 20 is a separate member with no numeric link to it.
            /// </summary>
            Drape,
            /// <summary>
            /// ProjectionScreen holds 3.
            /// </summary>
            ProjectionScreen,
            /// <summary>
            /// SunScreen holds 4.
            /// </summary>
            SunScreen,
            /// <summary>
            /// Cellular holds 5; PowerSupplyType has IndividualCellular and related members, but
            /// those belong to another enum and cannot be compared with this value.
            /// </summary>
            Cellular,
            /// <summary>
            /// Roller holds 6.
            /// </summary>
            Roller,
            /// <summary>
            /// BottomUp holds 7.
            /// </summary>
            BottomUp,
            /// <summary>
            /// Skylight holds 8 here, while CCODaylightPackageType.Skylight holds 3; same name,
            /// distinct types and values.
            /// </summary>
            Skylight,
            /// <summary>
            /// Kirbe holds 9.
            /// </summary>
            Kirbe,
            /// <summary>
            /// Roman holds 10.
            /// </summary>
            Roman,
            /// <summary>
            /// Pleated holds 11.
            /// </summary>
            Pleated,
            /// <summary>
            /// Killdeer holds 12.
            /// </summary>
            Killdeer,
            /// <summary>
            /// SoftSheer holds 13, while TriathlonSoftSheerBlind, sharing part of its name, holds
            /// 17.
            /// </summary>
            SoftSheer,
            /// <summary>
            /// Godwit holds 14.
            /// </summary>
            Godwit,
            /// <summary>
            /// FashionHoneycombShade holds 15.
            /// </summary>
            FashionHoneycombShade,
            /// <summary>
            /// SkylightHoneycombShade holds 16, eight above Skylight.
            /// </summary>
            SkylightHoneycombShade,
            /// <summary>
            /// TriathlonSoftSheerBlind holds 17; VenetianBlindsKits is a separate enum, so
            /// blind-type members are not all gathered here.
            /// </summary>
            TriathlonSoftSheerBlind,
            /// <summary>
            /// SnowyOwl holds 18.
            /// </summary>
            SnowyOwl,
            /// <summary>
            /// SawDust holds 19.
            /// </summary>
            SawDust,
            /// <summary>
            /// PeacockDrapery holds 20, the highest ShadeKits value; a member appended after it
            /// takes 21 and moves nothing.
            /// </summary>
            PeacockDrapery,
            // named by 018, written here; numbers not in the first commit
            BlackoutRollerShade = 21,
            BottomUpShade = 22,
            DoubleRollerShade = 23,
            Drapery = 24,
            FashionDrapery = 25,
            FashionRollerShade = 26,
            HorizontalSheerBlind = 27,
            KirbeShade = 28,
            MountaineerRollerShade = 29,
            MountaineerSkylightShade = 30,
            None = 31,
            PleatedShade = 32,
            RollerShade = 33,
            RomanShade = 34,
            SkylightShade = 35,
            TriathlonHoneycombShade = 36,
            TriathlonHorizontalSheerBlind = 37
        };

        /// <summary>
        /// Enum System Button Group Engraving Kit Type
        /// </summary>
        public enum SystemButtonGroupEngravingKitType
        {
            /// <summary>
            /// Lights
            /// </summary>
            Lights = 1,

            /// <summary>
            /// Shades
            /// </summary>
            Shades,

            /// <summary>
            /// Audio
            /// </summary>
            Audio,

            /// <summary>
            /// Fans
            /// </summary>
            Fans,

            /// <summary>
            /// Horizontal sheer blinds
            /// </summary>
            HorizontalSheerBlinds,

            /// <summary>
            /// Appliances
            /// </summary>
            Appliances
        };

        /// <summary>
        /// Enum Temperature Sensor Kits
        /// </summary>
        public enum TempSensorKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// Temperature sensor
            /// </summary>
            TempSensor,
            // named by 018, written here; numbers not in the first commit
            NewTempSensor = 2
        };
        
        /// <summary>
        /// Enum Wall Mount Sensor Kits
        /// </summary>
        public enum WallMountOccSensorKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            
            /// <summary>
            /// Wireless
            /// </summary>
            Wireless,

            /// <summary>
            /// LOS Dual Technology
            /// </summary>
            LOS_WDT,

            /// <summary>
            /// LOS Infrared
            /// </summary>
            LOS_WIR,

            /// <summary>
            /// Empty
            /// </summary>
            Empty,
            // named by 058, written here; numbers not in the first commit
            LRF2_OWLB = 5,
            // named by 018, written here; numbers not in the first commit
            WallMountOccSensorBaseKit = 6,
            WallMountOccSensorWdtKit = 7,
            WallMountOccSensorWirelessKit = 8
        }

        /// <summary>
        /// Enum Third Party Accessories
        /// </summary>
        public enum ThirdPartyAccessories
        {
            /// <summary>
            /// Unknown 
            /// </summary>
            Unknown,

            /// <summary>
            /// ThirdPartyAccessories - Schuko Receptacle
            /// </summary>
            SchukoReceptacle,
            
            /// <summary>
            /// ThirdPartyAccessories - UK Receptacle
            /// </summary>
            UKReceptacle,

            /// <summary>
            /// ThirdPartyAccessories - French Receptacle
            /// </summary>
            FrenchReceptacle,

            /// <summary>
            /// ThirdPartyAccessories - Chinese Receptacle
            /// </summary>
            ChineseReceptacle,

            /// <summary>
            /// Single USB Receptacle as third party device
            /// </summary>
            SingleUSBReceptacle,

            /// <summary>
            /// Dual USB Receptacle as third party device
            /// </summary>
            DualUSBReceptacle,

            /// <summary>
            /// Data Socket as third party device
            /// </summary>
            DataSocket,

            /// <summary>
            /// Coastal source via node
            /// </summary>
            CoastalSourceViaNode,

            /// <summary>
            /// Vierti Juniper third party device
            /// </summary>
            TJVierti,
            // members named by 007, written here; numbers not in the first commit
            AisleLight,
            // named by 018, written here; numbers not in the first commit
            None = 11
        };

        /// <summary>
        /// Enum Downstream Receptacle
        /// </summary>
        public enum ThirdPartyDownstreamReceptacles
        {
            /// <summary>
            /// Unknown Model
            /// </summary>
            Unknown,

            /// <summary>
            /// third_party_downstream_receptacle- Third Party Downstream Receptacle - Third Party Downstream Receptacle Group
            /// </summary>
            ThirdPartyDownstreamReceptacleGroup,

            /// <summary>
            /// third_party_downstream_receptacle- Third Party Downstream Receptacle
            /// </summary>
            ThirdPartyDownstreamReceptacle,
            // named by 058, written here; numbers not in the first commit
            Wiser = 3
        };


        /// <summary>
        /// Enum Touchscreen Keypad
        /// </summary>
        public enum TouchscreenKeypad
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            
            /// <summary>
            /// 5 inch Touchscreenkeypad in white finish
            /// </summary>
            TouchscreenKeypadWhite,
            
            /// <summary>
            /// 5 inch Touchscreenkeypad in black finish
            /// </summary>
            TouchscreenKeypadBlack,
            // members named by 007, written here; numbers not in the first commit
            Touchscreen,
            WallStation,
            // named by 018, written here; numbers not in the first commit
            TouchscreenKeypad_DarkStartingImagePullDownMenu = 5,
            TouchscreenKeypad_LightStartingImagePullDownMenu = 6
        };

        /// <summary>
        /// Enum Unusual Daylight Sensor Kits
        /// </summary>
        public enum UnusualDaylightSensorKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            /// <summary>
            /// Daylight Transmitter
            /// </summary>
            DaylightTransmitter,
            /// <summary>
            /// Daylight Transmitter Package
            /// </summary>
            DaylightTransmitterPackage,
            // named by 058, written here; numbers not in the first commit
            GEMSLINKTransmitter = 3,
            // named by 018, written here; numbers not in the first commit
            Sensor = 4,
            SensorPack = 5,
            _Blank = 6
        }

        /// <summary>
        /// Class UnusualOccSensorKits
        /// </summary>
        public enum UnusualOccSensorKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// Wall, Line, Corner Unit
            /// </summary>
            WLCU,

            /// <summary>
            /// Occupancy Transmitter
            /// </summary>
            OccupancyTransmitter,
            
            /// <summary>
            /// U Occupancy Transmitter
            /// </summary>
            UOccupancyTransmitter,

            /// <summary>
            /// Empty
            /// </summary>
            Empty,
            // named by 018, written here; numbers not in the first commit
            OS_UNSUAL_NAV = 5,
            OS_WLCU = 6,
            RMJS = 7,
            URMJS = 8
        }

        /// <summary>
        /// Enum Venetian Blind
        /// </summary>
        public enum VenetianBlindsKits
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,
            
            /// <summary>
            /// Venetian Blindss
            /// </summary>
            VenetianBlinds,
            // named by 018, written here; numbers not in the first commit
            VenetianBlindsKits_None = 2,
            VenetianBlindsKits_Wood = 3
        };



        /// <summary>
        /// Enum ViveReceptacles Receptacles
        /// </summary>
        public enum ViveReceptacles
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown,

            /// <summary>
            /// Vive Split Receptacle
            /// </summary>
            ViveSplitReceptacle,

            /// <summary>
            /// Vive Duplex Receptacle
            /// </summary>
            ViveDuplexReceptacle,

            /// <summary>
            /// Vive Split Receptacle 20A
            /// </summary>
            ViveSplitReceptacle20,

            /// <summary>
            /// Vive Duplex Receptacle 20A
            /// </summary>
            ViveDuplexReceptacle20,
            // named by 018, written here; numbers not in the first commit
            DuplexReceptacle15A = 5,
            DuplexReceptacle20A = 6,
            Simplex = 7,
            Split15A = 8,
            Split20A = 9
        };

		#region SeeTemp Kits
		/// <summary>
		/// See temperature kits
		/// </summary>
		public enum seeTempKits
		{
			/// <summary>
			/// Unknown Kit
			/// </summary>
			Unknown,

			/// <summary>
			/// Temperature in Fahrenheit
			/// </summary>
			seeTempFahrenheit,

			/// <summary>
			/// Temperature in Celsius
			/// </summary>
			seeTempCelsius,
			// named by 018, written here; numbers not in the first commit
			Celsius = 3,
			Fahrenheit = 4,
			None = 5,
			SeeTemp = 6
		};
		#endregion

		#region seeTouch Tabletop Keypad

		/// <summary>
		/// See Touch Tabletop Keypad kits
		/// </summary>
		public enum seeTouchTabletopKeypadKits
		{
			/// <summary>
			/// Unknown Tabletop Keypad Kit
			/// </summary>
			Unknown,

			/// <summary>
			/// See Touch 5 Network and Remote Wire RL,  
			/// </summary>
			seeTouchT5RL,

			/// <summary>
			/// See Touch 5 Network and Remote Wire Shades
			/// </summary>
			seeTouchT5Shades, 

			/// <summary>
			/// See Touch 10 Network and Remote Wire RL,  
			/// </summary>
			seeTouchT10RL,

			/// <summary>
			/// See Touch 10 Network and Remote Wire Shades
			/// </summary>
			seeTouchT10Shades,

			/// <summary>
			/// See Touch 15 Network and Remote Wire RL,  
			/// </summary>
			seeTouchT15RL,

			/// <summary>
			/// See Touch 15 Network and Remote Wire Shades
			/// </summary>
			seeTouchT15Shades,
			// named by 018, written here; numbers not in the first commit
			Empty = 7,
			NoKitSelected = 8,
			T10 = 9,
			T10R = 10,
			T15 = 11,
			T15R = 12,
			T5 = 13,
			T5R = 14
		};

		#endregion


		#region seeTouch Wall Button Kits

		/// <summary>
		/// See Touch Wall Button Kits includes all system and control button kits
		/// </summary>
		public enum seeTouchWallButtonKits
		{
			/// <summary>
			/// Unknown
			/// </summary>
			Unknown,

			/// <summary>
			/// seeTouch 1 Network, Raise/Lower Wallbutton - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			seeTouch1B,

			/// <summary>
			/// seeTouch 2 Network, Raise/Lower Wallbutton - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			seeTouch2B,

			/// <summary>
			/// HWI seeTouch 2 Network, Raise/Lower Wallbutton - HWI Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			HWIseeTouch2B,
			
			/// <summary>
			/// seeTouch 2 Network, Remote Wire Raise/Lower Wallbutton- Local Raise/Lower and Remote Load Communication
			/// </summary>
			seeTouch2BRL,

			/// <summary>
			/// seeTouch 2 Network with Occupancy, Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load \nCommunication
			/// </summary>
			seeTouch2BRLIR,
			
			/// <summary>
			/// seeTouch 3 Network, Raise/Lower Wallbutton - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			seeTouch3B,

			/// <summary>
			/// seeTouch 3 Network, Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load Communication
			/// </summary>
			seeTouch3BRL,

			/// <summary>
			/// seeTouch 3 Network Raise/lower, Remote Wire with Occupancy, Remote Wire Raise/Lower Wallbutton - \nLocal Raise/Lower and Remote Load Communication
			/// </summary>
			seeTouch3BRLIR,

			/// <summary>
			/// seeTouch 4 Network, Raise/Lower Wallbutton - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			seeTouch4B,
            			
			/// <summary>
			/// seeTouch 4 Network, Raise/Lower Wallbutton - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			seeTouch4S,

			/// <summary>
			/// HWI seeTouch 4 Network, Raise/Lower Wallbutton - HWI Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			HWIseeTouch4S,

            /// <summary> 
            /// seeTouch 4 Network, Direct Output, Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load \nCommunication
            /// </summary>
            seeTouch4FS,

			/// <summary>
			/// seeTouch 5 Network, Raise/Lower Wallbutton - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			seeTouch4SIR,
            
			/// <summary>
			/// seeTouch 5 Network, Raise/Lower Wallbutton - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			seeTouch5B,

			/// <summary>
			/// seeTouch 5 Network, Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load Communication
			/// </summary>
			seeTouch5BRL,

			/// <summary>
			/// HWI seeTouch 5 Network, Remote Wire Raise/Lower Wallbutton - HWI Local Raise/Lower and Remote Load \nCommunication
			/// </summary>
			HWIseeTouch5BRL,

			/// <summary>
			/// seeTouch 5 Network, Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load Communication
			/// </summary>
			seeTouch5BRLIR,

			/// <summary>
			/// 5 Network, Direct Output, Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load \nCommunication
			/// </summary>
			seeTouch5FS,

			/// <summary>
			/// 6 Network, Raise/Lower Wallbutton - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			seeTouch6B,

			/// <summary>
			/// 6 Network, Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load Communication
			/// </summary>
			seeTouch6BRL,

            /// <summary>
            /// HWI seeTouch 6 Network, Remote Wire Raise/Lower Wallbutton - HWI Local Raise/Lower and Remote Load \nCommunication
            /// </summary>
            HWIseeTouch6BRL,

            /// <summary>
			/// 7 Network, Raise/Lower Wallbutton - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			seeTouch7B,

			/// <summary>
			/// Homeowner Keypad
			/// </summary>
			HomeownerKeypad,

			/// <summary>
			/// 10 Network, Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load Communication
			/// </summary>
			seeTouch10BRL,

			/// <summary>
			/// 10 Network, Repeater, Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load \nCommunication
			/// </summary>
			seeTouch10IR,

			/// <summary>
			/// 3 Network, Direct, Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load \nCommunication
			/// </summary>
			seeTouch3BD,

			/// <summary>
			/// 2 Network Scene/Raise/Lower 
			/// </summary>
			seeTouch2RLD,

			/// <summary>
			/// 1 Network Scene/Raise/Lower 
			/// </summary>
			seeTouch1RLD,

			/// <summary>
			/// 2 Network Scene/Raise/Lower - No Space between buttons
			/// </summary>
			seeTouch2BWithSpaces,

			/// <summary>
			/// 3 Network Scene/Raise/Lower - No Space between buttons
			/// </summary>
			seeTouch3BWithSpaces,

			/// <summary>
			/// 3 Network, Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load Communication - No \nSpace between buttons
			/// </summary>
			seeTouch3BRLWithSpaces,

			/// <summary>
			/// HWI, 3 Network, Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load Communication - No \nSpace between buttons
			/// </summary>
			HWIseeTouch3BRLWithSpaces,		

			/// <summary>
			/// 4 Network Scene/Raise/Lower - No Space between buttons and No Raise/low button for white 4B
			/// </summary>
			seeTouch4BWithSpaces,
			
			/// <summary>
			/// 5 Network Scene/Raise/Lower - No Space between buttons
			/// </summary>
			seeTouch5BWithSpaces,
			
			/// <summary>
			///  Hybrid Seetouch 3 Network, Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load Communication - No \nSpace between buttons
			/// </summary>
			HybridSeeTouch3BRLWithSpaces,

			/// <summary>
			/// Hybrid Seetouch 5 Network, Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load Communication
			/// </summary>
			HybridSeeTouch5BRL,

			/// <summary>
			/// Hybrid Seetouch 6 Network, Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load Communication
			/// </summary>
			HybridSeeTouch6BRL ,

			/// <summary>
			/// Hybrid Seetouch 4 Network Smallest no Remote wires
			/// </summary>
			HybridSeeTouch4S,

			/// <summary>
			/// Hybrid Seetouch 1 Network, Remote wires/Raiselower
			/// </summary>
			HybridSeeTouch1RLD,

			/// <summary>
			/// Hybrid Seetouch 2 Network, Remote wires/Raiselower
			/// </summary>
			HybridSeeTouch2RLD,

			/// <summary>
			/// SUNNATA SIGNATURE 1 Network, Raise/Lower Wallbutton - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			Signature_W1B,

			/// <summary>
			/// SUNNATA SIGNATURE 2 Network, Raise/Lower Wallbutton, Smaller Profile - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			Signature_W2BS,
			
			/// <summary>
			/// SUNNATA SIGNATURE 3 Network, Raise/Lower Wallbutton, Smaller Profile - Local Raise/Lower and Direct Communication toAll Load Control \nDevices
			/// </summary>
			Signature_W3BS,

			/// <summary>
			/// SUNNATA SIGNATURE 3 Network, Raise/Lower Wallbutton, Smaller Profile - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			Signature_W3BSRL,

			/// <summary>
			/// SUNNATA SIGNATURE 4 Network, Smaller Profile - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			Signature_W4BS,

			/// <summary>
			/// SUNNATA SIGNATURE 4 Smallest Network buttons no RaiseLower, Smaller Profile - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			Signature_W4S,

			/// <summary>
			/// SUNNATA SIGNATURE 5 Network, Smaller Profile, Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			Signature_W5B,
			/// <summary>
			/// SUNNATA SIGNATURE 5 Network, Smaller Profile, Remote Wire Raise/Lower Wallbutton -\n Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			Signature_W5BRL,

			/// <summary>
			/// SUNNATA SIGNATURE 6 Network, Smaller Profile, Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			Signature_W6B,
			
			/// <summary>
			/// SUNNATA SIGNATURE 6 Network, Smaller Profile, Remote Wire Raise/Lower Wallbutton - \nLocal Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			Signature_W6BRL,

			/// <summary>
			/// SUNNATA SIGNATURE 7B Network, Smaller Profile,Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			Signature_W7B,

			/// <summary>
			///  1 Network R/L/D Scene Select Remote Wires for IQ wiring - 1B
			/// </summary>
			Signature_W1RLD,

			/// <summary>
			///  2 Network R/L/D Scene Select Remote Wires for IQ wiring - 2B
			/// </summary>
			Signature_W2RLD,

			/// <summary>
			/// SUNNATA SIGNATURE 3 Network, Direct Ouput, Remote Wire Scene Select,Smaller Profile, \nLocal Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			Signature_W3BD,

			/// <summary>
			/// SUNNATA SIGNATURE 2 Network, Remote Wire, Smaller Profile, programmable, Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			Signature_W2B,

			/// <summary>
			/// SUNNATA SIGNATURE 3 Network, Remote Wire, Smaller Profile, programmable, Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			Signature_W3B,

			/// <summary>
			/// SUNNATA SIGNATURE 2 Network, Remote Wire, Smaller Profile, programmable, Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			Signature_W2BRL,

			/// <summary>
			/// SUNNATA SIGNATURE 3 Network, Remote Wire, Smaller Profile, programmable, Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			Signature_W3BRL,

			/// <summary>
			/// EuroSeeTouch 10 Network Raise/Lower, Remote Wire, Local Raise/Lower and Fully Programmable Communication to \nAll Load Control Devices
			/// </summary>
			seeTouch15BRL,

			/// <summary>
			/// EuroSeeTouch 4 Network Raise/Lower, Remote Wire, Local Raise/Lower and Fully Programmable Communication to \nAll Load Control Devices
			/// </summary>
			seeTouch4BRLIR,

			/// <summary>
			/// Euroseetouch 4 Raise/Lower, Remote Wires
			/// </summary>
			seeTouch4BRL,

			/// <summary>
			/// Euroseetouch 8 Raise/Lower, Remote Wires
			/// </summary>
			seeTouch8BRL,

			/// <summary>
			/// Euroseetouch 8 Raise/Lower, Remote Wires, white kit with IR
			/// </summary>
			seeTouch8BRLIR,

			/// <summary>
			/// seeTouch 9 Network, Raise/Lower Wallbutton - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			seeTouch9B,

			/// <summary>
			/// User specified button engravings
			/// </summary>
			seeTouchCustom,

			/// <summary>
			/// Hybrid SeeTouch 3 Network, Smaller Profile - Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			HybridSeeTouch3S,

			/// <summary>
			/// seeTouch 3 Network Smallest, Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			seeTouch3S,

			/// <summary>
			/// Signature_W3S holds 68, between seeTouch3S (67) and LargeHWISeeTouch6B (69);
			/// Signature_W3BS (43) and Signature_W3B (56) are separate values, and any member
			/// inserted above this line shifts it and everything below, including Empty at 71.
			/// </summary>
			Signature_W3S,

			/// <summary>
			/// seeTouch 6 Network, Raise/Lower Wallbutton, one is unkillable button Local Raise/Lower and Direct Communication to\n All Load Control Devices
			/// </summary>
			LargeHWISeeTouch6B,

			/// <summary>
			///  seeTouch 9 Network, Raise/Lower Wallbutton, Local Raise/Lower and Direct Communication to \nAll Load Control Devices
			/// </summary>
			LargeHWISeeTouch9B,
			
			/// <summary>
			/// empty
			/// </summary>
			Empty,

			/// <summary>
			/// Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load Communication and Grafik T Load Control
			/// </summary>
			GrafikTHybridKeypad2B,

			/// <summary>
			/// Network, Raise/Lower Wallbutton - Local Raise/Lower and Direct Communication to All Load Control Devices
			/// </summary>
			GrafikTHybridKeypad4B,

			/// <summary>
			/// Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load Communication and Grafik T Load Control
			/// </summary>
			GrafikTHybridKeypad5B,
			
			/// <summary>
			/// Remote Wire Raise/Lower Wallbutton - Local Raise/Lower and Remote Load Communication and Grafik T Load Control
			/// </summary>
			GrafikTHybridKeypad6B,
			// members named by 007, written here; numbers not in the first commit
			HalfPicoKeypad,
			HalfPicoKeypadEngraved,
			LockableTask8,
			TouchpanelKeypad1,
			TouchpanelKeypad2,
			TouchpanelKeypad3,
			TouchpanelKeypad4,
			TouchpanelKeypad5,
			TknSeeTouchWallButtonKit2Button,
			TknSeeTouchWallButtonKit3Button,
			TknSeeTouchWallButtonKit1ButtonPD3,
			// named by 018, written here; numbers not in the first commit
			Blank = 87,
			ButtonKit = 88,
			CompactWall_2B = 89,
			Custom = 90,
			CustomGraphicPyramid = 91,
			FiveButton = 92,
			FourButton = 93,
			GrafikTHybrid2B = 94,
			GrafikTHybrid4B2B = 95,
			GrafikTHybrid5B2B = 96,
			GrafikTHybrid6B2B = 97,
			HWILargeButtonKeypad6BKit = 98,
			Keypad = 99,
			NEWOnly_2B = 100,
			NEWOnly_3BA = 101,
			NEWOnly_3BRL = 102,
			NEWOnly_3SA = 103,
			NEWOnly_4B_A_WithSpaces = 104,
			NEWOnly_4FS = 105,
			NEWOnly_4S = 106,
			NEWOnly_5B = 107,
			NEWOnly_5BRL = 108,
			NEWOnly_5FS = 109,
			NEWOnly_6B = 110,
			NEWOnly_6BRL = 111,
			NEWOnly_6BRLA = 112,
			NEWOnly_7B = 113,
			NEWSerial_2BRL2BRL_IR = 114,
			NEWSerial_3B_2BR_IR = 115,
			NEW_1B_ILDDrawingBrush = 116,
			NEW_2BRDrawingBrush = 117,
			NEW_3B3B_IR = 118,
			NoButtonIconRules = 119,
			NoKeypad = 120,
			OLDOnlyRpsOpenCloseRDrawingBrush = 121,
			OLD_3BR_3BR = 122,
			OldSerialILDIR_2B_WithSpaces = 123,
			OldSerialILDIR_3BRL_WithSpaces = 124,
			OldSerialILDIR_3BRL_WithSpaces_A = 125,
			OldSerialILDIR_3B_WithSpaces = 126,
			OldSerialILDIR_5B_WithSpaces = 127,
			OldSerialILD_1B = 128,
			OldSerialILD_2BR_2BRA_3Space = 129,
			OldSerialILD_2BR_2BRSpace = 130,
			OldSerialILD_3BR_2BRA_3Space = 131,
			OldSerialILD_3B_2BR_3Space = 132,
			OldSerialILD_3S = 133,
			OldSerialILD_4S = 134,
			OldSerialILD_7B = 135,
			OldSerial_2B_ILD = 136,
			OldSerial_4B_IL_WithSpaces = 137,
			Old_2BR_IL = 138,
			Old_3BR_IL = 139,
			Old_3B_IL = 140,
			Palm1B = 141,
			Palm2B = 142,
			Palm2BRL = 143,
			Palm2BRL2BRL = 144,
			Palm2BRL2BRLDoubleSwitch = 145,
			Palm2BRLIR = 146,
			Palm3B = 147,
			Palm3B2BRL = 148,
			Palm3B2BRL2BRLDoubleSwitch = 149,
			Palm3B2BRLDoubleSwitch = 150,
			Palm3B2BRLWithSpaces = 151,
			Palm3B3B = 152,
			Palm3BRL = 153,
			Palm3BRL2BRLWithSpaces = 154,
			Palm3BRLIR = 155,
			Palm3S = 156,
			Palm3SDoubleSwitch = 157,
			Palm4S = 158,
			Palm4SDoubleSwitch = 159,
			Palm5B = 160,
			Palm5BRL = 161,
			Palm5BRLIR = 162,
			Palm5BRLWithSpacesDoubleSwitch = 163,
			Palm6BRL = 164,
			Palm6BRLSingleSwitch = 165,
			Palm7B = 166,
			Round_Mate_Lace_4b_IR = 167,
			SeeTouch4B_NoSpaces_ApsTest = 168,
			SerialDrawingBrush_2BRlIR = 169,
			SerialDrawingBrush_2B_WithSpaces = 170,
			SerialDrawingBrush_3BRL_WithSpaces = 171,
			SerialDrawingBrush_3BRlIR = 172,
			SerialDrawingBrush_3B_WithSpaces = 173,
			SerialDrawingBrush_3S = 174,
			SerialDrawingBrush_4SA = 175,
			SerialDrawingBrush_4SIR = 176,
			SerialDrawingBrush_5BRL = 177,
			SerialDrawingBrush_5BRLA = 178,
			SerialDrawingBrush_5BRlIR = 179,
			SerialDrawingBrush_5B_WithSpaces = 180,
			SerialDrawingBrush_6B = 181,
			SerialDrawingBrush_6BRl = 182,
			SerialDrawingBrush_7BIR = 183,
			SixButton = 184,
			TwoButton = 185,
			Undefined = 186,
			_1B = 187,
			_2AFS = 188,
			_2B = 189,
			_2Button = 190,
			_2brl = 191,
			_2brl2brl = 192,
			_3B = 193,
			_3BRL = 194,
			_3BRL_IR = 195,
			_3b = 196,
			_3b2brl = 197,
			_3b3b = 198,
			_3b_custom = 199,
			_3bns = 200,
			_3brl = 201,
			_4B = 202,
			_4BFS = 203,
			_4BRL = 204,
			_4BRL_IR = 205,
			_4BRL_WithIR = 206,
			_4Button = 207,
			_4S = 208,
			_4b = 209,
			_4b2rl = 210,
			_4c2rl = 211,
			_4s = 212,
			_4s413ns = 213,
			_5B = 214,
			_5BFS = 215,
			_5BRL = 216,
			_5Button = 217,
			_5b = 218,
			_5b_custom = 219,
			_5brl = 220,
			_5brl_custom = 221,
			_5s = 222,
			_6B = 223,
			_6BRL = 224,
			_6Button = 225,
			_6b = 226,
			_6b_custom = 227,
			_6brl = 228,
			_7B = 229,
			_7b = 230,
			kit7D = 231,
			kit7DNoD7 = 232,
			kitD5BRL = 233,
			kitD5BRLD7 = 234,
			kitD5BRLIR = 235,
			kitD5BRLIRD7I = 236,
			kitD6BRL = 237,
			kitD6BRLD7 = 238,
			kitD6BRLD7I = 239,
			kitD6BRLIR = 240,
			kitRaiseLowerOnly = 241,
			kitRaiseLowerStop = 242,
			kitRaiseStopLower = 243,
			kitStdRaiseLower = 244,
			kitStdRaiseOff = 245,
			sevenSeriesKit3Button = 246
			
		};

		#endregion


		// The appearance families that 062's engraving layout (EngravingInfo.GetRaiseLowerPositions) names; the
		// catalogue lists no members for them.
		public enum AdvancedDarterDevices { Unknown }
		public enum GraphicEyeKeypads { Unknown }
		public enum IceKeypads { Unknown }
		public enum NuvolaKeypads { Unknown }
		public enum ArUser { Unknown }
		public enum GrafikNXPerson { Unknown }
		public enum McLaren4BtnKeypads { Unknown }
		public enum QsWired2Btn { Unknown }
		public enum WhispererWiredFan { Unknown }
		public enum WhispererWiredLight { Unknown }
		public enum GrafikNXSceneRasiser { Unknown }
		public enum CasetaKeypads { Unknown }

		// The adaptive-switching module families that 018's load-wiring picture (RealisticAdaptiveSwitching1A) names;
		// the catalogue lists no members for them.
		public enum DPMKitsWithAdditionalSwitch { Unknown }
		public enum DPMKitsAdaptiveWith3OutputsScenes { Unknown }
		public enum DPMKitsAdaptiveWith2OutputsScenes { Unknown }
		public enum DPMKitsSwitch { Unknown }
		public enum DPMKitsSwitchWith3Buttons { Unknown }
		public enum DPMKitsSwitch3Outputs { Unknown }
		public enum DPMKitsSwitch2Outputs { Unknown }
	}

	#endregion
}
