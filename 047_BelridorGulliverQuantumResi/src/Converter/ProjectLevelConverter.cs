/*
 * Checks an imported project database before it is opened, and converts it, as ShellViewModel's
 * CheckAndProceed asks it (written from that caller; the first commit lacks it). The check reads
 * the product type stored in the database and says whether the user may open it here (one of the
 * product types available to the user) and so whether the conversion steps run; the conversion is
 * 007's ProjectTypeConversionManager.ProceedWithOpen on the same file.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Common;
using System.Threading;

namespace Belridor.Gulliver.QuantumResi.Converter
{
    public class ProjectLevelConverter
    {
        private readonly string filePath;
        private readonly CancellationToken openToken;

        public ProjectLevelConverter(string filePath, CancellationToken openToken)
        {
            this.filePath = filePath;
            this.openToken = openToken;
        }

        public bool CheckWhetherConversionShouldOccur(string fileName, bool openAsNew, out ProductType fileType, out bool proceedWithOpen)
        {
            fileType = Project.GetCurrentDBproductType();
            proceedWithOpen = !openToken.IsCancellationRequested && ProductTypeController.Instance.AvailableProductTypes.Contains(fileType);
            return proceedWithOpen;
        }

        public ProjectConversionResult PerformConversionSteps(CancellationToken cancellationToken)
        {
            return ProjectTypeConversionManager.ProceedWithOpen(filePath, null, null, null, null, cancellationToken, null);
        }
    }
}
