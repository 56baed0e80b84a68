/*
 * Lists the points in a request's life at which tracing records a stage, from Start to End,
 * covering receipt, connector hand-off, the monitor server and client, and the response path.
 * Members have no explicit values, so they number from 0 in declaration order (Start 0, T3a_ 4, T4
 * 8, End 18); inserting or reordering members changes the number of every later member, which
 * matters wherever stages are stored or compared as integers.
 */
namespace Belridor.Core.Utils.Trace
{
    /// <summary>
    /// Stages for request processing lifecycle
    /// </summary>
    public enum RequestProcessingStage
    {
        /// <summary>
        /// Start of processing
        /// </summary>
        Start,

        /// <summary>
        /// Request was received at origin
        /// </summary>
        RequestReceived,

        /// <summary>
        /// Request was en-queued in other component
        /// </summary>
        RequestEnqueuedAtConnector,

        /// <summary>
        /// Processing is begined
        /// </summary>
        RequestProcessingStarted,

        /// <summary>
        /// server-to-connector  before sqlcall (indempotent update and check)
        /// </summary>
        T3a_,

        /// <summary>
        /// connector-to-server before responce 
        /// </summary>
        T3b_,

        /// <summary>
        /// server-to-connector  after sqlcall (indempotent update and check)
        /// </summary>
        T3a,

        /// <summary>
        /// connector-to-server after responce 
        /// </summary>
        T3b,

        /// <summary>
        /// server-to-minitorserver
        /// </summary>
        T4,

        /// <summary>
        /// Received by monitor server from service host
        /// </summary>
        ReceivedByMonitorServer,

        /// <summary>
        /// En-queued in monitor server cache
        /// </summary>
        EnqueuedInMonitorCache,

        /// <summary>
        /// de-queued in monitorserver cache
        /// </summary>
        DequeuedFromMonitorcache,

        /// <summary>
        /// Received in monitor client
        /// </summary>
        TelemetryReceived,

        /// <summary>
        /// Value 13, between TelemetryReceived and UpdateReceivedByMonitorClient.
        /// </summary>
        MonitorClientUpdated,

        /// <summary>
        /// Value 14; ResponseEnqueued follows at 15.
        /// </summary>
        UpdateReceivedByMonitorClient,

        /// <summary>
        /// En-queud in responce queue at origin
        /// </summary>
        ResponseEnqueued,

        /// <summary>
        /// De-queed by the reponse queue
        /// </summary>
        ResponseDequeued,

        /// <summary>
        /// Responce was sent by the telemetry agent
        /// </summary>
        ResponseSent,
        /// <summary>
        /// End of processing
        /// </summary>
        End
    }
}
