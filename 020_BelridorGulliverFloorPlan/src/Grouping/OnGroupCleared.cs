/*
 * Callback receiving the grouping engine whose group was cleared.
 */
namespace Belridor.Gulliver.FloorPlan.Grouping;

public delegate void OnGroupCleared(IGroupingEngine groupingEngine);
