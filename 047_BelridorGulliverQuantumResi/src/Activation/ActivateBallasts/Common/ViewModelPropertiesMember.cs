/*
 * Declared nowhere in the first commit; written from its caller: the names of view-model properties
 * that ResolveDuplicateAddressViewModel raises PropertyChanged for. Each member is the property's name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common
{
    public static class ViewModelPropertiesMember
    {
        public const string AreAllBallastsSelected = "AreAllBallastsSelected";
    }
}
