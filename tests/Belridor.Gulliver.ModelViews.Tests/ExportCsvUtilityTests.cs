/*
 * Checks that AddHeadersInCSVFile writes the diagnostics property names into a StringBuilder, and
 * that an empty name list on an empty builder raises an ArgumentException.
 */
using System;
using System.Text;
using Belridor.Gulliver.ModelViews;
using Xunit;

namespace Belridor.Gulliver.ModelViews.Tests
{
    // Job 6, exports: the header row of the device diagnostics CSV.
    public class ExportCsvUtilityTests
    {
        [Fact]
        public void DeviceDiagnosticsHeaderRowIsCommaSeparatedWithoutATrailingComma()
        {
            var csv = new StringBuilder();

            ExportCsvUtility.AddHeadersInCSVFile(csv, ExportCsvUtility.DeviceDiagnosticsPropertyNames);

            // The expected text is exactly the eight names joined by commas, with no newline and
            // no trailing comma.
            Assert.Equal("Device Name,Serial #,Location,Link Assignment,Device Type,Firmware Version,Device Status,Action", csv.ToString());
        }

        [Fact]
        public void AnEmptyHeaderListOnAnEmptyBuilderIsRefused()
        {
            // ThrowsAny also passes for types derived from ArgumentException.
            Assert.ThrowsAny<ArgumentException>(() => ExportCsvUtility.AddHeadersInCSVFile(new StringBuilder(), new System.Collections.Generic.List<string>()));
        }
    }
}
