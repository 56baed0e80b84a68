/*
 * Byte status of an issue entry. None and Complete carry numeric display ids and sort values 0 and
 * 1; SentToCustomer, Deleted and Hidden have only sort value -1.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum RFIStatus : byte
    {
        [I18NInformationAttribute(2410)]
        [SortingAttribute(0)]
        None = 0,

        [I18NInformationAttribute(3454)]
        [SortingAttribute(1)]
        Complete = 1,

        [SortingAttribute(-1)]
        SentToCustomer = 2,

        [SortingAttribute(-1)]
        Deleted = 3,

        [SortingAttribute(-1)]
        Hidden = 4,
        // members named by 047, written here; numbers not in the first commit
        Void = 5
    }
}
