/*
 * SystemReportCellPathSM and SystemReportCellPathESN: the grid rows that Dynamic8RowGridMaker names for the system
 * report's eight rows (0 at the top, 7 the device row). Declared nowhere in the first commit; written from the callers
 * and from Fixed8RowGridMaker, which lays out the same items on fixed rows: processors and programming jacks on the
 * device row (their connections start at row 7), the loop notes from row 6 down to just above row 4 (several
 * processors) or row 3 (one processor), the network on row 0 and the processors' device reference on row 1.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    internal enum SystemReportCellPathSM
    {
        AthenaNetworkDeviceRow = 0,
        ESN = 1,
        ReferenceRow = 3,
        ConceptualMapRow = 4,
        CCXConnectableRow = 6,
        ProcessorRow = 7
    }

    internal enum SystemReportCellPathESN
    {
        /// <summary>
        /// The row above the processor: the CCX connectables fill rows 0 to 5 below their heading.
        /// </summary>
        CCXConnectableRow = 6
    }
}
