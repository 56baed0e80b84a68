/*
 * Predicates on FamilyCategoryType that sort categories into RCBO breaker, AFCI DRP, third-party,
 * custom, Phoenix DIN and legacy panel sets. Each compares against a fixed list of enum values and
 * returns false for any value not named. The methods hold no state and do not call one another, so
 * each can be changed on its own.
 */
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Family Category Type Extensio Methods
    /// </summary>
    public static class FamilyCategoryTypeExtensionMethods
    {
        /// <summary>
        /// Determines if the breaker family category supports RCBO breakers.
        /// </summary>
        /// <param name="familyCategoryType">FamilyCategoryType</param>
        /// <returns>True if the family category supports RCBO breakers</returns>
        public static bool IsBreakerWithRCBO(this FamilyCategoryType familyCategoryType)
        {
            // Only the five DRP categories with the WithRCBO suffix return true: DRP4, DRP5, DRP8,
            // DRP9 and DRP10. For example, DRP8WithRCBO gives true, while SinglePhaseAFCIDRP8
            // gives false.
            bool breakerWithRCBO = false;

            if (familyCategoryType == FamilyCategoryType.DRP10WithRCBO ||
                familyCategoryType == FamilyCategoryType.DRP4WithRCBO ||
                familyCategoryType == FamilyCategoryType.DRP5WithRCBO ||
                familyCategoryType == FamilyCategoryType.DRP8WithRCBO ||
                familyCategoryType == FamilyCategoryType.DRP9WithRCBO)
            {
                breakerWithRCBO = true;
            }

            return breakerWithRCBO;
        }

        /// <summary>
        /// Determines if the breaker family category supports AFCI breakers.
        /// </summary>
        /// <param name="familyCategoryType">FamilyCategoryType</param>
        /// <returns>True if the family category supports AFCI breakers</returns>
        public static bool IsDRPWithBreaker(this FamilyCategoryType familyCategoryType)
        {
            // True only for the single-phase and three-phase AFCI DRP8 categories. None of these
            // is in the RCBO list, so IsBreakerWithRCBO and this method never both return true for
            // one value.
            bool isDRPWithBreaker = false;

            if (familyCategoryType == FamilyCategoryType.SinglePhaseAFCIDRP8 ||
                familyCategoryType == FamilyCategoryType.ThreePhaseAFCIDRP8)
            {
                isDRPWithBreaker = true;
            }

            return isDRPWithBreaker;
        }

        /// <summary>
        /// Determines if the family category is a ThirdParty Family Category.
        /// </summary>
        /// <param name="familyCategoryType">FamilyCategoryType</param>
        /// <returns>True if the family category is a ThirdParty Family Category</returns>
        public static bool IsThirdParty(this FamilyCategoryType familyCategoryType)
        {
            // Matches the generic ThirdParty category and six specific third-party categories,
            // including thermostats, HVAC, panels, door sensors and the downstream receptacle
            // group.
            return (familyCategoryType == FamilyCategoryType.ThirdParty ||
                familyCategoryType == FamilyCategoryType.ThirdPartyDevice ||
                familyCategoryType == FamilyCategoryType.ThirdPartyDoorSensor ||
                familyCategoryType == FamilyCategoryType.ThirdPartyHVAC ||
                familyCategoryType == FamilyCategoryType.ThirdPartyPanel ||
                familyCategoryType == FamilyCategoryType.ThirdPartyThermostat ||
                familyCategoryType == FamilyCategoryType.ThirdPartyDownStreamReceptacleGroup);
        }

        /// <summary>
        /// Determines if the family category is a Custom Family Category.
        /// </summary>
        /// <param name="familyCategoryType">FamilyCategoryType</param>
        /// <returns>True if the family category is a Custom Family Category</returns>
        public static bool IsCustom(this FamilyCategoryType familyCategoryType)
        {
            // Covers only the custom QS keypad, custom HWI keypad and custom OneRL categories.
            // None of them appears in the third-party list.
            return (familyCategoryType == FamilyCategoryType.CustomQSKeypad ||
                familyCategoryType == FamilyCategoryType.CustomHWIKeypad ||
                familyCategoryType == FamilyCategoryType.CustomOneRL);
        }

        /// <summary>
        /// Determines if the family category is a Phoenix Din Panel.
        /// </summary>
        /// <param name="familyCategoryType">FamilyCategoryType</param>
        /// <returns>True if the family category is a Phoenix Din Panel</returns>
        public static bool IsPhoenixDinPanel(this FamilyCategoryType familyCategoryType)
        {
            // Only these three Phoenix processor panels count. None of them is in IsLegacyPanel's
            // list, so a category is never both a Phoenix DIN panel and a legacy panel.
            return (familyCategoryType == FamilyCategoryType.PhoenixQP1LProc ||
            familyCategoryType == FamilyCategoryType.PhoenixQP2LProc ||
            familyCategoryType == FamilyCategoryType.PhoenixQP2L1EProc);
        }

        /// <summary>
        /// Determines if the family category is a Legacy Panel.
        /// </summary>
        /// <param name="familyCategoryType">FamilyCategoryType</param>
        /// <returns>True if the family category is a Legacy Panel</returns>
        public static bool IsLegacyPanel(this FamilyCategoryType familyCategoryType)
        {
            // Thirteen categories count as legacy panels: soft-switch, dimming and LP dimming
            // panels, the RPM variants in single- and three-phase forms, AFCI single- and
            // three-phase, spec-grade and generic panels. These AFCI categories are distinct from
            // the AFCI DRP8 ones tested by IsDRPWithBreaker.
            return (familyCategoryType == FamilyCategoryType.SoftSwitchPanel ||
            familyCategoryType == FamilyCategoryType.DimmingPanel ||
            familyCategoryType == FamilyCategoryType.LPDimmingPanel ||
            familyCategoryType == FamilyCategoryType.EightRpm ||
            familyCategoryType == FamilyCategoryType.FiveRpm ||
            familyCategoryType == FamilyCategoryType.TwoSwitchedRpmSinglePhase ||
            familyCategoryType == FamilyCategoryType.TwoSwitchedRpmThreePhase ||
            familyCategoryType == FamilyCategoryType.EightRpmSinglePhase ||
            familyCategoryType == FamilyCategoryType.EightRpmThreePhase ||
            familyCategoryType == FamilyCategoryType.AFCISinglePhase ||
            familyCategoryType == FamilyCategoryType.AFCIThreePhase ||
            familyCategoryType == FamilyCategoryType.SpecGradePanel ||
            familyCategoryType == FamilyCategoryType.GenericPanel);
        }
    }
}
