/*
 * Sends log upload requests to processors as asynchronous tasks. The single-processor call returns
 * a string from the request. The list call also takes an analytics event name and tracks the
 * results for every processor given.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    /// <summary>
    /// Callers wanting per-processor results use the single call, since the list call returns no
    /// value.
    /// </summary>
    public interface IProcessorLogsUploader
    {
        /// <summary>
        /// Sends the logs upload request and track the results.
        /// </summary>
        /// <param name="processors">The collection of processors to upload logs for.</param>
        /// <param name="analyticsEventName">The name of the analytics event.</param>
        /// <returns>Task.</returns>
        Task SendLogsUploadRequestAndTrackAsync(List<ProcessorModelView> processors, string analyticsEventName);

        /// <summary>
        /// Sends the logs upload request.
        /// </summary>
        /// <param name="processorModelView">The processor model view.</param>
        /// <returns>A <see cref="Task{TResult}"/> that represents the asynchronous operation.</returns>
        Task<string> SendLogsUploadRequestAsync(ProcessorModelView processorModelView);
    }
}
