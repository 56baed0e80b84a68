using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>
/// 007's emergency test group marks a test that has run without a result NoData; that result reads
/// as no failure.
/// </summary>
public class EmergencyTestResultTests
{
    [Fact]
    public void ATestWithNoDataReadsNoFailure()
    {
        var yesterday = DateTime.Now.AddDays(-1);
        var result = new DaliEmergencyTestResult(yesterday, yesterday, DaliEmergencyTestResultType.NoData, DaliEmergencyTestResultType.NoData);
        Assert.False(result.IsLastFunctionTestFailed);
        Assert.False(result.IsLastDurationTestFailed);
        Assert.Empty(result.GetListOfFailureReasons());

        var failed = new DaliEmergencyTestResult(yesterday, null, DaliEmergencyTestResultType.FunctionTestFailed | DaliEmergencyTestResultType.CircuitFailure, DaliEmergencyTestResultType.NoData);
        Assert.True(failed.IsLastFunctionTestFailed);
        Assert.Equal(new[] { DaliEmergencyTestResultType.CircuitFailure }, failed.GetListOfFailureReasons());
    }
}
