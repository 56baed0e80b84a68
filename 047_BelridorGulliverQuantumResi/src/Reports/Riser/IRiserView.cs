/*
 * A node in a tree of riser views, with a name, a minimum width, and methods that attach one or
 * many child views.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public interface IRiserView
    {
        string ViewName { get; }
        void AddChild(IRiserView childView);
        void AddChildRange(IEnumerable<IRiserView> childViews);
        double MinimumWidth { get; }
    }
}
