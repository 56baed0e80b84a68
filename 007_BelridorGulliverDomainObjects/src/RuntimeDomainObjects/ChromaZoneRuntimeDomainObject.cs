/*
 * Runtime view of a color-tunable zone that keeps four server-monitored values (CIE 1931 point,
 * vibrancy, warm-dim curve id and CCT) and sends go-to-level commands carrying level and color.
 * Server updates arrive through Update, which routes each property number to its backing
 * monitorable property and passes every other number to the base class; GetPropertyName maps the
 * same numbers back to names. Commands start from a preset assignment, whose parameters or whose
 * color swatch supply the values. They pass through the private GotoLoadState, which converts
 * stored integers to CIE coordinates and narrower types, and end in GoToSpectrumTuningLevel, which
 * builds and executes a runtime data-transfer command.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    using I18N = Infrastructure.I18N;

    public class ChromaZoneRuntimeDomainObject : ZoneRuntimeDomainObject
    {
        /// <summary>
        /// Each backing field is registered with its own name and property number; Update and
        /// GetPropertyName switch on those same numbers.
        /// </summary>
        private readonly MonitorableRuntimeProperty<Point?> currentCIE1931Point;
        private readonly MonitorableRuntimeProperty<byte?> currentVibrancy;
        private readonly MonitorableRuntimeProperty<int?> currentWarmDimCurveId;
        private readonly MonitorableRuntimeProperty<ushort?> currentCCT;

        internal ChromaZoneRuntimeDomainObject(Infrastructure.DomainObjectFramework.IDomainObject domainObject)
            : base(domainObject)
        {
            // Only a ChromaZone may be wrapped; any other type fails the trace assertion with a
            // localized message naming ChromaZone.
            Trace.Assert(domainObject is ChromaZone, I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18N.I18NStringKey.IDMS_0329_INCORRECTTYPEDOMAINOBJECTTOWRAP, nameof(ChromaZone)));

            currentCIE1931Point = new MonitorableRuntimeProperty<Point?>(true, nameof(CurrentCIE1931Point), RuntimePropertyNumberEnum.CurrentCIE1931Point, this);
            currentVibrancy = new MonitorableRuntimeProperty<byte?>(true, nameof(CurrentVibrancy), RuntimePropertyNumberEnum.CurrentChromaVibrancy, this);
            currentWarmDimCurveId = new MonitorableRuntimeProperty<int?>(true, nameof(CurrentWarmDimCurveId), RuntimePropertyNumberEnum.CurrentWarmDimCurveId, this);
            currentCCT = new MonitorableRuntimeProperty<ushort?>(true, nameof(CurrentCCT), RuntimePropertyNumberEnum.CurrentCCTColor, this);
        }

        /// <summary>
        /// The attribute repeats the backing field's name and property number, and the two must
        /// stay in step with the switches in Update and GetPropertyName.
        /// </summary>
        [MonitorableRuntimeProperty("CurrentVibrancy", true, true, RuntimePropertyNumberEnum.CurrentChromaVibrancy)]
        public byte? CurrentVibrancy { get { return currentVibrancy.PropertyValue; } }

        [MonitorableRuntimeProperty("CurrentCIE1931Point", true, true, RuntimePropertyNumberEnum.CurrentCIE1931Point)]
        public Point? CurrentCIE1931Point { get { return currentCIE1931Point.PropertyValue; } }

        [MonitorableRuntimeProperty("CurrentWarmDimCurveId", true, true, RuntimePropertyNumberEnum.CurrentWarmDimCurveId)]
        public int? CurrentWarmDimCurveId { get { return currentWarmDimCurveId.PropertyValue; } }

        /// <summary>
        /// Exposes the stored ushort CCT widened to int, and keeps null as null.
        /// </summary>
        [MonitorableRuntimeProperty("CurrentCCT", true, true, RuntimePropertyNumberEnum.CurrentCCTColor)]
        public int? CurrentCCT { get { ushort? cct = currentCCT.PropertyValue; return cct == null ? null : (int?)cct; } }

        /// <summary>
        /// Chooses the color source. A preset id that is not the int.MinValue marker fetches a
        /// ColorSwatchTemplate, and a non-null swatch supplies X, Y, vibrancy and CCT while the
        /// warm-dim curve stays null. Otherwise the assignment's own parameters are used. Each
        /// parameter is found with First, which throws InvalidOperationException if the assignment
        /// lacks it; preset id, active level, delay and fade are always required.
        /// </summary>
        public void GotoLoadState(PresetAssignment presetAssignment, ControlType controlType)
        {
            ColorSwatchTemplate cst = null;
            int? presetNumber = GetParameterValue(presetAssignment.ObservableAssignmentCommandParameters.First(acp => acp.ParameterType == InfoObjects.ReferenceInfo.AssignmentCommandParameterType.PresetID).ParameterValue);
            if (presetNumber != null)
            {
                cst = ColorSwatchTemplate.Fetch((uint)presetNumber.Value);
            }
            int? activeLevel = GetParameterValue(presetAssignment.ObservableAssignmentCommandParameters.First(acp => acp.ParameterType == InfoObjects.ReferenceInfo.AssignmentCommandParameterType.ActiveLevel).ParameterValue);
            // Delay and fade are cast straight to ushort, without the int.MinValue-to-null step
            // applied to the other values.
            ushort delayTime = (ushort)presetAssignment.ObservableAssignmentCommandParameters.First(acp => acp.ParameterType == InfoObjects.ReferenceInfo.AssignmentCommandParameterType.DELAY_TIME).ParameterValue;
            ushort fadeTime = (ushort)presetAssignment.ObservableAssignmentCommandParameters.First(acp => acp.ParameterType == InfoObjects.ReferenceInfo.AssignmentCommandParameterType.FadeTime).ParameterValue;
            int? csX = null;
            int? csY = null;
            int? vibrance = null;
            int? warmDimCurveID = null;
            int? cct = null;
            if (cst != null)
            {
                // Swatch coordinates are put through GetCIE1931DatabaseFriendlyValue because the
                // private GotoLoadState converts both sources back with the same
                // ConvertFromAssignmentCommandParameterValueToCIE call.
                csX = GetParameterValue(Infrastructure.DomainObjectFramework.Compiler.Utilities.GetCIE1931DatabaseFriendlyValue(cst.CIE1931X));
                csY = GetParameterValue(Infrastructure.DomainObjectFramework.Compiler.Utilities.GetCIE1931DatabaseFriendlyValue(cst.CIE1931Y));
                vibrance = (int?)cst.Vibrancy;
                cct = GetParameterValue(cst.CCTColor);
            }
            else
            {
                // For a white-tune smart lamp, X, Y and vibrancy are not read and stay null, so
                // the command carries no chromaticity or vibrancy.
                if(!controlType.IsWhiteTuneSmartLamp())
                {
                    csX = GetParameterValue(presetAssignment.ObservableAssignmentCommandParameters.First(acp => acp.ParameterType == InfoObjects.ReferenceInfo.AssignmentCommandParameterType.SpectrumTuningCSX).ParameterValue);
                    csY = GetParameterValue(presetAssignment.ObservableAssignmentCommandParameters.First(acp => acp.ParameterType == InfoObjects.ReferenceInfo.AssignmentCommandParameterType.SpectrumTuningCSY).ParameterValue);
                    vibrance = GetParameterValue(presetAssignment.ObservableAssignmentCommandParameters.First(acp => acp.ParameterType == InfoObjects.ReferenceInfo.AssignmentCommandParameterType.SpectrumTuningCriliance).ParameterValue);
                }
                
                // SpectrumTuningEcosystem skips the warm-dim curve parameter, which leaves it
                // null; CCT is read for every control type.
                if(controlType != ControlType.SpectrumTuningEcosystem)
                {
                    warmDimCurveID = GetParameterValue(presetAssignment.ObservableAssignmentCommandParameters.First(acp => acp.ParameterType == InfoObjects.ReferenceInfo.AssignmentCommandParameterType.SpectrumTuningDimCurveId).ParameterValue);
                }
                
                cct = GetParameterValue(presetAssignment.ObservableAssignmentCommandParameters.First(acp => acp.ParameterType == InfoObjects.ReferenceInfo.AssignmentCommandParameterType.CCT).ParameterValue);
            }
            GotoLoadState(activeLevel, fadeTime, delayTime, csX, csY, vibrance, warmDimCurveID, cct);
        }

        /// <summary>
        /// Sends only a level change: the active level and fade time come from the assignment,
        /// delay is 0, and every color argument is null.
        /// </summary>
        public void UpdateLightLevel(PresetAssignment presetAssignment)
        {
            int? activeLevel = GetParameterValue(presetAssignment.ObservableAssignmentCommandParameters.First(acp => acp.ParameterType == InfoObjects.ReferenceInfo.AssignmentCommandParameterType.ActiveLevel).ParameterValue);
            ushort fadeTime = (ushort)presetAssignment.ObservableAssignmentCommandParameters.First(acp => acp.ParameterType == InfoObjects.ReferenceInfo.AssignmentCommandParameterType.FadeTime).ParameterValue;
            int? cct = null;                       

            GotoLoadState(activeLevel, fadeTime, 0, null, null, null, null, cct);
        }

        /// <summary>
        /// Treats int.MinValue as the marker for an absent parameter; int.MinValue gives null,
        /// while 0 or 42 come back unchanged.
        /// </summary>
        private int? GetParameterValue(int value)
        {
            int? result = value;
            if (value == int.MinValue)
            {
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Converts the integer X and Y to CIE coordinates with
        /// ConvertFromAssignmentCommandParameterValueToCIE. Level and CCT are narrowed to ushort?
        /// and vibrancy to byte? with explicit casts, and each null argument stays null.
        /// </summary>
        private void GotoLoadState(int? level, ushort fadeTime, ushort delay, int? cie1931X, int? cie1931Y, int? vibrancy, int? warmDimCurveID, int? cct)
        {
            double? cie1931CS = (cie1931X == null) ? null : (double?)Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertFromAssignmentCommandParameterValueToCIE((int)cie1931X);
            double? cie1931CT = (cie1931Y == null) ? null : (double?)Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertFromAssignmentCommandParameterValueToCIE((int)cie1931Y);
            GoToSpectrumTuningLevel(level == null ? null : (ushort?)level, fadeTime, delay, cie1931CS, cie1931CT, vibrancy == null ? null : (byte?)vibrancy, warmDimCurveID, cct == null ? null : (ushort?)cct);
        }

        /// <summary>
        /// Handles only the four runtime properties declared here, storing the server's value and
        /// returning so the base class never sees them; any other runtime number, and every
        /// non-runtime identifier, goes to base.Update.
        /// </summary>
        public override void Update(Infrastructure.RuntimeDomainObjectFramework.MonitorValue value)
        {
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                // The property number is read through the WildcardMonitorIdentifier view of the
                // identifier, then matched against the local runtime numbers.
                switch ((Infrastructure.RuntimeDomainObjectFramework.RuntimePropertyNumberEnum)((Infrastructure.RuntimeDomainObjectFramework.WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                {
                    case Infrastructure.RuntimeDomainObjectFramework.RuntimePropertyNumberEnum.CurrentCIE1931Point:
                        {
                            currentCIE1931Point.UpdateValueByServer((Point)value.ParameterValue);
                            return;
                        }
                    case Infrastructure.RuntimeDomainObjectFramework.RuntimePropertyNumberEnum.CurrentChromaVibrancy:
                        {
                            currentVibrancy.UpdateValueByServer((byte)value.ParameterValue);
                            return;
                        }
                    case Infrastructure.RuntimeDomainObjectFramework.RuntimePropertyNumberEnum.CurrentWarmDimCurveId:
                        {
                            currentWarmDimCurveId.UpdateValueByServer((int)value.ParameterValue);
                            return;
                        }
                    case Infrastructure.RuntimeDomainObjectFramework.RuntimePropertyNumberEnum.CurrentCCTColor:
                        {
                            currentCCT.UpdateValueByServer((ushort)value.ParameterValue);
                            return;
                        }
                }
            }
            base.Update(value);
        }

        /// <summary>
        /// Returns names for the four local runtime properties and lets the base class name other
        /// runtime numbers; any non-runtime property number throws InvalidOperationException.
        /// </summary>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            if (isRuntimeProperty)
            {
                switch ((Infrastructure.RuntimeDomainObjectFramework.RuntimePropertyNumberEnum)propertyNumber)
                {
                    case Infrastructure.RuntimeDomainObjectFramework.RuntimePropertyNumberEnum.CurrentCIE1931Point:
                        {
                            return currentCIE1931Point.PropertyName;
                        }
                    case Infrastructure.RuntimeDomainObjectFramework.RuntimePropertyNumberEnum.CurrentChromaVibrancy:
                        {
                            return currentVibrancy.PropertyName;
                        }
                    case Infrastructure.RuntimeDomainObjectFramework.RuntimePropertyNumberEnum.CurrentWarmDimCurveId:
                        {
                            return currentWarmDimCurveId.PropertyName;
                        }
                    case Infrastructure.RuntimeDomainObjectFramework.RuntimePropertyNumberEnum.CurrentCCTColor:
                        {
                            return currentCCT.PropertyName;
                        }
                    default:
                        {
                            return base.GetPropertyName(propertyNumber, isRuntimeProperty);
                        }
                }
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Converts the level with CalculateProcessorLevel, keeping null as null, and passes the
        /// other values unchanged to CreateGoToLoadStateCommand with a processor target; Execute then
        /// runs the command at once. The project argument comes from an as-cast of DomainObject, so
        /// it is null when DomainObject is not a ProjectDomainObjectBase.
        /// </summary>
        public void GoToSpectrumTuningLevel(ushort? level, ushort fadeTime, ushort delay, double? chromaticityX, double? chromaticityY, byte? vibrancy, int? warmDimCurveId, ushort? cct)
        {
            var project = DomainObject as ProjectDomainObjectBase;
            ushort? analogLevel = level == null ? null : (ushort?)Infrastructure.DomainObjectFramework.Compiler.Utilities.CalculateProcessorLevel(level.Value);
            DataTransferCommand.CreateGoToLoadStateCommand(project, analogLevel, fadeTime, delay, chromaticityX, chromaticityY, vibrancy, warmDimCurveId, cct, DeviceCommandTargetType.Processor).Execute();
        }
    }
}
