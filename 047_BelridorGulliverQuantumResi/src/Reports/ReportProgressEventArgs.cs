/*
 * Holds a named step and its progress value in two settable properties.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ReportProgressEventArgs
    {
        public string Name { get; set; }

        public double Progress { get; set; }
    }
}
