/*
 * Kinds of monitoring, each with a fixed explicit value; values are not sequential and skip
 * numbers, so none can be inferred from declaration order.
 */
namespace Belridor.Gulliver.ModelViews.Utilities
{
    /// <summary>
    /// No Flags attribute is applied, so each value names a single kind rather than a combination
    /// of bits, and values should be compared, not masked.
    /// </summary>
    public enum MonitoringType
    {
        /// <summary>
        /// Diagnostic monitoring i.e monitoring of link, system variable, device state, processor event log changes and device deletion.
        /// </summary>
        DiagnosticMonitoring = 1,

        /// <summary>
        /// The button monitoring.
        /// </summary>
        ButtonMonitoring = 3,

        /// <summary>
        /// The led state monitoring.
        /// </summary>
        LEDStateMonitoring = 4,

        /// <summary>
        /// The zone level monitoring.
        /// </summary>
        ZoneLevelMonitoring = 5,

        /// <summary>
        /// The reply state.
        /// </summary>
        ReplyState = 11,

        /// <summary>
        /// The prompt state.
        /// </summary>
        PromptState = 12,

        /// <summary>
        /// Monitoring of link, system variable, device state, processor event log changes and device deletion except reply and prompt.
        /// </summary>
        AllMonitoringExceptReplyAndPrompt = 255
    }
}
