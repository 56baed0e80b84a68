/*
 * Hands out random Guids while keeping back a fixed list of reserved values, one of which OneGuid
 * returns.
 */
using System.Runtime.CompilerServices;

namespace Belridor.Gulliver.Infrastructure.Utilities;

/// <summary>
/// Reserved Guids list and static class for providing Guid
/// </summary>
public class GuidGenerator
{
    private static Guid oneGuid = new Guid("00000000-0000-0000-0000-000000000001");
    private static List<Guid> reservedGuids = new List<Guid> { new Guid("FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF"), Guid.Empty, oneGuid };

    /// <summary>
    /// Guid generator which uses the .NET Guid creation method plus a check to see if its in the
    /// list of predefined "reserved" Guids that can't be assigned.
    /// </summary>
    /// <returns>A unique guid to be assigned to objects, IDs etc </returns>
    public static Guid NewGuid()
    {
        Guid newGuid = Guid.NewGuid();

        // Redraws until the value is outside the reserved list. A collision is vanishingly
        // unlikely, so the loop almost always runs zero times.
        while (reservedGuids.Contains(newGuid))
        {
            newGuid = Guid.NewGuid();
        };

        return newGuid;
    }

    public static System.Guid OneGuid()
    {
        return oneGuid;
    }
}
