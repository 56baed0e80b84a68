/*
 * Records one property's old and new values together with its status.
 */
namespace Belridor.Gulliver.QuantumResi.Activate;

public class ProcessorPropertyData
{
	public string PropertyName { get; set; }

	public object? OldValue { get; set; }

	public object? NewValue { get; set; }

	public ProcessorPropertyStatus ProcessorPropertyStatus { get; set; }
}
