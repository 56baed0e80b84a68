/*
 * Written here (not in the first commit): the outcome of one diagnostics session (a history row starts
 * Running) and the overall result of a server or designer-to-server run, with the members their
 * callers name.
 */
namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public enum NetworkDiagnosticsSessionOutcome
{
    Running = 0,
    Passed = 1,
    Failed = 2,
    Stopped = 3,
}

public enum NetworkDiagnosticsRunResult
{
    None = 0,
    AllPassed = 1,
    FailuresDetected = 2,
}
