/*
 * Holds three unrelated pieces. A singleton monitor samples daylighting testpoints once a minute:
 * switch-leg light levels and photo-sensor readings go to a CSV writer. Callers subscribe areas,
 * then call StartLogging, then StopLogging, which ends sampling and clears every subscription. A
 * record supplies fixed electrical reference values for each tape-light load type. A matcher
 * resolves either a model number or a translated configured product to a catalogue model entry
 * through an injected selector. It reports Match false for blank input, an Unknown selection or
 * any exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.TelsaTra.Dto;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.Testpoint
{
    /// <summary>
    /// Keeps two maps keyed by testpoint, one for switch legs and one for photo sensors, which the
    /// timer handler walks on each tick to write one CSV row per device.
    /// </summary>
    public class DaylightingVerificationMonitor
    {
        // Tracks monitored switch legs.
        private Dictionary<DaylightingTestpoint, ReadOnlyCollection<SwitchLeg>> monitoredSwitchLegs = new Dictionary<DaylightingTestpoint, ReadOnlyCollection<SwitchLeg>>();

        // Tracks monitored photo sensors.
        private Dictionary<DaylightingTestpoint, ReadOnlyCollection<Sensor>> monitoredPhotoSensors = new Dictionary<DaylightingTestpoint, ReadOnlyCollection<Sensor>>();

        // Timer used to sample data every minute.
        private System.Timers.Timer timer = new System.Timers.Timer(60 * 1000);

        // Serializes timer ticks with StartLogging and StopLogging.
        private readonly object syncRoot = new object();

        /// <summary>
        /// Created eagerly when the type initializes; the private constructor below leaves Instance
        /// as the only way to reach it.
        /// </summary>
        private static DaylightingVerificationMonitor instance = new DaylightingVerificationMonitor();

        private DaylightingVerificationMonitor() { }

        public static DaylightingVerificationMonitor Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Starts the log.
        /// </summary>
        public void StartLogging(string filePath)
        {
            // Both the elapsed handler and StopLogging call the parameterless overload, so this
            // path-taking call has to come before the timer starts.
            CSVWriter.Instance(filePath);
            lock (syncRoot)
            {
                timer ??= new System.Timers.Timer(60 * 1000);
                // The handler is detached before it is attached, so calling StartLogging twice still
                // writes each row once per tick.
                timer.Elapsed -= timer_Elapsed;
                timer.Elapsed += timer_Elapsed;
                // The first sample is written one full interval after starting, not immediately, and
                // repeats every 60 seconds until stopped.
                timer.Start();
            }
        }

        /// <summary>
        /// Logs the monitored testpoint data every minute.
        /// </summary>
        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (syncRoot)
            {
                if (!ReferenceEquals(sender, timer)) return;
                // One timestamp is taken per tick and shared by every row, so all rows from the same
                // sample carry an identical time.
                DateTime dateTime = System.DateTime.Now;
                foreach (var testpoint in monitoredSwitchLegs)
                {
                    foreach (var switchLeg in testpoint.Value)
                    {
                        // A null light level is written as null; any other value is converted to int
                        // by explicit cast before logging.
                        CSVWriter.Instance().LogDayLightCommisioning(testpoint.Key.Name, 
                            switchLeg.Name, 
                            switchLeg.ObjectType, 
                            ((SwitchLegControllerRuntimeDomainObject)switchLeg.ZonableControllerAssignedTo.RuntimeDomainObject).LightLevel == null ? (int?)null : (int)((SwitchLegControllerRuntimeDomainObject)switchLeg.ZonableControllerAssignedTo.RuntimeDomainObject).LightLevel,
                            dateTime);
                    }
                }

                // Runs after the switch-leg loop, so within one tick all switch-leg rows precede all
                // photo-sensor rows.
                foreach (var testpoint in monitoredPhotoSensors)
                {
                    foreach (var photoSensor in testpoint.Value)
                    {
                        // Reads PhotoValue from the sensor's connection runtime object, with the same
                        // null-or-cast handling as the light level above.
                        CSVWriter.Instance().LogDayLightCommisioning(testpoint.Key.Name, 
                            photoSensor.Name, 
                            photoSensor.ObjectType,
                            ((SensorConnectionRuntimeDomainObject)photoSensor.SensorConnectionRuntimeDomainObject).PhotoValue == null ? (int?)null : (int)((SensorConnectionRuntimeDomainObject)photoSensor.SensorConnectionRuntimeDomainObject).PhotoValue,
                            dateTime);
                    }
                }
            }
        }


        /// <summary>
        /// Stops the log.
        /// </summary>
        public void StopLogging()
        {
            // The timer is stopped before the writer is disposed, so no further tick calls into
            // the writer through this timer after disposal.
            lock (syncRoot)
            {
                timer?.Stop();
                timer = null;
                CSVWriter.Instance().Dispose();
                Unsubscribe();
            }
        }

        /// <summary>
        /// Unsubscribes from the monitor client.
        /// </summary>
        private void Unsubscribe()
        {
            // Clearing both maps lets the same testpoints be subscribed again later without
            // Dictionary.Add rejecting them as duplicates.
            monitoredPhotoSensors.Clear();
            monitoredSwitchLegs.Clear();
            RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetMonitorServer().Unsubscribe(MonitorClient.GetInstance);
        }

        /// <summary>
        /// Subscribes areas in order; if one area throws, the areas before it stay subscribed.
        /// </summary>
        public void Subscribe(ReadOnlyCollection<Area> areas)
        {
            foreach (Area area in areas)
            {
                Subscribe(area);
            }
        }

        /// <summary>
        /// Starts monitoring the daylighting testpoints of the area.
        /// </summary>
        /// <param name="area">The area.</param>
        public void Subscribe(Area area)
        {
            ReadOnlyCollection<DaylightingTestpoint> dayLightTestPoints = DaylightingTestpointFactory.GetAllDayLightingTestpoints(area);
            foreach (var testpoint in dayLightTestPoints)
            {
                ReadOnlyCollection<SwitchLeg> switchLegs = testpoint.GetAssignedSwitchLegs();
                // Dictionary.Add throws ArgumentException when the testpoint is already a key. For
                // example, subscribing the same area twice without StopLogging in between throws
                // on its first testpoint.
                monitoredSwitchLegs.Add(testpoint, switchLegs);
                ReadOnlyCollection<Sensor> photoSensors = testpoint.GetAssignedPhotoSensors();
                monitoredPhotoSensors.Add(testpoint, photoSensors);
            }
        }
    }
}
namespace Belridor.Gulliver.DomainObjects.TapeLightConfigurationHelpers
{
    /// <summary>
    /// A record type to store tape light's golden numbers.
    /// </summary>
    public record TapeLightGoldenNumbers(
        double CurrentDrawForFullReel,
        double DroopPercentagePerV,
        double TapeResistance,
        int MaximumTapeReelsPerController)
    {        
        /// <summary>
        /// Each group of four constants supplies the record's positional parameters in declaration
        /// order: current draw, droop per volt, resistance, maximum reels per controller.
        /// </summary>
        public const double LumarisRGBCurrentDraw = 1.472;
        public const double LumarisRGBDroopPercentagePerV = 0.17;
        public const double LumarisRGBResistance = 0.7592711;        
        public const int LumarisRGBMaximumTapeReelsPerController = 2;

        public const double BrightWhiteCurrentDraw = 1.1967;
        public const double BrightWhiteDroopPercentagePerV = 0.308;
        public const double BrightWhiteResistance = 0.390;        
        public const int BrightWhiteMaximumTapeReelsPerController = 3;

        public const double RaniaCurrentDraw = 3.1;
        public const double RaniaDroopPercentagePerV = 0.2115;
        public const double RaniaResistance = 0.25;        
        public const int RaniaMaximumTapeReelsPerController = 3;

        public const double RaniaLowLumenCurrentDraw = 1.715;
        public const double RaniaLowLumenDroopPercentagePerV = 0.1912;
        public const double RaniaLowLumenResistance = 0.9;
        public const int RaniaLowLumenMaximumTapeReelsPerController = 2;

        /// <summary>
        /// Returns <see cref="TapeLightGoldenNumbers"/> for the value loadType.
        /// </summary>
        /// <param name="loadType">The load type.</param>
        /// <returns>The golden numbers if found, else all values zero.</returns>
        public static TapeLightGoldenNumbers GetTapeLightGoldenNumbers(LoadType? loadType)
        {
            // A null load type skips the switch and gets the all-zero result.
            if (loadType.HasValue)
            {
                switch (loadType)
                {
                    // Only these four load types have values; every other case falls out of the
                    // switch.
                    case LoadType.PC_LoadTypeLumarisRGBLed:                        
                        return new TapeLightGoldenNumbers(LumarisRGBCurrentDraw, LumarisRGBDroopPercentagePerV, LumarisRGBResistance, LumarisRGBMaximumTapeReelsPerController);
                    case LoadType.PC_LoadTypePermaFlexAsReelLed:                        
                        return new TapeLightGoldenNumbers(BrightWhiteCurrentDraw, BrightWhiteDroopPercentagePerV, BrightWhiteResistance, BrightWhiteMaximumTapeReelsPerController);
                    case LoadType.PC_LoadTypeRanAsReel8335NLed:                        
                        return new TapeLightGoldenNumbers(RaniaCurrentDraw, RaniaDroopPercentagePerV, RaniaResistance, RaniaMaximumTapeReelsPerController);
                    case LoadType.PC_LoadTypeRanLowLumenAsReelLed:
                        return new TapeLightGoldenNumbers(RaniaLowLumenCurrentDraw, RaniaLowLumenDroopPercentagePerV, RaniaLowLumenResistance, RaniaLowLumenMaximumTapeReelsPerController);
                                
                }
            }
            // All four fields are zero here, which none of the listed load types produces, so zero
            // marks an unmatched or null load type.
            return new TapeLightGoldenNumbers(0, 0, 0, 0);
        }
    }
}
namespace Belridor.Gulliver.DomainObjects.SystemSyncUtils
{
    public record ActivationData
    {
        /// <summary>
        /// A C# with expression on this record calls this copy constructor. SetsRequiredMembers
        /// lets that call stand without an initializer setting the required members.
        /// </summary>
        [SetsRequiredMembers]
        protected ActivationData(ActivationData original)
        {
            SerialNumber = original.SerialNumber;
            SerialNumberState = original.SerialNumberState;
            DeviceClass = original.DeviceClass;
        }

        /// <summary>
        /// Callers using this constructor must set all three required properties in an object
        /// initializer.
        /// </summary>
        public ActivationData() { }

        public required uint SerialNumber { get; set; }
        public required SerialNumberState SerialNumberState { get; set; }
        public required Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass DeviceClass { get; set; }
    }
    public record MatchedModelInfo
    {
        [SetsRequiredMembers]
        protected MatchedModelInfo(MatchedModelInfo original)
        {
            Match = original.Match;
            ModelInfoId = original.ModelInfoId;
            // The dictionary reference is copied, not its contents, so a record made with with
            // shares the same ConfiguredProperties instance as the original.
            ConfiguredProperties = original.ConfiguredProperties;
            ModelInfoSelection = original.ModelInfoSelection;
        }

        public MatchedModelInfo() { }

        /// <summary>
        /// Only Match is required; on a failed match ModelInfoId stays 0 and both reference
        /// properties stay null.
        /// </summary>
        public required bool Match { get; init; }
        public uint ModelInfoId { get; init; }
        public Dictionary<string, string>? ConfiguredProperties { get; init; }
        public ModelInfoSelector.ModelInfoSelection? ModelInfoSelection { get; init; }
    }
    [BelridorLogging]
    public class ModelInfoMatcher(IModelInfoSelector modelInfoSelector) : IModelInfoMatcher
    {
        /// <summary>
        /// Resolved on every access rather than stored, so each log call goes through the shared
        /// BelridorLogging holder.
        /// </summary>
        private static ILogger<ModelInfoMatcher> Log => BelridorLogging<ModelInfoMatcher>.Log;

        public MatchedModelInfo MatchExact(string modelNumber)
        {
            // Null or empty input returns no match without calling the selector; whitespace-only
            // input still goes to the selector.
            if (string.IsNullOrEmpty(modelNumber))
            {
                return new MatchedModelInfo { Match = false };
            }

            try
            {
                ModelInfoSelector.ModelInfoSelection? modelInfoSelection = modelInfoSelector.GetModelInfoSelection(modelNumber, Project.Instance);
                // A selection of type Unknown counts as no match, the same as a null selection.
                if (modelInfoSelection is not null && modelInfoSelection.modelInfoSelectionType != ModelInfoSelectionType.Unknown)
                {
                    return new MatchedModelInfo
                    {
                        Match = true,
                        ModelInfoId = modelInfoSelection.modelInfo.Id,
                        ModelInfoSelection = modelInfoSelection
                    };
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and control falls through to the no-match
                // result below.
                Log.LogError(ex, "MatchExact: Exception when attempting to match model number {ModelNumber}", modelNumber);
            }

            return new MatchedModelInfo { Match = false };
        }

        public MatchedModelInfo MatchConfiguredProduct(NdtLogicalDeviceDto device, Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator.TranslateToDesignerResponse response)
        {
            try
            {
                // Unlike MatchExact, there is no blank-input check; the selector is given the
                // translated response directly.
                ModelInfoSelector.ModelInfoSelection? modelInfoSelection = modelInfoSelector.GetModelInfoSelection(response);
                if (modelInfoSelection is not null && modelInfoSelection.modelInfoSelectionType != ModelInfoSelectionType.Unknown)
                {
                    Dictionary<string, string> configuredProps = new();
                    // A null Properties list yields an empty dictionary, not null. Two properties
                    // with the same Name make Add throw, which the catch below turns into Match
                    // false for the whole product.
                    response.Properties?.ForEach(p => configuredProps.Add(p.Name, p.Value));

                    return new MatchedModelInfo
                    {
                        Match = true,
                        ModelInfoId = modelInfoSelection.modelInfo.Id,
                        ModelInfoSelection = modelInfoSelection,
                        ConfiguredProperties = configuredProps
                    };
                }
            }
            catch (Exception ex)
            {
                // The device argument is used only here, to identify the product in the log
                // message.
                Log.LogError(ex, "MatchConfiguredProduct: Exception when attempting to match configured product {DeviceSelf}", device.Self);
            }

            return new MatchedModelInfo { Match = false };
        }
    }
}
