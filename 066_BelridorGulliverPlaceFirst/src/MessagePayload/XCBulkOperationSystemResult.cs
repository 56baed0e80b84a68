/*
 * Result for one system cluster in a bulk operation: a success flag, an optional error, and step
 * progress fields.
 */
namespace Belridor.Gulliver.PlaceFirst.MessagePayload;

public class XCBulkOperationSystemResult
{
    public string SystemClusterId { get; set; } = string.Empty;
    public bool Success { get; set; }
    public string? ErrorMessage { get; set; }
    public bool IsProgress { get; set; }
    public int StepNumber { get; set; }
    public int TotalSteps { get; set; }
    public string? StepMessage { get; set; }
}
