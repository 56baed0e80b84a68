namespace Belridor.Gulliver.ModelViews.Utilities.ProcessorDebugLogging
{
    /// <summary>
    /// Interface to handle processor debug logging operations.
    /// </summary>
    public interface IProcessorDebugLogging
    {
        /// <summary>
        /// Begins debug logging for a specified time.
        /// </summary>
        /// <param name="endTime">
        /// The test end time as a timestamp string (e.g., "YYYY-MM-DDTHH:MM:SSZ" in UTC).
        /// </param>
        /// <param name="processor">
        /// Processor.
        /// </param>
        /// <returns>
        /// True if queued; otherwise, False.
        /// </returns>
        bool StartLoggingForDuration(string endTime, ProcessorModelView processor);
    }
}
