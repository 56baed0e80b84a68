/*
 * Readers of the staged enums that the staged objects read and whose reader the first commit
 * lacks. Each reads the field as an unsigned integer and casts it to the enum, as AreaTypeReader
 * does; the shared steps stand in StagedEnumReader<T>.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums;

/// <summary>
/// Holds the steps that every reader class below shares, so the fetch, the null handling and the
/// cast live in one place; the constraint T : struct, System.Enum lets T? be a nullable value type
/// and lets a boxed number be cast to T.
/// </summary>
internal static class StagedEnumReader<T> where T : struct, System.Enum
{
    /// <summary>
    /// Has three outcomes: Fail carrying the data reader's own message when the fetch fails;
    /// Success(null) when the field holds no value; otherwise Success with the number cast to T.
    /// For example, a field holding 3 gives Success((T)3).
    /// </summary>
    public static DataResult<T?> Read(IStagedObjectDataReader reader, string fieldName)
    {
        // The field is always fetched as an unsigned integer, whatever T is, so the stored number
        // is taken to be the enum's numeric value.
        DataResult<uint?> uintResult = reader.GetUintValue(fieldName);
        if (!uintResult.Successful)
        {
            // The failure is rebuilt rather than returned, because DataResult<uint?> and
            // DataResult<T?> are different closed types; the message passes through unchanged.
            return DataResult<T?>.Fail(uintResult.ErrorMessage!);
        }

        // C# has no direct conversion from uint to a type parameter, so the value is unwrapped to
        // uint, boxed to object and then cast to T. A null field maps to null and counts as a
        // success, not a failure. A number that matches no named member of T still becomes a T,
        // since nothing here checks it against the enum's members.
        return DataResult<T?>.Success(uintResult.Value == null ? null : (T)(object)(uint)uintResult.Value);
    }

    /// <summary>
    /// Behaves like Read but treats an empty field as a failure, for fields that must hold a value.
    /// For a field named Foo holding nothing, the message reads "Unable to fetch valid uint value
    /// for field Foo and exception details are field is null".
    /// </summary>
    public static DataResult<T> ReadNotNull(IStagedObjectDataReader reader, string fieldName)
    {
        // Goes through Read so that both methods fetch and cast in exactly the same way; only the
        // handling of null differs.
        DataResult<T?> result = Read(reader, fieldName);
        if (!result.Successful)
        {
            // A fetch failure keeps the data reader's message, so a caller can tell it apart from
            // the null case below by its text.
            return DataResult<T>.Fail(result.ErrorMessage!);
        }

        // The pattern { } matches only a T? that has a value and unwraps it to a plain T in the
        // same step.
        return result.Value is { } enumValue
            ? DataResult<T>.Success(enumValue)
            : DataResult<T>.Fail("Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null");
    }
}

/// <summary>
/// Each public reader from here on passes reader and fieldName straight to
/// StagedEnumReader&lt;T&gt; with its own enum type, so all of them share one behaviour and differ
/// only in the type they return.
/// </summary>
public static class ContactClosureNormalStateTypeReader
{
    /// <summary>
    /// Returns Success(null) for an empty field, which suits optional fields.
    /// </summary>
    public static DataResult<ContactClosureNormalStateType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<ContactClosureNormalStateType>.Read(reader, fieldName);

    /// <summary>
    /// Returns a failure for an empty field, which suits fields that must be set.
    /// </summary>
    public static DataResult<ContactClosureNormalStateType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<ContactClosureNormalStateType>.ReadNotNull(reader, fieldName);
}

public static class LightingControlTypeReader
{
    /// <summary>
    /// Read returns Success(null) for an empty field and a failure only when the fetch itself
    /// fails.
    /// </summary>
    public static DataResult<LightingControlType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LightingControlType>.Read(reader, fieldName);

    public static DataResult<LightingControlType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LightingControlType>.ReadNotNull(reader, fieldName);
}

public static class LedStateReader
{
    public static DataResult<LedState?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LedState>.Read(reader, fieldName);

    public static DataResult<LedState> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LedState>.ReadNotNull(reader, fieldName);
}

public static class LedLogicTypeReader
{
    public static DataResult<LedLogicType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LedLogicType>.Read(reader, fieldName);

    public static DataResult<LedLogicType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LedLogicType>.ReadNotNull(reader, fieldName);
}

/// <summary>
/// Reads LoadType; LoadTypePropertiesTypeReader further down reads a different enum type, so a
/// field must be read with the reader of its own type.
/// </summary>
public static class LoadTypeReader
{
    public static DataResult<LoadType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LoadType>.Read(reader, fieldName);

    public static DataResult<LoadType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LoadType>.ReadNotNull(reader, fieldName);
}

public static class PhaseControlReader
{
    public static DataResult<PhaseControl?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<PhaseControl>.Read(reader, fieldName);

    public static DataResult<PhaseControl> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<PhaseControl>.ReadNotNull(reader, fieldName);
}

/// <summary>
/// The value is cast as a single number, so any combination of bits held in the field is kept as
/// read.
/// </summary>
public static class OperatingModesReader
{
    public static DataResult<OperatingModes?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<OperatingModes>.Read(reader, fieldName);

    public static DataResult<OperatingModes> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<OperatingModes>.ReadNotNull(reader, fieldName);
}

public static class LoadTypePropertiesTypeReader
{
    public static DataResult<LoadTypePropertiesType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LoadTypePropertiesType>.Read(reader, fieldName);

    public static DataResult<LoadTypePropertiesType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LoadTypePropertiesType>.ReadNotNull(reader, fieldName);
}

public static class LedTypeReader
{
    public static DataResult<LedType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LedType>.Read(reader, fieldName);

    public static DataResult<LedType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LedType>.ReadNotNull(reader, fieldName);
}

/// <summary>
/// This reader and LastButtonPressRaiseLowerEventTypeReader read different enum types despite their
/// similar names; the type returned follows the reader that is called.
/// </summary>
public static class LastButtonPressRaiseLowerTypeReader
{
    public static DataResult<LastButtonPressRaiseLowerType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LastButtonPressRaiseLowerType>.Read(reader, fieldName);

    public static DataResult<LastButtonPressRaiseLowerType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LastButtonPressRaiseLowerType>.ReadNotNull(reader, fieldName);
}

public static class LastButtonPressRaiseLowerEventTypeReader
{
    public static DataResult<LastButtonPressRaiseLowerEventType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LastButtonPressRaiseLowerEventType>.Read(reader, fieldName);

    public static DataResult<LastButtonPressRaiseLowerEventType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<LastButtonPressRaiseLowerEventType>.ReadNotNull(reader, fieldName);
}

public static class EngravingOptionReader
{
    public static DataResult<EngravingOption?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<EngravingOption>.Read(reader, fieldName);

    public static DataResult<EngravingOption> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<EngravingOption>.ReadNotNull(reader, fieldName);
}

public static class EmergencyModeTypeReader
{
    public static DataResult<EmergencyModeType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<EmergencyModeType>.Read(reader, fieldName);

    public static DataResult<EmergencyModeType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<EmergencyModeType>.ReadNotNull(reader, fieldName);
}

public static class DimmingRangeTypeReader
{
    public static DataResult<DimmingRangeType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<DimmingRangeType>.Read(reader, fieldName);

    public static DataResult<DimmingRangeType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<DimmingRangeType>.ReadNotNull(reader, fieldName);
}

public static class DimmingCurveTypeReader
{
    public static DataResult<DimmingCurveType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<DimmingCurveType>.Read(reader, fieldName);

    public static DataResult<DimmingCurveType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<DimmingCurveType>.ReadNotNull(reader, fieldName);
}

/// <summary>
/// DeviceType is read in the same way as the other enums here: an empty field is null for Read and
/// a failure for ReadNotNull.
/// </summary>
public static class DeviceTypeReader
{
    public static DataResult<DeviceType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<DeviceType>.Read(reader, fieldName);

    public static DataResult<DeviceType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<DeviceType>.ReadNotNull(reader, fieldName);
}

public static class DaylightingDesignTypeReader
{
    public static DataResult<DaylightingDesignType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<DaylightingDesignType>.Read(reader, fieldName);

    public static DataResult<DaylightingDesignType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<DaylightingDesignType>.ReadNotNull(reader, fieldName);
}

public static class ControlTypeReader
{
    public static DataResult<ControlType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<ControlType>.Read(reader, fieldName);

    public static DataResult<ControlType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<ControlType>.ReadNotNull(reader, fieldName);
}

public static class ContactClosureOutputTypeReader
{
    public static DataResult<ContactClosureOutputType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<ContactClosureOutputType>.Read(reader, fieldName);

    public static DataResult<ContactClosureOutputType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<ContactClosureOutputType>.ReadNotNull(reader, fieldName);
}

public static class ButtonTypeReader
{
    public static DataResult<ButtonType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<ButtonType>.Read(reader, fieldName);

    /// <summary>
    /// Like every ReadNotNull above, it fails with the "field is null" message when the field is
    /// empty, and it carries the data reader's message when the fetch fails.
    /// </summary>
    public static DataResult<ButtonType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) => StagedEnumReader<ButtonType>.ReadNotNull(reader, fieldName);
}
