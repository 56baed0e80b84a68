/*
 * Checks the LEAP version of several processors in parallel. Returns false once any processor
 * reports that a firmware upgrade is required, and true for an empty list or when none does.
 * Cancellation comes out of Parallel.ForEach as an exception instead of a return value.
 */
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.ModelViews
{    
    public class LeapVersionValidator
    {
        /// <summary>
        /// Constructor
        /// </summary>
        protected LeapVersionValidator()
        {

        }

        public static bool CheckLeapVersionOfProcessor(IEnumerable<ProcessorModelView> processors, CancellationTokenSource cancellationTokenSource)
        {
            bool isLeapVersionValid = true;
            _ = Parallel.ForEach(processors, (processor, state) =>
            {
                cancellationTokenSource.Token.ThrowIfCancellationRequested();
                if (processor.ReadLeapVersion() == ProcessorStatus.FirmwareUpgradeRequired)
                {
                    isLeapVersionValid = false;
                    // Stop prevents new iterations from starting, but iterations already running
                    // still finish.
                    state.Stop();
                }
            });

            return isLeapVersionValid;
        }
    }
}
