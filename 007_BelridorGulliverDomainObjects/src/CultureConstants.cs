/*
 * Holds the US English culture name as a compile-time string constant.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class CultureConstants
    {
        #region public constants

        public const string CultureNameUS = "en-US";

        #endregion public constants
    }
}
