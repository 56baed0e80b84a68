/*
 * Holds either a value marked successful or an error message with the value left at default; only
 * the Success and Fail factories can create one.
 */
namespace Belridor.PCDesigner.SourceGeneratorDataReader;

public class DataResult<T>
{
    private readonly T? _value;

    // Private constructors
    private DataResult(T value)
    {
        Successful = true;
        _value = value;
        ErrorMessage = null;
    }

    private DataResult(string errorMessage)
    {
        Successful = false;
        ErrorMessage = errorMessage;
        _value = default;
    }

    // Properties
    public bool Successful { get; }
    public T? Value => _value;
    public string? ErrorMessage { get; }

    // Factory methods
    public static DataResult<T> Success(T value) => new DataResult<T>(value);
    public static DataResult<T> Fail(string errorMessage) => new DataResult<T>(errorMessage);
}
