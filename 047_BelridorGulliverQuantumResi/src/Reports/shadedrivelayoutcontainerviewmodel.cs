/*
 * Shade drive layout container view model that adds nothing to the base report container.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutContainerViewModel : ReportContainerViewModel
    {
        public ShadeDriveLayoutContainerViewModel()
        {

        }
    }
}
