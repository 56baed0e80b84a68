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
        All=GeneratedItem|LineItem,
        // members named by 047, written here; numbers not in the first commit
        BoM = 4,
        GroupTotal = 5
    }
}
