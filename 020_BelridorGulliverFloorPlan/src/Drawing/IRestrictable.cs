/*
 * Enters a mode limited to the given geometries, showing a given cursor, and exits it.
 */
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public interface IRestrictable
    {
        bool IsRestricted { get; }

        void ExitRestrictedMode();

        void EnterRestrictedMode(IEnumerable<Geometry> geometriesToAllow, Cursor cursor);
    }
}
