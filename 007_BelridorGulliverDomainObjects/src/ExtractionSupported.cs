/*
 * Yes or no value for extraction support, with No as zero.
 */
namespace Belridor.Gulliver.DomainObjects
{
    #region public enums

    public enum ExtractionSupported
    {
        No = 0,
        Yes = 1
    } ;

    #endregion public enums
}
