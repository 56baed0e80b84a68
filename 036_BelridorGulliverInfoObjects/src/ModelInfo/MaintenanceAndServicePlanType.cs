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
        PartsAndLabor = 6
    }
}
