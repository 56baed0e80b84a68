/*
 * Lists service plan kinds, each with a default text key. The silver, gold and platinum plans also
 * carry a second key flavored TextFlavor.Short.
 */
using Belridor.Gulliver.Infrastructure.I18N;
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum MaintenanceAndServicePlanType
    {
        [I18NInformation(192)]
        Unknown = 0,
        /// <summary>
        /// StandardSilver and EnhancedSilver share short key 28362, so only their default keys set
        /// them apart.
        /// </summary>
        [I18NInformation(17333)]
        [I18NInformation(TextFlavor.Short, 28362)]
        StandardSilver = 1,
        [I18NInformation(25388)]
        [I18NInformation(TextFlavor.Short, 28362)]
        EnhancedSilver = 2,
        [I18NInformation(25389)]
        [I18NInformation(TextFlavor.Short, 28363)]
        EnhancedGold = 3,
        [I18NInformation(25390)]
        [I18NInformation(TextFlavor.Short, 28364)]
        EnhancedPlatinum = 4,
        [I18NInformation(28275)]
        PartsOnly = 5,
        [I18NInformation(37471)]
        PartsAndLabor = 6,
        // members named by 007, written here; numbers not in the first commit
        UNSUPPORTED_FULLY_FUNCTIONAL_RENTAL_SERVICE_PLAN = 7,
        None = 8,
        Essential = 9,
        Prop = 10,
        Custom = 11,
        Infi = 12,
        Plan4_9TicketsWith1Year = 13,
        PreventativeInspectionFourTimesPerYear = 14,
        PreventativeInspectionTwoTimesPerYear = 15,
        PreventativeInspectionFourTimesPerYearFiveYear = 16,
        PreventativeInspectionTwoTimesPerYearFiveYear = 17,
        PreventativeInspection = 18,
        One = 19,
        Two = 20,
        Four = 21,
        Three = 22,
        Five = 23,
        Zero = 24,
        // members named by 047, written here; numbers not in the first commit
        CustomMaintenanceAndServicePlan = 25,
        EnterpriseSystem = 26,
        OnDemand = 27,
        PriorityPlus = 28,
        PriorityPlusElite = 29,
        QuantumEnterpriseSystem = 30,
        QuantumPriorityPlus = 31
    }
}
