/*
 * Holds an optional removal predicate, history group and session name, each defaulting to null.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public sealed record NetworkDiagnosticsRecordOptions(
    Func<NetworkDiagnosticsSessionItem, bool>? CanRemove = null,
    NetworkDiagnosticsHistoryGroup? Group = null,
    NetworkDiagnosticsSessionName? Name = null);
