/*
 * Per-endpoint visibility predicate, asked with Source, Destination or UnKnown.
 */
using Belridor.Gulliver.FloorPlan.Drawing;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

public delegate bool IsEndPointVisible(EndPointType endPointType);
