namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Names of the riser report's preferences in the "Reports" group (a member's name is the
    /// preference's name).
    /// </summary>
    public enum RiserPreferenceType
    {
        RiserReportGroupBy
    }
}
