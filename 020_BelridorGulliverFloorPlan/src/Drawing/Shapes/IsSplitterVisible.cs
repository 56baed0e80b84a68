/*
 * Per-splitter visibility predicate, asked once for each ISplitter instance.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

public delegate bool IsSplitterVisible(ISplitter splitter);
