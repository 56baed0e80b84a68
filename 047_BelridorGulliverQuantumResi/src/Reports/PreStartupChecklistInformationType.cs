/*
 * The information blocks of the pre-start-up checklist: the notes and the divider tab.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// An information block of the pre-start-up checklist.
    /// </summary>
    public enum PreStartupChecklistInformationType
    {
        Notes,
        DividerTab
    }
}
