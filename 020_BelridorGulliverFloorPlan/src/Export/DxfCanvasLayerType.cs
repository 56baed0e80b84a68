/*
 * Layers offered for DXF export: floor plan, areas, devices, legends, shades and several range
 * overlays, each tagged with an I18NInformation attribute holding a numeric identifier.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.FloorPlan.Export;

public enum DxfCanvasLayerType
{
	[I18NInformation(29874)]
	FloorPlan = 0,

	[I18NInformation(20047)]
	Area = 1,

	[I18NInformation(29421)]
	Devices = 2,

	[I18NInformation(29873)]
	Legends = 3,

	[I18NInformation(29872)]
	Shades = 4,

	[I18NInformation(29839)]
	RFRange = 5,

	[I18NInformation(29840)]
	OccupancyRange = 6,

	[I18NInformation(32113)]
	OblaniaNetRange = 7,

	[I18NInformation(32096)]
	LimelightRange = 8,

	[I18NInformation(33598)]
	CCXHubRange = 9,
}
