namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// GraphicalAreaTemplates report container view model
    /// </summary>
    public class GraphicalAreaTemplatesContainerViewModel : ReportContainerViewModel
    {
    }
}
