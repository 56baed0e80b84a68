/*
 * Resolves a localized string by key, substituting the given token values.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public static class NetworkDiagnosticsStrings
{
    public static string Get(string stringKey, params object?[] tokenReplacementValues)
        => VisualIdManager.GetManager().GetString((I18NStringKey)stringKey, tokenReplacementValues!);
}
