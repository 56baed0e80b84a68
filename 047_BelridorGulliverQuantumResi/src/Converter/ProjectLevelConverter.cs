/*
 * Checks an imported project database before it is opened, and runs the open's conversion steps, as
 * ShellViewModel's CheckAndProceed asks it (written from that caller; the first commit lacks it). The
 * check reads the product type stored in the database and says whether the open goes on (not when the
 * load was aborted); the steps are the shell's own open (ShellViewModel.ProceedWithOpen: 007's
 * conversion with its prompts and progress, the product and server-mode guards, the post-open
 * handlers and the UI reload), which the shell hands over as OpenSteps before a load starts, on the
 * file, name and open-as-new choice the check was given.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Threading;

namespace Belridor.Gulliver.QuantumResi.Converter
{
    public class ProjectLevelConverter
    {
        private readonly string filePath;
        private readonly CancellationToken openToken;
        private string fileName;
        private bool openAsNew;

        public ProjectLevelConverter(string filePath, CancellationToken openToken)
        {
            this.filePath = filePath;
            this.openToken = openToken;
        }

        internal static Func<string, string, bool, CancellationToken, ProjectConversionResult> OpenSteps { get; set; }

        public bool CheckWhetherConversionShouldOccur(string fileName, bool openAsNew, out ProductType fileType, out bool proceedWithOpen)
        {
            this.fileName = fileName;
            this.openAsNew = openAsNew;
            fileType = Project.GetCurrentDBproductType();
            proceedWithOpen = !openToken.IsCancellationRequested;
            return proceedWithOpen;
        }

        public ProjectConversionResult PerformConversionSteps(CancellationToken cancellationToken)
        {
            return OpenSteps(filePath, fileName, openAsNew, cancellationToken);
        }
    }
}
