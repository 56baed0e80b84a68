/*
 * Byte kind of issue entry: RFI 1 and Notes 2 carry display text and sort values 0 and 1, while
 * None 0 has only sort value -1.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum RFIType : byte
    {
        [SortingAttribute(-1)]
        None = 0,

        [I18NInformationAttribute(ResourceConstants.RFI_TYPE_NAME)]
        [SortingAttribute(0)]
        RFI = 1,

        [I18NInformationAttribute(ResourceConstants.NOTE_TYPE_NAME)]
        [SortingAttribute(1)]
        Notes = 2,
        // members named by 047, written here; numbers not in the first commit
        New = 3,
        Questions = 4,
        // named by 047's floor plan (the type shown when no RFI is selected), written here; number not in the first commit
        General = 5
    }
}
