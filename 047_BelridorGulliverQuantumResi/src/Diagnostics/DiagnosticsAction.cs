/*
 * Defines the fixed set of diagnostics actions as static instances, each tied to an integer code.
 * Each carries its description resource and, for most, the product types it applies to. Two
 * overrides switch on the code: one makes load diagnosis depend on a feature flag check, and the
 * other swaps in product-specific description strings. Every other code falls back to the base
 * behaviour.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.PCDesigner.DatabaseAccessServices.Enumerations;
using ProductTypeType = Belridor.Gulliver.Infrastructure.Configuration.ProductType;

namespace Belridor.Gulliver.QuantumResi.Diagnostics;

public sealed class DiagnosticsAction : SelectorAction
{
    /// <summary>
    /// The codes are distinct values that the overrides below switch on; a new action needs its own
    /// unused code.
    /// </summary>
    private const int DiagnoseZonesCode = 1;
    private const int DiagnosticsQSDevicesCode = 2;
    private const int DiagnosticsSensorReadingCode = 3;
    private const int DiagnosticsSensorCode = 4;
    private const int DiagnosticsBallastCode = 5;
    private const int DiagnosticsDMXLoadsCode = 6;
    private const int DiagnosticsClearConnectDevicesCode = 7;
    private const int DiagnoseActvityReportCode = 8;

    /// <summary>
    /// Private, so the static fields below are the only instances.
    /// </summary>
    private DiagnosticsAction(int code)
        : base(code)
    {
    }

    /// <summary>
    /// DiagnoseIndividualLoads is valid only when FeatureFlagValidatorForProductType allows load
    /// diagnosis; that result replaces the base rule for this code rather than combining with it.
    /// </summary>
    public override bool IsValidForCurrentProduct => Code switch
    {
        DiagnoseZonesCode => FeatureFlagValidatorForProductType.IsDiagnoseLoadsSupported(),
        _ => base.IsValidForCurrentProduct,
    };


    /// <summary>
    /// The ClearConnect action shows the DIAGNOSE_DEVICES string when the configured product is
    /// RadioRa3 and the DMX devices description otherwise. This override takes precedence over the
    /// resource named on its field.
    /// </summary>
    public override string Description => Code switch
    {
        DiagnosticsQSDevicesCode => BelridorResources.GetString(StringResourceID.Action__DiagnoseDevices__Description__QuantumResi),
        DiagnosticsClearConnectDevicesCode => GulliverConfiguration.Instance.ProductType.IsRadioRa3Product() ?
        BelridorResources.GetString(StringResourceID.DIAGNOSE_DEVICES) : BelridorResources.GetString(StringResourceID.DiagnosticsDmxDevices__Description),
        _ => base.Description,
    };

    [I18NInformation(StringResourceID.DIAGNOSE_LOADS__DESCRIPTION)]
    [ValidProductTypes(ProductTypes = new[] { ProductTypeType.QuantumResi, ProductTypeType.Vive })]
    public static readonly DiagnosticsAction DiagnoseIndividualLoads = new(DiagnoseZonesCode);

    [I18NInformation(StringResourceID.DIAGNOSE_DEVICES)]
    [ValidProductTypes(ProductTypes = new[] { ProductTypeType.Vive, ProductTypeType.QuantumResi, ProductTypeType.AthenaHomeController })]
    public static DiagnosticsAction DiagnoseDevices = new DiagnosticsAction(DiagnosticsQSDevicesCode);

    [I18NInformation(StringResourceID.SENSOR_READING__DESCRIPTION)]
    [ValidProductTypes(ProductTypes = new[] { ProductTypeType.Quantum })] // For Athena
    public static DiagnosticsAction SensorReading = new(DiagnosticsSensorReadingCode);

    [I18NInformation(StringResourceID.DIAGNOSE_SENSORS)]
    [ValidProductTypes(ProductTypes = new[] { ProductTypeType.QuantumResi, ProductTypeType.AthenaHomeController, ProductTypeType.Vive })]
    public static DiagnosticsAction DiagnoseSensors = new(DiagnosticsSensorCode);

    [I18NInformation(StringResourceID.DIAGNOSE_BALLASTS__DESCRIPTION)]
    [ValidProductTypes(ProductTypes = new[] { ProductTypeType.QuantumResi, ProductTypeType.AthenaHomeController })]
    public static DiagnosticsAction DiagnoseBallasts = new(DiagnosticsBallastCode);

    [I18NInformation(StringResourceID.DIAGNOSE_DMX_LOADS__DESCRIPTION)]
    [ValidProductTypes(ProductTypes = new[] { ProductTypeType.Quantum })]
    public static DiagnosticsAction DiagnoseDMXLoads = new(DiagnosticsDMXLoadsCode);

    /// <summary>
    /// Unlike most actions here, this one and the activity report carry no ValidProductTypes
    /// attribute.
    /// </summary>
    [I18NInformation(StringResourceID.DiagnosticsClearConnectDevices__Description)]
    public static DiagnosticsAction DiagnoseClearConnectTypeXLoads = new(DiagnosticsClearConnectDevicesCode);

     [I18NInformation(StringResourceID.DIAGNOSE_ACTIVITY_REPORTS)]
    public static readonly DiagnosticsAction DiagnoseActvityReport = new(DiagnoseActvityReportCode);
}
