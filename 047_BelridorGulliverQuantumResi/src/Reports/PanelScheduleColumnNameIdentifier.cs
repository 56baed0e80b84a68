/*
 * Which of the two loads of a panel schedule row a column shows; the second load's columns carry
 * the "_ForSecondLoad" suffix (PanelScheduleColumnNameIdentifierExtensionMethods).
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Which load of a panel schedule row a column shows.
    /// </summary>
    public enum PanelScheduleColumnNameIdentifier
    {
        First,
        Second
    }
}
