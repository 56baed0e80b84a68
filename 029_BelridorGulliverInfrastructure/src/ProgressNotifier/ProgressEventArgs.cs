/****************************************************************************

  FILE:  ProgressEventArgs.cs

  PURPOSE:

    This class defines the arguments to be passed to when trying to notify
    others about the progress being made in some long running processes.

****************************************************************************/
using System;

namespace Belridor.Gulliver.Infrastructure.ProgressNotifier
{
    /// <summary>
    /// Defines the events arguments to be passed to event handlers.
    /// </summary>
    [Serializable()]
    public class ProgressEventArgs
    {
        /// <summary>
        /// Stores percentOfWorkDone as given, with no range check; whether it runs from 0 to 1 or
        /// from 0 to 100 is up to the sender.
        /// </summary>
        public ProgressEventArgs(double percentOfWorkDone)
        {
            PercentOfWorkDone = percentOfWorkDone;
        }

        /// <summary>
        /// The progress made.
        /// </summary>
        public double PercentOfWorkDone { get; protected set; }
    }

    /// <summary>
    /// Adds the loading stage, the file being loaded and the total step count to the progress
    /// percentage.
    /// </summary>
    [Serializable()]
	public class LoadingProgressEventArgs : ProgressEventArgs
	{
		/// <summary>
		/// All values are stored without checks, so filePath may be null and totalSteps may be zero
		/// or negative.
		/// </summary>
		public LoadingProgressEventArgs(ProgressStage progressStage, string filePath, double percentOfWorkDone, int totalSteps) : base(percentOfWorkDone)
		{
			ProgressStage = progressStage;
			FilePath = filePath;
            TotalSteps = totalSteps;
		}

		/// <summary>
		/// These setters are private, so the values are fixed once the object is built.
		/// PercentOfWorkDone can still be changed by a subclass through its protected setter.
		/// </summary>
		public ProgressStage ProgressStage { get; private set; }

        public int TotalSteps { get; private set; }

		public string FilePath { get; private set; }

	}

   /// <summary>
    /// Arguments to be passed to the progress events
    /// </summary>
    [Serializable()]
    public class ReportGenerationProgressEventArgs : ProgressEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="reportGenerationStage">The stage of report generation.</param>
        /// <param name="percentOfWorkDone">Percentage of work done.</param>
        public ReportGenerationProgressEventArgs(ReportGenerationStage reportGenerationStage, double percentOfWorkDone) : base(percentOfWorkDone)
        {
            // Stores the stage next to the percentage that the base constructor keeps.
            this.ReportGenerationStage = reportGenerationStage;
        }

        /// <summary>
        /// The stage of report generation.
        /// </summary>
        public ReportGenerationStage ReportGenerationStage { get; private set; }
    }
}
