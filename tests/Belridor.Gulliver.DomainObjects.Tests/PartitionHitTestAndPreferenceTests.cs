using System.Drawing;
using Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The partition tool's hit-test distance and a stored preference out of its type's range, each run
/// through 007's own code.
/// </summary>
[Collection("Configured")]
public class PartitionHitTestAndPreferenceTests
{
    [Fact]
    public void A_point_beside_the_middle_of_a_wall_segment_is_measured_square_to_the_segment()
    {
        // (5,5) over the segment (0,0)-(10,0) lies 5 above it; its ends are 50 away, squared.
        Assert.Equal(25, CommonFunctions.SegmentToPointSquareDistance(new Point(0, 0), new Point(10, 0), new Point(5, 5)));
    }

    [Fact]
    public void A_stored_negative_number_for_an_unsigned_preference_reads_as_no_value()
    {
        Assert.Null(PreferenceUtilities.ParsePreferenceValue("-1", PreferenceValueTypes.UInt64, null, false));
    }
}
