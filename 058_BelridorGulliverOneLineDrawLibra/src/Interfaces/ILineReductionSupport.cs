/*
 * Internal contract that exposes a list of 2D lines for line reduction.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.OneLineDrawLibrary.Interfaces
{
    internal interface ILineReductionSupport
    {
        IList<Line2D> Lines { get; }
    }
}
