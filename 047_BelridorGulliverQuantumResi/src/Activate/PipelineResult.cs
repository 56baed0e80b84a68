/*
 * Holds the outcome of one pipeline run. A new instance means success with processor status
 * Good, and GetResult only ever clears IsSuccessful.
 */
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate;
public class PipelineResult
{
    public bool IsSuccessful { get; set; }
    public string Message { get; set; }

    public ProcessorStatus ProcessorStatus { get; set; }
    public ProcessorSecurityStatus ProcessorSecurityStatus { get; set; }

    public PipelineResult () {
        IsSuccessful = true;
        ProcessorStatus = ProcessorStatus.Good;
        ProcessorSecurityStatus = default;
    }
}
