/*
 * Item origins; All is GeneratedItem|LineItem, which is 1|2 = 3.
 */
namespace Belridor.Gulliver.DomainObjects.Reports
{
    public enum ReportItemType
    {
        Unknown=0,
        GeneratedItem=1,
        LineItem=2,
        All=GeneratedItem|LineItem
    }
}
