/*
 * Written here from its one caller, AreaItemsValidator: the catalogue ids of the touchscreen's light and
 * shade control functions (standalone QS template button group infos, named as I18NStringKey.FntTouchCtrlbtnLight).
 * The catalogue is not in the first commit: the numbers are inferred, following GulliverFunctionType's.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class FeedbackInfoObject
    {
        public const uint FntTouchCtrlbtnLight = 179;
        public const uint FntTouchCtrlbtnShade = 180;
    }
}
