/*
 * Fixes the order in which object types are synced, with the first item first.
 * ControlStationDevice comes before PegasusLinkNode, so parent devices synced in the same run
 * already exist when PegasusLinkNodeCreator looks up a node among their children.
 */
namespace Belridor.PCDesigner.SystemSync.OverallProcess
{
    using System.Collections.Generic;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// The array is built once and shared by every reader through an IEnumerable property.
    /// </summary>
    internal static class ObjectProcessingOrder
    {
        /// <summary>
        /// Final order (first item will be processed first).
        /// </summary>
        public static IEnumerable<ObjectType> ObjectTypesToProcess { get; } = new[]
        {
            ObjectType.KeypadController,
            ObjectType.LedController,
            ObjectType.Area,
            ObjectType.EngravingPosition,
            ObjectType.ButtonGroup,
            ObjectType.FixtureAssignment,
            ObjectType.Device,
            ObjectType.Fixture,
            ObjectType.RadioFrequencyDimmer,
            ObjectType.RadioFrequencyOccSensor,
            ObjectType.RadioFrequencyPhotoSensor,
            ObjectType.RadioFrequencyClassicStepSwitch,
            ObjectType.RadioFrequencyClassic2BSwitch,
            ObjectType.TriPwmDimmer,
            ObjectType.KeypadDiva,
            ObjectType.DimmingPegasus,
            ObjectType.TempControl,
            ObjectType.PresetsControlStation,
            ObjectType.WallPhone,
            ObjectType.DualActuatorControlStation,
            ObjectType.SceneSwitch,
            ObjectType.SwitchLeg,
            ObjectType.SwitchLegController,
            ObjectType.Zone,
            ObjectType.ZoneControlUI,
            ObjectType.ControlStation,
            ObjectType.ControlStationDevice,
			ObjectType.PegasusLinkNode,
			ObjectType.Led,
			ObjectType.Button
        };
    }
}
