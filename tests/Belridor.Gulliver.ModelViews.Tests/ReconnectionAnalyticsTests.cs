/*
 * Passes ReconnectionAnalyticsHelper.GetReconnectionSummaryProperties a list of ReconnectionResult
 * values and a transfer outcome, then reads the string dictionary it returns. The dictionary holds
 * the outcome, a count per status, and the maximum, mean and median durations in milliseconds.
 * Mean and median are formatted with one decimal place and the maximum as an integer. The second
 * test passes an empty list and expects zeroes rather than an exception.
 */
using System.Collections.Generic;
using Belridor.Gulliver.ModelViews;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    // Job 6, reconnection analytics: the summary a transfer logs once every processor has reconnected or given up.
    public class ReconnectionAnalyticsTests
    {
        [Fact]
        public void SummaryCountsEachStatusAndTakesTheDurationStatistics()
        {
            // The statuses give two Success, one Timeout and one Canceled. The durations 100, 400,
            // 300 and 200 give a maximum of 400 and a mean of 1000/4 = 250. Sorted, they are 100,
            // 200, 300, 400, so the median is (200+300)/2 = 250.
            var results = new List<ReconnectionResult>
            {
                new ReconnectionResult(1, ReconnectionStatus.Success, 100),
                new ReconnectionResult(2, ReconnectionStatus.Timeout, 400),
                new ReconnectionResult(3, ReconnectionStatus.Success, 300),
                new ReconnectionResult(4, ReconnectionStatus.Canceled, 200),
            };

            Dictionary<string, string> summary = ReconnectionAnalyticsHelper.GetReconnectionSummaryProperties(results, TransferOutcome.Failed);

            Assert.Equal("Failed", summary["Transfer Outcome"]);
            Assert.Equal("2", summary["Processors Succeeded Count"]);
            Assert.Equal("1", summary["Processors Timed Out Count"]);
            Assert.Equal("1", summary["Processors Canceled Count"]);
            Assert.Equal("400", summary["Max Reconnection Duration Ms"]);
            Assert.Equal("250.0", summary["Avg Reconnection Duration Ms"]);
            Assert.Equal("250.0", summary["Median Reconnection Duration Ms"]);
        }

        [Fact]
        public void NoProcessorsGiveZeroesInsteadOfFailing()
        {
            // Even with nothing to average, the maximum stays "0" while mean and median keep the
            // one-decimal form "0.0".
            Dictionary<string, string> summary = ReconnectionAnalyticsHelper.GetReconnectionSummaryProperties(new List<ReconnectionResult>(), TransferOutcome.Cancelled);

            Assert.Equal("0", summary["Processors Succeeded Count"]);
            Assert.Equal("0", summary["Max Reconnection Duration Ms"]);
            Assert.Equal("0.0", summary["Avg Reconnection Duration Ms"]);
            Assert.Equal("0.0", summary["Median Reconnection Duration Ms"]);
        }
    }
}
