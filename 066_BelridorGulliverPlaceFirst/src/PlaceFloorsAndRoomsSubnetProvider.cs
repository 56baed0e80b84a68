/*
 * Turns the floor and room found by PlaceFloorsAndRoomsInfoProvider into a subnet number from 1 to
 * 65535. Each index comes from the digits in the area's name or its sibling order. If either index
 * is -1, a random subnet is returned and flagged; otherwise floor and room are packed into one
 * value.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.PlaceFirst;

/// <summary>
/// Provides the subnet values with respect to the floor and room of the ECO
/// </summary>
/// <param name="areaSummaryProvider"></param>
[BelridorLogging]
public class PlaceFloorsAndRoomsSubnetProvider(PlaceFloorsAndRoomsInfoProvider areaSummaryProvider)
{
    private PlaceFloorsAndRoomsInfoProvider _areaSummaryProvider = areaSummaryProvider;
    /// <summary>
    /// Serves both as the room modulus and as the floor multiplier, so room values 0 to 254 never
    /// spill into the next floor's range.
    /// </summary>
    const int maxRoomsPerFloor = 255; // 0-254

    private static ILogger<PlaceFloorsAndRoomsSubnetProvider> Log => BelridorLogging<PlaceFloorsAndRoomsSubnetProvider>.Log;

    /// <summary>
    /// It returns subnet 1-65535(16-bit) value based on floor and room level.
    /// </summary>
    /// <returns>(ushort,bool) - where Item1 represents subnet value and Item2 represent whether subnt value is miaplacement</returns>
    public (ushort, bool) GetNextSubnetValue()
    {
        var (roomAreaSummaryDTO, floorAreaSummaryDTO, areaSummaries) = _areaSummaryProvider.GetAreaAndFloorInfo();
        
        // We take the numeric part of the floor and room name, or the sort order among sibling areas when the name has no number
        int roomIndex = PlaceFloorsAndRoomsInfoProvider.GetNumericIndexFromAreaSummaryDTO(roomAreaSummaryDTO, areaSummaries);
        int floorIndex = PlaceFloorsAndRoomsInfoProvider.GetNumericIndexFromAreaSummaryDTO(floorAreaSummaryDTO, areaSummaries);

        // Get random value for invalid scenerio, floor or room is not set on place
        if (floorIndex == -1 || roomIndex == -1)
        {
            // True in the second item marks the random fallback, so callers can tell it from a
            // placement-based value.
            return (GetRandomSubnet(), true);
        }

        var newSubnetValue = CalculateNextSubnetFromNumericIndices(roomIndex, floorIndex);
        return ((ushort, bool))(newSubnetValue, false);
    }

    /// <summary>
    /// Calculates a random value to assign in case something has gone wrong with the calculation where it tries to figure out where
    /// the ECO is located within the cloud place, i.e. which floor and room this ECO should adhere to in terms of subnet
    /// </summary>
    /// <returns></returns>
    private ushort GetRandomSubnet()
    {
        Log.LogInformation("Subnet assignment by random subnet address generated");
        // The upper bound of Next is exclusive, so the result is 1 to 65535 and the cast never
        // wraps to 0.
        return (ushort)(Random.Shared.Next(1, ushort.MaxValue + 1));
    }

    /// <summary>
    /// Indices here are never negative, because -1 is filtered out and nothing lower can arise.
    /// Room 300 wraps to 45. The largest sum is 256*255+254 = 65534, so % 65535 leaves it unchanged
    /// and +1 gives 1 to 65535. Example: floor 3, room 12 gives 12+765+1 = 778.
    /// </summary>
    private ushort CalculateNextSubnetFromNumericIndices(int roomNumber, int floorNumber)
    {
        // the room value is mapped into the range 0-254
        var roomNumberZeroBased = roomNumber % maxRoomsPerFloor;
        // we make sure the floor value is between [0-256]. So user would be able to assign 257 floors within a place which is enough for elaborate commercial structures
        floorNumber %= 257;

        const int maxVal = ushort.MaxValue;
        // account for 0-256 and 0-254 being all the possible combinations when calculating the unique value. The +1 at the end makes sure that the
        // minimum value is 1 as 0 attempts to load all networks
        ushort uniqueNumber = (ushort)(((roomNumberZeroBased) + (floorNumber * maxRoomsPerFloor)) % maxVal + 1);
        return uniqueNumber;
    }
}
