/*
 * Combines the programmed settings of all zones in one layer into a single shared value per
 * setting, and marks a setting as varying when the zones disagree. Callers first clear the layer
 * with ResetAllDescendantValues or a Reset method. They then feed zone values through
 * UpdateValueOfParameter or the Update…Value methods: the first non-null value becomes the layer
 * value, and any later different value sets the matching IsVarying flag. The level,
 * switched-level, fade and delay flags are instead worked out when read, by scanning the zones,
 * and that read also writes the shared value. The load-type queries report which control types the
 * layer holds, narrowed to programmed zones once the active counts are non-zero.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// One instance stands for one ZoneLayerType and keeps the zone list it was built with. Equality
/// and Name come from the layer type alone.
/// </summary>
public class ZoneLayerModelView : AssignableObjectModelViewBase
{
    readonly ZoneLayerType layerType;
    /// <summary>
    /// The caller's collection is stored as given, so zones added or removed by the owner show up
    /// in every query here without any refresh call.
    /// </summary>
    readonly ObservableCollection<ZoneModelView> childZones;
    /// <summary>
    /// Plain backing field with no change notification; it is filled through
    /// UpdateLockedLevelValue, first value wins.
    /// </summary>
    ParameterValueDisplayObject lockedLevelValue;
    bool hasOnlyDMXAndCCOLightingLoad;

    public ZoneLayerModelView(ZoneLayerType layerType, ObservableCollection<ZoneModelView> childZones)
    {
        // Starting state: shared values are null, and most IsVarying flags are true, so a setting
        // shows as varying until a zone supplies a value. The two level flags start null so their
        // first read computes them from the zones.
        this.layerType = layerType;
        this.childZones = childZones;
        levelValue = null;
        lockedLevelValue = null;
        isVaryingLockedLevelValue = true;
        switchedLevelValue = null;
        isVaryingRestoreLevelValue = true;
        isVaryingRestoreLevelForSwitchedLoads = true;
        fadeValue = null;
        delayValue = null;
        colorSwatchTemplateId = null;
        vibrancy = null;
        isAutoVibrancyOn = null;
        isVaryingAutoVibrancyValues = true;
        isVaryingVibrancyValues = true;
        isVaryingLevelValue = null;
        isVaryingSwitchedLevelValue = null;
        warmDimCurveId = null;
        isVaryingWarmDimCurveIdValues = true;
        naturalShowObjectId = null;
        isVaryingNaturalShowObjectIdValues = true;
        kaleidoDisplayID = null;
        isVaryingKaleidoDisplayIDValues = true;
        // Unlike the other chroma flags this one starts false; it only becomes true after
        // ResetColorSwatchTemplateIDValue or a second, different template ID.
        isVaryingColorSwatchTemplateIDValues = false;
        isVaryingCIE1931XValues = true;
        isVaryingCIE1931YValues = true;
        isVaryingCCTValues = true;
        InitializeMyself();
    }

    public override string Name
    {
        // The getter always returns the layer type's name, so a value passed to the setter goes to
        // the base class but is never read back here.
        get => layerType.ToString();
        set => base.Name = value;
    }

    public override string ToString() => $"Object Name: {Name}, Displays: {"ZoneLayer"}";

    public override bool Equals(DomainObjectModelViewBase modelView)
        => modelView is ZoneLayerModelView zoneLayerModelView && layerType == zoneLayerModelView.layerType;

    public override List<PresetAssignmentModelView> AssociatedPresetAssignments
        => ZoneCollection.Select(zoneModelView => zoneModelView.AssociatedPresetAssignmentModelView).ToList();

    public override bool IsProgrammed
        => AssociatedPresetAssignments.Any(presetAssignmentModelView => presetAssignmentModelView?.PresetAssignment.IsValidProgrammed == true);

    public ZoneLayerType ZoneLayerType => layerType;

    public ObservableCollection<ZoneModelView> ZoneCollection => childZones;

    public IEnumerable<ZoneModelView> ActiveZoneCollection
        => ZoneCollection.Where(zone => zone.HasProgramming);

    public IEnumerable<ZoneModelView> ActiveChromaZoneCollection
        => ActiveZoneCollection.Where(zone => zone.AssociatedPresetAssignmentModelView.IsChromaZoneProgramming && zone.ControlType.IsChromaZoneControlType());

    public int DescendantActiveZoneObjectCount
    {
        get => activeZoneObjectCount;
        set
        {
            // The early return stops repeated notifications when a delta of zero or a reset of an
            // already-zero count arrives.
            if (value == activeZoneObjectCount)
            {
                return;
            }

            activeZoneObjectCount = value;
            OnPropertyChanged(nameof(DescendantActiveZoneObjectCount));

            // LZD-114137/ LZD-114136: There are delta changes to the zone layer count.
            RaisePropertyChangedEventAsync(nameof(DescendantActiveChromaZoneObjectCount), DispatcherPriority.Render);
        }
    }

    public override AssignLoadType AssignedLoadType
    {
        get
        {
            // Distinct load types over all zones. For example {Dimmed, Dimmed} gives Dimmed,
            // {Dimmed, Switched} gives Mixed, and an empty layer gives None.
            var uniqueLoadTypes = ZoneCollection.Select(zone => zone.AssignedLoadType).Distinct();
            if (uniqueLoadTypes.Count() > 1)
            {
                return AssignLoadType.Mixed;
            }

            return uniqueLoadTypes.Count() == 1 ? uniqueLoadTypes.First() : AssignLoadType.None;
        }

        // Writes are ignored; the value is always derived from the zones.
        set
        {
        }
    }

    /// <summary>
    /// Like the other Has…Load flags, this goes through AreZonesOfControlTypePresent, so once zones
    /// are counted as active, only active zones of the type count.
    /// </summary>
    public bool HasSwitchedLoad => AreZonesOfControlTypePresent(ControlType.RelayOutput);

    public bool HasWhiteTuneLoad => AreZonesOfControlTypePresent(ControlType.AtomicTune);

    /// <summary>
    /// True for system-dimmed zones or any of the four chroma control types listed in
    /// HasChromaZone.
    /// </summary>
    public bool HasDimmableLoad => HasDimmedLoad || HasChromaZone;

    public bool HasDimmedLoad => AreZonesOfControlTypePresent(ControlType.SystemDimmed);

    public bool HasChromaZone => AreZonesOfControlTypePresent(ControlType.AtomicMax)
                                 || AreZonesOfControlTypePresent(ControlType.AtomicFamily)
                                 || AreZonesOfControlTypePresent(ControlType.AtomicWhiteTuneLampGreenTempLeapClass)
                                 || AreZonesOfControlTypePresent(ControlType.AtomicColorTuneLampGreenTempLeapClass);

    /// <summary>
    /// These four use the chroma check, which needs the type to be a chroma control type and, once
    /// chroma zones are active, an active chroma zone of that type.
    /// </summary>
    public bool HasWhiteTuneSmartLampZone => AreChromaZonesOfControlTypePresent(ControlType.AtomicWhiteTuneLampGreenTempLeapClass);

    public bool HasColorSmartLampZone => AreChromaZonesOfControlTypePresent(ControlType.AtomicColorTuneLampGreenTempLeapClass);

    public bool HasOblaniaZone => AreChromaZonesOfControlTypePresent(ControlType.AtomicMax);

    public bool HasDaliCCTOnlyZone => AreChromaZonesOfControlTypePresent(ControlType.AtomicFamily);

    public bool HasDMX3ChannelLoad
        => ZoneCollection.Any(zone => zone.ControlType == ControlType.DMX3ChannelSystemTunable);

    public int DescendantActiveChromaZoneObjectCount
        => ActiveChromaZoneCollection.Count();

    public ParameterValueDisplayObject LockedLevelValue
    {
        get => lockedLevelValue;
        // No change notification is raised; bound views only see this through
        // UpdateLockedLevelValue's flag changes.
        set => lockedLevelValue = value;
    }

    public bool HasOnlyDMXAndCCOLightingLoad
    {
        get => hasOnlyDMXAndCCOLightingLoad;
        set => hasOnlyDMXAndCCOLightingLoad = value;
    }

    public bool IsVaryingLevelValue
    {
        get
        {
            // A stored result is returned as is; ResetLevelValue or UpdatedValuesFromControlType
            // clears the field to null to force a new scan.
            if (isVaryingLevelValue.HasValue)
            {
                return isVaryingLevelValue.Value;
            }

            // The reference is the first non-relay zone whose assignment has an applicable level;
            // relay zones are compared separately by IsVaryingSwitchedLevelValue.
            var firstZoneLevelValue =
                ZoneCollection.Where(Zone => Zone.ControlType != ControlType.RelayOutput)
                    .FirstOrDefault(Zone => Zone.AssociatedPresetAssignmentModelView != null
                                            && Zone.AssociatedPresetAssignmentModelView.IsLevelPropertyApplicable())
                    ?.AssociatedPresetAssignmentModelView;
            var isVarying = false;

            if (firstZoneLevelValue != null)
            {
                // Only non-relay zones with an applicable level are compared. For example levels
                // 100, 100, 50 give true, while 100, 100 give false.
                isVarying = ZoneCollection
                    .Where(Zone => Zone.ControlType != ControlType.RelayOutput)
                    .Any(Zone => Zone.AssociatedPresetAssignmentModelView != null
                                 && Zone.AssociatedPresetAssignmentModelView.Level
                                 != firstZoneLevelValue.Level
                                 && Zone.AssociatedPresetAssignmentModelView.IsLevelPropertyApplicable());
            }

            if (!isVarying)
            {
                // When the zones agree, the shared LevelValue is rebuilt from the reference zone;
                // with no applicable zone the reference is null and LevelValue becomes null.
                GenerateLevelValue(firstZoneLevelValue);
            }

            // Writing through the property stores the result, so later reads skip the scan, and it
            // notifies bindings.
            IsVaryingLevelValue = isVarying;
            return isVarying;
        }

        set
        {
            // Equals compares the nullable field with the new value, so a change from null to
            // false counts as a change and raises the event.
            if (!Equals(isVaryingLevelValue, value))
            {
                isVaryingLevelValue = value;
                OnPropertyChanged(nameof(IsVaryingLevelValue));
            }
        }
    }

    public ParameterValueDisplayObject LevelValue
    {
        get
        {
            // While every active chroma zone runs a show that drives intensity, the level is
            // hidden as null, though the backing field keeps its value.
            if (DoesShowDefineIntensity())
            {
                return null;
            }

            return levelValue;
        }
        set
        {
            if (levelValue != value)
            {
                levelValue = value;
                OnPropertyChanged(nameof(LevelValue));
            }
        }
    }

    public bool IsVaryingSwitchedLevelValue
    {
        get
        {
            if (isVaryingSwitchedLevelValue.HasValue)
            {
                return isVaryingSwitchedLevelValue.Value;
            }

            // Same scan as IsVaryingLevelValue but over relay zones only, with no
            // level-applicability filter.
            var firstZoneLevelValue =
                ZoneCollection.Where(Zone => Zone.ControlType == ControlType.RelayOutput)
                    .FirstOrDefault(Zone => Zone.AssociatedPresetAssignmentModelView != null)
                    ?.AssociatedPresetAssignmentModelView;
            var isVarying = false;

            if (firstZoneLevelValue != null)
            {
                isVarying = ZoneCollection
                    .Where(Zone => Zone.ControlType == ControlType.RelayOutput)
                    .Any(Zone => Zone.AssociatedPresetAssignmentModelView != null
                                 && !(Zone.AssociatedPresetAssignmentModelView.Level == firstZoneLevelValue.Level));
            }

            if (!isVarying)
            {
                // Rebuilds SwitchedLevelValue from the first relay zone, or sets it to null when
                // no relay zone has an assignment.
                GenerateSwitchedLevelValue(firstZoneLevelValue);
            }

            IsVaryingSwitchedLevelValue = isVarying;
            return isVarying;
        }

        set
        {
            if (!Equals(isVaryingSwitchedLevelValue, value))
            {
                isVaryingSwitchedLevelValue = value;
                OnPropertyChanged(nameof(IsVaryingSwitchedLevelValue));
            }
        }
    }

    public ParameterValueDisplayObject SwitchedLevelValue
    {
        get => switchedLevelValue;
        set
        {
            // The comparison is by reference (or by an overloaded operator on
            // ParameterValueDisplayObject), so an equal but distinct object still replaces the
            // value and notifies.
            if (SwitchedLevelValue != value)
            {
                switchedLevelValue = value;
                OnPropertyChanged(nameof(SwitchedLevelValue));
            }
        }
    }

    public ParameterValueDisplayObject RestoreLevelValue
    {
        // Restore values for dimmed and switched loads are filled only through
        // UpdateRestoreLevelValue and UpdateRestoreSwitchedLevelValue, and cleared (dimmed only)
        // by ResetLevelValue and (both kinds) by ResetAllDescendantValues.
        get => restoreLevelValue;
        set
        {
            if (restoreLevelValue != value)
            {
                restoreLevelValue = value;
                OnPropertyChanged(nameof(RestoreLevelValue));
            }
        }
    }

    public bool IsVaryingRestoreLevelValue
    {
        // Once set true by a mismatch, this stays true until the setter is called with false; the
        // Update methods never clear it.
        get => isVaryingRestoreLevelValue;
        set
        {
            if (isVaryingRestoreLevelValue != value)
            {
                isVaryingRestoreLevelValue = value;
                OnPropertyChanged(nameof(IsVaryingRestoreLevelValue));
            }
        }
    }

    public ParameterValueDisplayObject RestoreLevelValueForSwitchedLoads
    {
        get => restoreLevelValueForSwitchedLoads;
        set
        {
            if (restoreLevelValueForSwitchedLoads != value)
            {
                restoreLevelValueForSwitchedLoads = value;
                OnPropertyChanged(nameof(RestoreLevelValueForSwitchedLoads));
            }
        }
    }

    public bool IsVaryingRestoreLevelForSwitchedLoads
    {
        get => isVaryingRestoreLevelForSwitchedLoads;
        set
        {
            if (isVaryingRestoreLevelForSwitchedLoads != value)
            {
                isVaryingRestoreLevelForSwitchedLoads = value;
                OnPropertyChanged(nameof(IsVaryingRestoreLevelForSwitchedLoads));
            }
        }
    }

    public bool IsVaryingLockedLevelValue
    {
        get => isVaryingLockedLevelValue;
        set
        {
            if (isVaryingLockedLevelValue != value)
            {
                isVaryingLockedLevelValue = value;
                OnPropertyChanged(nameof(IsVaryingLockedLevelValue));
            }
        }
    }

    public ParameterValueDisplayObject ColorLevelValue
    {
        get => colorLevelValue;
        set
        {
            if (colorLevelValue != value)
            {
                colorLevelValue = value;
                OnPropertyChanged(nameof(ColorLevelValue));
            }
        }
    }

    public bool IsVaryingColorLevelValue
    {
        get => isVaryingColorLevelValue;
        set
        {
            if (isVaryingColorLevelValue != value)
            {
                isVaryingColorLevelValue = value;
                OnPropertyChanged(nameof(IsVaryingColorLevelValue));
            }
        }
    }

    public bool IsVaryingColorTempLevelValue
    {
        get => isVaryingColorTempLevelValue;
        set
        {
            if (isVaryingColorTempLevelValue != value)
            {
                isVaryingColorTempLevelValue = value;
                OnPropertyChanged(nameof(IsVaryingColorTempLevelValue));
            }
        }
    }

    public ParameterValueDisplayObject ColorTempLevelValue
    {
        get => colorTempLevelValue;
        set
        {
            if (colorTempLevelValue != value)
            {
                colorTempLevelValue = value;
                OnPropertyChanged(nameof(ColorTempLevelValue));
            }
        }
    }

    public int? FadeValue
    {
        // Filled as a side effect of reading IsVaryingFadeValue, or by UpdateFadeValue when still
        // empty.
        get => fadeValue;
        set
        {
            if (fadeValue != value)
            {
                fadeValue = value;
                OnPropertyChanged(nameof(FadeValue));
            }
        }
    }

    public bool IsVaryingFadeValue
    {
        get
        {
            // Recomputed on every read with no cache. The reference is the first programmed zone
            // with fade enabled and a control type that supports fade.
            var firstZonePresetAssignment
                = GenerateFirstPresetAssignmentFromZoneCollection(AssignmentCommandParameterType.FadeTime);

            var isVarying = false;

            if (firstZonePresetAssignment != null)
            {
                // The comparison covers every zone with fade enabled on a fade-capable type,
                // programmed or not, while the reference comes only from programmed zones. For
                // example fades 2, 2 give false, and 2, 5 give true.
                isVarying = ZoneCollection
                    .Where(Zone => Zone.AssociatedPresetAssignmentModelView != null
                                   && Zone.AssociatedPresetAssignmentModelView.FadeEnabled
                                   && Zone.ControlType.DoesSupportFade())
                    .Any(Zone => Zone.AssociatedPresetAssignmentModelView != null
                                 && !(Zone.AssociatedPresetAssignmentModelView.Fade == firstZonePresetAssignment.Fade));
            }

            if (!isVarying)
            {
                // Reading the flag writes FadeValue when the zones agree, and sets it to null when
                // no zone qualifies.
                FadeValue = firstZonePresetAssignment?.Fade;
            }

            return isVarying;
        }

        // Writes are ignored; the flag is always derived.
        set
        {
        }
    }

    public int? DelayValue
    {
        get => delayValue;
        set
        {
            if (delayValue != value)
            {
                delayValue = value;
                OnPropertyChanged(nameof(DelayValue));
            }
        }
    }

    public bool IsVaryingDelayValue
    {
        get
        {
            // Same scheme as IsVaryingFadeValue, using DelayEnabled, DoesSupportDelay and Delay.
            var firstZonePresetAssignment
                = GenerateFirstPresetAssignmentFromZoneCollection(AssignmentCommandParameterType.DELAY_TIME);

            var isVarying = false;

            if (firstZonePresetAssignment != null)
            {
                isVarying = ZoneCollection
                    .Where(Zone => Zone.AssociatedPresetAssignmentModelView != null
                                   && Zone.AssociatedPresetAssignmentModelView.DelayEnabled
                                   && Zone.ControlType.DoesSupportDelay())
                    .Any(Zone => Zone.AssociatedPresetAssignmentModelView != null
                                 && !(Zone.AssociatedPresetAssignmentModelView.Delay
                                      == firstZonePresetAssignment.Delay));
            }

            if (!isVarying)
            {
                // Reading the flag writes DelayValue when the zones agree, and sets it to null
                // when no zone qualifies.
                DelayValue = firstZonePresetAssignment?.Delay;
            }

            return isVarying;
        }

        set
        {
        }
    }

    /// <summary>
    /// True when any single chroma setting is varying. Only some of the IsVarying setters raise a
    /// change for this combined property.
    /// </summary>
    public bool IsVaryingChromaProperties => IsVaryingWarmDimCurveIdValues
                                             || IsVaryingNaturalShowObjectIdValues
                                             || IsVaryingVibrancyValues
                                             || IsVaryingColorSwatchTemplateIDValues
                                             || IsVaryingAutoVibrancyValues
                                             || IsVaryingCIE1931XValues
                                             || IsVaryingCIE1931YValues
                                             || IsVaryingCCTValues
                                             || IsVaryingKaleidoDisplayIDValues;

    public int? ColorSwatchTemplateID
    {
        get => colorSwatchTemplateId;
        set
        {
            // The old template is unhooked before the field changes and the new one is hooked
            // after. Unhooking reads the field, so swapping this order would leave the old
            // template's handler attached.
            if (colorSwatchTemplateId != value)
            {
                UnhookColorSwatchTemplatePropertyChangedEvents();
                colorSwatchTemplateId = value;
                HookColorSwatchTemplatePropertyChangedEvents();
                OnPropertyChanged(nameof(ColorSwatchTemplateID));
                // IsColorUnaffected depends on this ID, so it is re-raised with it; each chroma
                // value setter below does the same.
                OnPropertyChanged(nameof(IsColorUnaffected));
            }
        }
    }

    public bool IsVaryingColorSwatchTemplateIDValues
    {
        get => isVaryingColorSwatchTemplateIDValues;
        set
        {
            if (isVaryingColorSwatchTemplateIDValues != value)
            {
                isVaryingColorSwatchTemplateIDValues = value;
                OnPropertyChanged(nameof(IsVaryingColorSwatchTemplateIDValues));
                OnPropertyChanged(nameof(IsVaryingChromaProperties));
            }
        }
    }

    public int? CIE1931X
    {
        get => cie1931X;
        set
        {
            // int? comparison: null to a value, or a value to null, counts as a change.
            if (cie1931X != value)
            {
                cie1931X = value;
                OnPropertyChanged(nameof(CIE1931X));
                OnPropertyChanged(nameof(IsColorUnaffected));
            }
        }
    }

    public bool IsVaryingCIE1931XValues
    {
        get => isVaryingCIE1931XValues;
        set
        {
            if (isVaryingCIE1931XValues != value)
            {
                isVaryingCIE1931XValues = value;
                // Raises only the combined chroma flag, not a change for this property's own name.
                OnPropertyChanged(nameof(IsVaryingChromaProperties));
            }
        }
    }

    public int? CIE1931Y
    {
        get => cie1931Y;
        set
        {
            if (cie1931Y != value)
            {
                cie1931Y = value;
                OnPropertyChanged(nameof(CIE1931Y));
                OnPropertyChanged(nameof(IsColorUnaffected));
            }
        }
    }

    public bool IsVaryingCIE1931YValues
    {
        get => isVaryingCIE1931YValues;
        set
        {
            if (isVaryingCIE1931YValues != value)
            {
                isVaryingCIE1931YValues = value;
                OnPropertyChanged(nameof(IsVaryingChromaProperties));
            }
        }
    }

    public int? CCTValue
    {
        get => cctValue;
        set
        {
            if (cctValue != value)
            {
                cctValue = value;
                OnPropertyChanged(nameof(CCTValue));
                OnPropertyChanged(nameof(IsColorUnaffected));
            }
        }
    }

    public bool IsVaryingCCTValues
    {
        get => isVaryingCCTValues;
        set
        {
            if (isVaryingCCTValues != value)
            {
                isVaryingCCTValues = value;
                // Raises its own name and IsVaryingChromaProperties.
                OnPropertyChanged(nameof(IsVaryingCCTValues));
                OnPropertyChanged(nameof(IsVaryingChromaProperties));
            }
        }
    }

    public bool IsColorUnaffected
        => CIE1931X == int.MinValue
        && CIE1931Y == int.MinValue
        && CCTValue == int.MinValue
        && WarmDimCurveId == int.MinValue
        && Vibrancy == int.MinValue
        && ColorSwatchTemplateID == int.MinValue
        && NaturalShowObjectId == int.MinValue
        && KaleidoDisplayID == int.MinValue;

    public int? Vibrancy
    {
        get => vibrancy;
        set
        {
            if (vibrancy != value)
            {
                vibrancy = value;
                OnPropertyChanged(nameof(Vibrancy));
                OnPropertyChanged(nameof(IsColorUnaffected));
            }
        }
    }

    public bool? IsAutoVibrancyOn
    {
        get => isAutoVibrancyOn;
        set
        {
            // Raises IsAutoVibrancyOn first; then, only on a change to true, Vibrancy is set to
            // 25, which raises Vibrancy and IsColorUnaffected in turn.
            if (isAutoVibrancyOn != value)
            {
                isAutoVibrancyOn = value;
                OnPropertyChanged(nameof(IsAutoVibrancyOn));

                // Auto vibrancy is currently off and we turning it on i.e. now it's on.
                if (IsAutoVibrancyOn == true)
                {
                    Vibrancy = 25;
                }
            }
        }
    }

    public bool IsVaryingVibrancyValues
    {
        get => isVaryingVibrancyValues;
        set
        {
            if (isVaryingVibrancyValues != value)
            {
                isVaryingVibrancyValues = value;
                OnPropertyChanged(nameof(IsVaryingChromaProperties));
            }
        }
    }

    public bool IsVaryingAutoVibrancyValues
    {
        get => isVaryingAutoVibrancyValues;
        set
        {
            if (isVaryingAutoVibrancyValues != value)
            {
                isVaryingAutoVibrancyValues = value;
                OnPropertyChanged(nameof(IsVaryingChromaProperties));
            }
        }
    }

    public int? WarmDimCurveId
    {
        get => warmDimCurveId;
        set
        {
            if (warmDimCurveId != value)
            {
                warmDimCurveId = value;
                OnPropertyChanged(nameof(WarmDimCurveId));
                OnPropertyChanged(nameof(IsColorUnaffected));
            }
        }
    }

    public bool IsVaryingWarmDimCurveIdValues
    {
        get => isVaryingWarmDimCurveIdValues;
        set
        {
            if (isVaryingWarmDimCurveIdValues != value)
            {
                isVaryingWarmDimCurveIdValues = value;
                OnPropertyChanged(nameof(IsVaryingWarmDimCurveIdValues));
                OnPropertyChanged(nameof(IsVaryingChromaProperties));
            }
        }
    }

    public int? NaturalShowObjectId
    {
        get => naturalShowObjectId;
        set
        {
            if (naturalShowObjectId != value)
            {
                naturalShowObjectId = value;
                OnPropertyChanged(nameof(NaturalShowObjectId));
                OnPropertyChanged(nameof(IsColorUnaffected));
            }
        }
    }

    public bool IsVaryingNaturalShowObjectIdValues
    {
        get => isVaryingNaturalShowObjectIdValues;
        set
        {
            if (isVaryingNaturalShowObjectIdValues != value)
            {
                isVaryingNaturalShowObjectIdValues = value;
                OnPropertyChanged(nameof(IsVaryingNaturalShowObjectIdValues));
                OnPropertyChanged(nameof(IsVaryingChromaProperties));
            }
        }
    }

    public int? KaleidoDisplayID
    {
        get => kaleidoDisplayID;
        set
        {
            if (kaleidoDisplayID != value)
            {
                kaleidoDisplayID = value;
                OnPropertyChanged(nameof(KaleidoDisplayID));
                OnPropertyChanged(nameof(IsColorUnaffected));
            }
        }
    }

    public bool IsVaryingKaleidoDisplayIDValues
    {
        get => isVaryingKaleidoDisplayIDValues;
        set
        {
            if (isVaryingKaleidoDisplayIDValues != value)
            {
                isVaryingKaleidoDisplayIDValues = value;
                OnPropertyChanged(nameof(IsVaryingKaleidoDisplayIDValues));
                OnPropertyChanged(nameof(IsVaryingChromaProperties));
            }
        }
    }

    public void UpdateLevelValue(ParameterValueDisplayObject levelParameter)
    {
        // Raised first so bound views read IsVaryingLevelValue again, and that read rescans the
        // zones if the cached flag was cleared.
        OnPropertyChanged(nameof(IsVaryingLevelValue));
        // First value wins. Because the LevelValue getter reports null while a show drives
        // intensity, the incoming parameter is written on every call in that case.
        if (LevelValue is null && levelParameter != null)
        {
            LevelValue = levelParameter;
        }
    }

    public void UpdateFadeValue(int? fade)
    {
        // Fills FadeValue only when it is still empty, then raises the varying flag so bound views
        // read the getter again, which rescans the zones.
        if (!FadeValue.HasValue && fade.HasValue)
        {
            FadeValue = fade;
        }

        OnPropertyChanged(nameof(IsVaryingFadeValue));
    }

    public void UpdateDelayValue(int? delay)
    {
        if (!DelayValue.HasValue && delay.HasValue)
        {
            DelayValue = delay;
        }

        OnPropertyChanged(nameof(IsVaryingDelayValue));
    }

    public void UpdateSwitchedLevelValue(ParameterValueDisplayObject switchedLevelParameter)
    {
        // First value wins for the switched level; the notification afterwards makes views read
        // the switched varying flag again.
        if (SwitchedLevelValue is null && switchedLevelParameter != null)
        {
            SwitchedLevelValue = switchedLevelParameter;
        }

        OnPropertyChanged(nameof(IsVaryingSwitchedLevelValue));
    }

    public void UpdateValueOfParameter(AssignmentCommandParameterType parameterType)
    {
        // Refreshes the single layer setting that matches a changed parameter type; other
        // parameter types are ignored. Swatch, vibrancy, auto vibrancy, CIE X/Y and CCT are reset
        // here before collecting. Natural show, display ID and warm-dim curve reset inside their
        // own collectors. Level, fade and delay are not reset.
        switch (parameterType)
        {
            case AssignmentCommandParameterType.GoToLevel:
            case AssignmentCommandParameterType.GotoLevelPercent:
                UpdateLevelValueForZoneLayerFromZoneModelViewCollection();
                break;

            case AssignmentCommandParameterType.FadeTime:
                UpdateFadeValueForZoneLayerFromZoneModelViewCollection();
                break;

            case AssignmentCommandParameterType.DELAY_TIME:
                UpdateDelayValueForZoneLayerFromZoneModelViewCollection();
                break;

            case AssignmentCommandParameterType.ColorSwatchTemplateID:
                ResetColorSwatchTemplateIDValue();
                UpdateColorSwatchTemplateIDValueForZoneLayerFromZoneModelViewCollection();
                break;

            case AssignmentCommandParameterType.LoadVibrancy:
                ResetVibrancyValue();
                UpdateVibrancyForZoneLayerFromZoneModelViewCollection();
                break;

            case AssignmentCommandParameterType.LoadAutoVibrancy:
                ResetAutoVibrancyValue();
                UpdateAutoVibrancyForZoneLayerFromZoneModelViewCollection();
                break;

            case AssignmentCommandParameterType.NaturalShowObjectId:
                UpdateNaturalShowObjectIdValueForZoneLayerFromZoneModelViewCollection();
                break;

            case AssignmentCommandParameterType.KaleidoDisplayID:
                UpdateKaleidoDisplayIDValueForZoneLayerFromZoneModelViewCollection();
                break;

            case AssignmentCommandParameterType.WarmDimCurveId:
                UpdateWarmDimCurveIdValueForZoneLayerFromZoneModelViewCollection();
                break;

            case AssignmentCommandParameterType.LoadCIE1931X:
                ResetCIE1931XValue();
                UpdateCIE1931XValueForZoneLayerFromZoneModelViewCollection();
                break;

            case AssignmentCommandParameterType.LoadCIE1931Y:
                ResetCIE1931YValue();
                UpdateCIE1931YValueForZoneLayerFromZoneModelViewCollection();
                break;

            case AssignmentCommandParameterType.CCTValue:
                ResetCCTValue();
                UpdateCCTValueForZoneLayerFromZoneModelViewCollection();
                break;
        }
    }

    public void UpdateAllChromaProperties()
    {
        // Collects every chroma setting again, one after another, and finishes with the level.
        // Each call resets and refills its own setting.
        UpdateValueOfParameter(AssignmentCommandParameterType.LoadCIE1931X);
        UpdateValueOfParameter(AssignmentCommandParameterType.LoadCIE1931Y);
        UpdateValueOfParameter(AssignmentCommandParameterType.CCTValue);
        UpdateValueOfParameter(AssignmentCommandParameterType.ColorSwatchTemplateID);
        UpdateValueOfParameter(AssignmentCommandParameterType.LoadVibrancy);
        UpdateValueOfParameter(AssignmentCommandParameterType.WarmDimCurveId);
        UpdateValueOfParameter(AssignmentCommandParameterType.LoadAutoVibrancy);
        UpdateValueOfParameter(AssignmentCommandParameterType.NaturalShowObjectId);
        UpdateValueOfParameter(AssignmentCommandParameterType.KaleidoDisplayID);
        UpdateValueOfParameter(AssignmentCommandParameterType.GoToLevel);
    }

    public void UpdateRestoreLevelValue(ParameterValueDisplayObject lockedLevelParameter)
    {
        // First non-null parameter becomes the restore value. The flag is then true whenever a
        // plain LevelValue also exists, because restore and plain levels in one layer count as
        // different settings.
        if (RestoreLevelValue is null)
        {
            if (lockedLevelParameter != null)
            {
                RestoreLevelValue = lockedLevelParameter;
                IsVaryingRestoreLevelValue = LevelValue != null;
            }
        }
        else if (lockedLevelParameter != null
                 && !RestoreLevelValue.Equals(lockedLevelParameter))
        {
            IsVaryingRestoreLevelValue = true;
        }
    }

    public void UpdateRestoreSwitchedLevelValue(ParameterValueDisplayObject lockedLevelParameter)
    {
        // Same rules as UpdateRestoreLevelValue, but checked against SwitchedLevelValue for relay
        // loads.
        if (RestoreLevelValueForSwitchedLoads is null)
        {
            if (lockedLevelParameter != null)
            {
                RestoreLevelValueForSwitchedLoads = lockedLevelParameter;
                IsVaryingRestoreLevelForSwitchedLoads = SwitchedLevelValue != null;
            }
        }
        else if (lockedLevelParameter != null
                 && !RestoreLevelValueForSwitchedLoads.Equals(lockedLevelParameter))
        {
            IsVaryingRestoreLevelForSwitchedLoads = true;
        }
    }

    public void UpdateLockedLevelValue(ParameterValueDisplayObject lockedLevelParameter, bool isSwitchedZone)
    {
        // The locked level is always recorded, then the restore value of the matching kind:
        // switched when isSwitchedZone is true, dimmed otherwise.
        UpdateLockedLevelValue(lockedLevelParameter);
        if (isSwitchedZone)
        {
            UpdateRestoreSwitchedLevelValue(lockedLevelParameter);
        }
        else
        {
            UpdateRestoreLevelValue(lockedLevelParameter);
        }
    }

    public void UpdateLockedLevelValue(ParameterValueDisplayObject lockedLevelParameter)
    {
        // First non-null parameter sets the locked value and clears the flag. A later unequal
        // parameter sets the flag; null parameters are ignored.
        if (LockedLevelValue is null)
        {
            if (lockedLevelParameter != null)
            {
                LockedLevelValue = lockedLevelParameter;

                // For the First Time the Display Value will be set. It will always be in Sync.
                // After It display updation should be based on Is Varying
                IsVaryingLockedLevelValue = false;
            }
        }
        else if (lockedLevelParameter != null && !LockedLevelValue.Equals(lockedLevelParameter))
        {
            IsVaryingLockedLevelValue = true;
        }
    }

    public void UpdateColorSwatchTemplateIDValue(int? newColorSwatchTemplateID)
    {
        if (!ColorSwatchTemplateID.HasValue)
        {
            if (newColorSwatchTemplateID.HasValue)
            {
                // The flag is cleared before the ID is written, so the notifications raised by the
                // ID setter already see a non-varying state.
                IsVaryingColorSwatchTemplateIDValues = false;
                ColorSwatchTemplateID = newColorSwatchTemplateID;
            }
        }
        else if (newColorSwatchTemplateID.HasValue
                 && newColorSwatchTemplateID != ColorSwatchTemplateID)
        {
            IsVaryingColorSwatchTemplateIDValues = true;
        }
    }

    public void UpdateVibrancyValue(int? newVibrancy)
    {
        if (Vibrancy == null)
        {
            if (newVibrancy != null)
            {
                Vibrancy = newVibrancy;
                IsVaryingVibrancyValues = false;
            }
        }
        else if (newVibrancy is not (null or int.MinValue) && newVibrancy != Vibrancy)
        {
            IsVaryingVibrancyValues = true;
        }

        // Raised on every call, even when the flag did not change.
        OnPropertyChanged(nameof(IsVaryingVibrancyValues));
    }

    public void UpdateCIE1931XValue(int? newCIE1931XValue)
    {
        // A null input is ignored completely: it neither sets the value nor marks varying. Unlike
        // vibrancy, int.MinValue is treated as an ordinary value here.
        if (!newCIE1931XValue.HasValue)
        {
            return;
        }

        if (!CIE1931X.HasValue)
        {
            IsVaryingCIE1931XValues = false;
            CIE1931X = newCIE1931XValue;
        }
        else if (newCIE1931XValue != CIE1931X)
        {
            IsVaryingCIE1931XValues = true;
        }
    }

    public void UpdateCIE1931YValue(int? newCIE1931YValue)
    {
        if (!newCIE1931YValue.HasValue)
        {
            return;
        }

        if (!CIE1931Y.HasValue)
        {
            IsVaryingCIE1931YValues = false;
            CIE1931Y = newCIE1931YValue;
        }
        else if (newCIE1931YValue != CIE1931Y)
        {
            IsVaryingCIE1931YValues = true;
        }
    }

    public void UpdateCCTValue(int? newCCTValue)
    {
        if (!newCCTValue.HasValue)
        {
            return;
        }

        if (!CCTValue.HasValue)
        {
            IsVaryingCCTValues = false;
            CCTValue = newCCTValue;
        }
        else if (newCCTValue != CCTValue)
        {
            IsVaryingCCTValues = true;
        }
    }

    public void UpdateAutoVibrancyValue(bool? newAutoVibrancy)
    {
        if (IsAutoVibrancyOn == null)
        {
            if (newAutoVibrancy != null)
            {
                // Setting the first value to true also sets Vibrancy to 25 through the
                // IsAutoVibrancyOn setter.
                IsAutoVibrancyOn = newAutoVibrancy;
                IsVaryingAutoVibrancyValues = false;
            }
        }
        else if (newAutoVibrancy != null)
        {
            if (newAutoVibrancy != IsAutoVibrancyOn)
            {
                // Writes through the property, so IsVaryingChromaProperties is raised as well as
                // the notification at the end of the method.
                IsVaryingAutoVibrancyValues = true;
            }
        }

        OnPropertyChanged(nameof(IsVaryingAutoVibrancyValues));
    }

    public void UpdateNaturalShowObjectIdValue(int? naturalShowObjectId)
    {
        // First non-null ID wins and clears the flag; a later different non-null ID sets it. Null
        // inputs are skipped.
        if (!NaturalShowObjectId.HasValue)
        {
            if (naturalShowObjectId.HasValue)
            {
                IsVaryingNaturalShowObjectIdValues = false;
                NaturalShowObjectId = naturalShowObjectId;
            }
        }
        else if (naturalShowObjectId.HasValue
                 && naturalShowObjectId != NaturalShowObjectId)
        {
            IsVaryingNaturalShowObjectIdValues = true;
        }
    }

    public void UpdateKaleidoDisplayIDValue(int? kaleidoDisplayID)
    {
        if (!KaleidoDisplayID.HasValue)
        {
            if (kaleidoDisplayID.HasValue)
            {
                IsVaryingKaleidoDisplayIDValues = false;
                KaleidoDisplayID = kaleidoDisplayID;
            }
        }
        else if (kaleidoDisplayID.HasValue && kaleidoDisplayID != KaleidoDisplayID)
        {
            IsVaryingKaleidoDisplayIDValues = true;
        }
    }

    public void UpdateWarmDimCurveIdValue(int? value)
    {
        // Same first-wins rule as the other chroma IDs, with nulls skipped.
        if (WarmDimCurveId == null)
        {
            if (value != null)
            {
                IsVaryingWarmDimCurveIdValues = false;
                WarmDimCurveId = value;
            }
        }
        else if (value != null && value != WarmDimCurveId)
        {
            IsVaryingWarmDimCurveIdValues = true;
        }
    }

    public void ResetAllDescendantValues()
    {
        // Setting the count to zero notifies as usual. The locked level and the restore value for
        // switched loads are cleared here too, so the next pass refills them.
        DescendantActiveZoneObjectCount = 0;
        ResetLevelValue();
        RestoreLevelValueForSwitchedLoads = null;
        LockedLevelValue = null;
        ResetFadeValue();
        ResetDelayValue();
        ResetChromaProperties();
    }

    public void ResetLevelValue()
    {
        LevelValue = null;
        SwitchedLevelValue = null;
        RestoreLevelValue = null;
        // The cached flags are cleared on the fields, with no notification, so the next read of
        // each IsVarying getter rescans the zones.
        isVaryingLevelValue = null;
        isVaryingSwitchedLevelValue = null;
    }

    public void ResetChromaProperties()
    {
        ResetColorSwatchTemplateIDValue();
        ResetVibrancyValue();
        ResetAutoVibrancyValue();
        ResetNaturalShowObjectIdValue();
        ResetKaleidoDisplayIDValue();
        ResetWarmDimCurveIdValue();
        ResetCIE1931XValue();
        ResetCIE1931YValue();
        ResetCCTValue();
    }

    public void ResetFadeValue()
    {
        FadeValue = null;
    }

    public void ResetDelayValue()
    {
        DelayValue = null;
    }

    public void UpdateActiveZoneObjectCount(int updateCount)
    {
        // Applies a delta, which may be negative; the count is kept by callers rather than derived
        // from the zones. For example 2 plus -1 gives 1 and raises the count notifications.
        DescendantActiveZoneObjectCount += updateCount;
    }

    public void ResetActiveZoneObjectCount()
    {
        DescendantActiveZoneObjectCount = 0;
    }

    public void ResetColorSwatchTemplateIDValue()
    {
        ColorSwatchTemplateID = null;
        // Each chroma reset puts the value back to null and marks varying, so the layer reads as
        // varying until the first zone value arrives.
        IsVaryingColorSwatchTemplateIDValues = true;
    }

    public void ResetVibrancyValue()
    {
        Vibrancy = null;
        IsVaryingVibrancyValues = true;
    }

    public void ResetAutoVibrancyValue()
    {
        IsAutoVibrancyOn = null;
        IsVaryingAutoVibrancyValues = true;
    }

    public void ResetNaturalShowObjectIdValue()
    {
        NaturalShowObjectId = null;
        IsVaryingNaturalShowObjectIdValues = true;
    }

    public void ResetKaleidoDisplayIDValue()
    {
        KaleidoDisplayID = null;
        IsVaryingKaleidoDisplayIDValues = true;
    }

    public void ResetWarmDimCurveIdValue()
    {
        WarmDimCurveId = null;
        IsVaryingWarmDimCurveIdValues = true;
    }

    public void ResetCIE1931XValue()
    {
        CIE1931X = null;
        IsVaryingCIE1931XValues = true;
    }

    public void ResetCIE1931YValue()
    {
        CIE1931Y = null;
        IsVaryingCIE1931YValues = true;
    }

    public void ResetCCTValue()
    {
        CCTValue = null;
        IsVaryingCCTValues = true;
    }

    public bool DoesShowDefineIntensity()
        => ActiveChromaZoneCollection.Any()
           && ActiveChromaZoneCollection.All(zone =>
               zone.AssociatedPresetAssignmentModelView.NaturalShowObjectId != int.MinValue &&
               (ProjectModelView.GetInstance.NaturalShowModelViewCollection.FirstOrDefault(
                    show => show.Id == zone.AssociatedPresetAssignmentModelView.NaturalShowObjectId)?.DoesAffectIntensity ?? false)
           );

    /// <summary>
    /// Collects locked and restore levels from every zone. DMX loads, zones with no assignment and
    /// control types without locking options are skipped.
    /// </summary>
    protected void UpdateLockedLevelValueForZoneLayerFromZoneModelViewCollection()
    {
        foreach (var zoneModelView in ZoneCollection)
        {
            if (zoneModelView.LoadType.IsDMXLoad())
            {
                continue;
            }

            if (zoneModelView.AssociatedPresetAssignmentModelView is null || !zoneModelView.ControlType.DoesSupportLockingOptions())
            {
                continue;
            }

            // Both lock bits must be set. If only one of them is set, the zone goes to the
            // locked-level branch below instead.
            if ((zoneModelView.AssociatedPresetAssignmentModelView.LevelOptions & (int)(GoToLevelOption.LockFromKit | GoToLevelOption.LockDuringRaiseLower)) ==
                (int)(GoToLevelOption.LockFromKit | GoToLevelOption.LockDuringRaiseLower))
            {
                var levelParamValueDispObj = new ParameterValueDisplayObject(
                    BelridorEnum.GetValueString(GoToLevelOption.LockFromKit | GoToLevelOption.LockDuringRaiseLower),
                    zoneModelView.AssociatedPresetAssignmentModelView.LevelOptions,
                    AssignmentCommandType.GOTO_LEVEL_OPTIONS);
                // Restore options are routed by load type here, whereas
                // UpdatedValuesFromControlType routes them by control type.
                if (zoneModelView.LoadType.IsLoadTypeSwitched())
                {
                    UpdateRestoreSwitchedLevelValue(levelParamValueDispObj);
                }
                else
                {
                    UpdateRestoreLevelValue(levelParamValueDispObj);
                }
            }
            else
            {
                // Looks up the locked-level parameter whose value matches the zone's LockedLevel.
                // When none matches the result is null, and UpdateLockedLevelValue ignores null.
                var levelParam =
                    zoneModelView.AssociatedPresetAssignmentModelView.LockedLevelParameterValueCollection.FirstOrDefault(p => p.DisplayValue == zoneModelView.AssociatedPresetAssignmentModelView.LockedLevel);
                UpdateLockedLevelValue(levelParam);
            }
        }
    }

    private void UpdateLevelValueForZoneLayerFromZoneModelViewCollection()
    {
        // Control types allowed for GotoLevel. A null list means no filter, so every control type
        // passes.
        var allowedZoneControlTypes =
            AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[
                AssignObjectType.GotoLevel];

        foreach (var zoneModelView in ZoneCollection)
        {
            if (allowedZoneControlTypes != null)
            {
                if (!allowedZoneControlTypes.Contains(zoneModelView.ControlType))
                {
                    continue;
                }
            }

            if (zoneModelView.AssociatedPresetAssignmentModelView is null || !zoneModelView.AssociatedPresetAssignmentModelView.IsLevelPropertyApplicable())
            {
                continue;
            }

            // The display string is used only when the zone has no lock options; the options
            // branch builds its own text.
            var displayableLevelString = GetDisplayStringFromAssignmentCommandType(zoneModelView);

            ParameterValueDisplayObject levelParameter;

            var hasLevelOptions =
                (zoneModelView.AssociatedPresetAssignmentModelView.LevelOptions & (int)(GoToLevelOption.LockFromKit | GoToLevelOption.LockDuringRaiseLower)) ==
                (int)(GoToLevelOption.LockFromKit | GoToLevelOption.LockDuringRaiseLower);

            if (hasLevelOptions)
            {
                levelParameter = new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.LockFromKit | GoToLevelOption.LockDuringRaiseLower),
                    zoneModelView.AssociatedPresetAssignmentModelView.LevelOptions,
                    AssignmentCommandType.GOTO_LEVEL_OPTIONS);
            }
            else
            {
                levelParameter = new ParameterValueDisplayObject(displayableLevelString,
                    zoneModelView.AssociatedPresetAssignmentModelView.Level,
                    zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType);
            }

            // Passing hasLevelOptions makes zones with both lock bits go to the restore values
            // rather than the plain level.
            UpdatedValuesFromControlType(zoneModelView, hasLevelOptions, levelParameter);
        }
    }

    private void UpdateDelayValueForZoneLayerFromZoneModelViewCollection()
    {
        // Reading IsVaryingDelayValue already writes DelayValue when the zones agree.
        // UpdateDelayValue then only fills a value still left empty and raises the flag.
        if (!IsVaryingDelayValue)
        {
            var presetAssignment =
                GenerateFirstPresetAssignmentFromZoneCollection(AssignmentCommandParameterType.DELAY_TIME);
            UpdateDelayValue(presetAssignment?.Delay);
        }
        else
        {
            OnPropertyChanged(nameof(IsVaryingDelayValue));
        }
    }

    private void UpdatedValuesFromControlType(ZoneModelView zoneModelView, bool isRestoreLevel,
        ParameterValueDisplayObject levelParameter)
    {
        // Decides which layer value a zone feeds. Control types not listed here, such as
        // white-tune zones, contribute nothing.
        var controlType = zoneModelView.ControlType;

        switch (controlType)
        {
            case ControlType.SystemDimmed:
                if (isRestoreLevel)
                {
                    UpdateRestoreLevelValue(levelParameter);
                }
                else
                {
                    // The cache is cleared before the update so the notification inside
                    // UpdateLevelValue leads to a fresh scan of the zones.
                    isVaryingLevelValue = null;
                    UpdateLevelValue(levelParameter);
                }

                break;

            case ControlType.RelayOutput:
                if (isRestoreLevel)
                {
                    UpdateRestoreSwitchedLevelValue(levelParameter);
                }
                else
                {
                    isVaryingSwitchedLevelValue = null;
                    UpdateSwitchedLevelValue(levelParameter);
                }

                break;

            case ControlType.AtomicMax:
            case ControlType.AtomicFamily:
            case ControlType.AtomicWhiteTuneLampGreenTempLeapClass:
            case ControlType.AtomicColorTuneLampGreenTempLeapClass:
                // Chroma zones always feed the plain level, even when isRestoreLevel is true.
                isVaryingLevelValue = null;
                UpdateLevelValue(levelParameter);
                break;
        }
    }

    private string GetDisplayStringFromAssignmentCommandType(ZoneModelView zoneModelView)
    {
        var displayableLevelString = string.Empty;
        switch (zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType)
        {
            case AssignmentCommandType.SYSTEM_DIMMED_POWER:
                // White-tune zones show the level as a Kelvin string after a cast to uint; every
                // other control type shows a percentage.
                if (zoneModelView.ControlType != ControlType.AtomicTune)
                {
                    displayableLevelString = I18NUtilities.ConvertToPercentString(
                        zoneModelView
                            .AssociatedPresetAssignmentModelView.Level);
                }
                else
                {
                    displayableLevelString =
                        I18NUtilities.ConvertToKelvinString(
                            (uint)zoneModelView.AssociatedPresetAssignmentModelView.Level);
                }

                break;

            case AssignmentCommandType.LIGHTING_ZONE_FULL_STOP:
                // Single throws unless exactly one parameter matches both the command type and the
                // level.
                displayableLevelString = zoneModelView.AssociatedPresetAssignmentModelView
                    .LevelParameterCollection.Single(val =>
                        val.DisplayObjectCommand
                        == zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType
                        && val.DisplayValue == zoneModelView.AssociatedPresetAssignmentModelView.Level)
                    .DisplayString;
                break;

            case AssignmentCommandType.SYSTEM_DIMMED_BLINK:
                // Only this exact level takes its text from the parameter collection; any other
                // blink level is shown as a percentage.
                if (zoneModelView.AssociatedPresetAssignmentModelView.Level == 65280)
                {
                    displayableLevelString = zoneModelView.AssociatedPresetAssignmentModelView
                        .LevelParameterCollection.Single(val =>
                            val.DisplayObjectCommand
                            == zoneModelView
                                .AssociatedPresetAssignmentModelView.AssignmentCommandType
                            && val.DisplayValue == zoneModelView
                                .AssociatedPresetAssignmentModelView.Level)
                        .DisplayString;
                }
                else // otherwise populate as percentage value
                {
                    displayableLevelString = I18NUtilities.ConvertToPercentString(
                        zoneModelView
                            .AssociatedPresetAssignmentModelView.Level);
                }

                break;

            case AssignmentCommandType.GOTO_LEVEL_OPTIONS:
            case AssignmentCommandType.AUTO_VIBRANCY_ON_OFF:
            case AssignmentCommandType.COLOR_SWATCH_TEMPLATE:
                // First throws when no parameter matches the level and command type; if several
                // match, the first one is used.
                displayableLevelString = zoneModelView.AssociatedPresetAssignmentModelView
                    .LevelParameterCollection
                    .First(val => val.DisplayValue == zoneModelView
                                                   .AssociatedPresetAssignmentModelView.Level && val.DisplayObjectCommand == zoneModelView
                                                       .AssociatedPresetAssignmentModelView
                                                       .AssignmentCommandType)
                    .DisplayString;
                break;

            default:
                // Every other command type is looked up in the shared control-type reference table
                // by control type, command and level.
                displayableLevelString = ControlTypeCommandTypeParameterTypeReference.Instance
                    .GetDisplayParameterStringByDisplayValue(zoneModelView.ControlType,
                        zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType,
                        zoneModelView.AssociatedPresetAssignmentModelView.Level);
                break;
        }

        return displayableLevelString;
    }

    private void GenerateLevelValue(PresetAssignmentModelView firstZoneLevelValue)
    {
        // Null when there is no reference zone. Otherwise Single needs exactly one parameter
        // matching both level and command type, and throws if none or several match.
        LevelValue = firstZoneLevelValue?.LevelParameterCollection.Single(parameter =>
            parameter.DisplayValue == firstZoneLevelValue.Level
            && parameter.DisplayObjectCommand ==
            firstZoneLevelValue.AssignmentCommandType);
    }

    private void GenerateSwitchedLevelValue(PresetAssignmentModelView firstZoneLevelValue)
    {
        SwitchedLevelValue = firstZoneLevelValue?.LevelParameterCollection.Single(parameter =>
            parameter.DisplayValue == firstZoneLevelValue.Level
            && parameter.DisplayObjectCommand ==
            firstZoneLevelValue.AssignmentCommandType);
    }

    /// <summary>
    /// Picks the reference zone for a parameter kind. Fade and delay need the setting enabled and
    /// supported by the control type, all chroma kinds take the first programmed chroma zone, and
    /// any other kind returns null.
    /// </summary>
    private PresetAssignmentModelView GenerateFirstPresetAssignmentFromZoneCollection(
        AssignmentCommandParameterType assignmentCommandParameterType)
    {
        switch (assignmentCommandParameterType)
        {
            case AssignmentCommandParameterType.FadeTime:
                return
                    ActiveZoneCollection.Where(Zone =>
                            Zone.AssociatedPresetAssignmentModelView.FadeEnabled &&
                            Zone.ControlType.DoesSupportFade())
                        .FirstOrDefault()?.AssociatedPresetAssignmentModelView;

            case AssignmentCommandParameterType.DELAY_TIME:
                return
                    ActiveZoneCollection.Where(Zone =>
                            Zone.AssociatedPresetAssignmentModelView.DelayEnabled &&
                            Zone.ControlType.DoesSupportDelay())
                        .FirstOrDefault()?.AssociatedPresetAssignmentModelView;

            case AssignmentCommandParameterType.LoadCIE1931X:
            case AssignmentCommandParameterType.LoadCIE1931Y:
            case AssignmentCommandParameterType.ColorSwatchTemplateID:
            case AssignmentCommandParameterType.LoadAutoVibrancy:
            case AssignmentCommandParameterType.WarmDimCurveId:
            case AssignmentCommandParameterType.LoadVibrancy:
            case AssignmentCommandParameterType.NaturalShowObjectId:
            case AssignmentCommandParameterType.KaleidoDisplayID:
            case AssignmentCommandParameterType.CCTValue:
                return ActiveChromaZoneCollection.FirstOrDefault()?.AssociatedPresetAssignmentModelView;
            default:
                return null;
        }
    }

    private void UpdateFadeValueForZoneLayerFromZoneModelViewCollection()
    {
        if (!IsVaryingFadeValue)
        {
            var presetAssignment =
                GenerateFirstPresetAssignmentFromZoneCollection(AssignmentCommandParameterType.FadeTime);
            UpdateFadeValue(presetAssignment?.Fade);
        }
        else
        {
            OnPropertyChanged(nameof(IsVaryingFadeValue));
        }
    }

    private bool AreZonesOfControlTypePresent(ControlType controlType)
    {
        // A type absent from the layer gives false. While the active count is zero, any zone of
        // the type counts. For example, a layer with a relay and a dimmed zone, a count of 1 and
        // only the dimmed zone programmed gives HasSwitchedLoad false.
        if (GetListOfControlTypesPresent().Contains(controlType))
        {
            // This is the count kept through UpdateActiveZoneObjectCount, not a count of
            // ActiveZoneCollection, so the two can differ.
            if (DescendantActiveZoneObjectCount == 0)
            {
                return true;
            }

            return ActiveZoneCollection.Any(zone => zone.ControlType == controlType);
        }

        return false;
    }

    private bool AreChromaZonesOfControlTypePresent(ControlType controlType)
    {
        if (controlType.IsChromaZoneControlType() && GetListOfControlTypesPresent().Contains(controlType))
        {
            // Here the chroma count is worked out afresh from the zones, unlike the stored count
            // used above.
            if (DescendantActiveChromaZoneObjectCount == 0)
            {
                return true;
            }

            return ActiveChromaZoneCollection.Any(zone => zone.ControlType == controlType);
        }

        return false;
    }

    private IEnumerable<ControlType> GetListOfControlTypesPresent()
        => ZoneCollection.GroupBy(zone => zone.ControlType).Select(group => group.Key);

    /// <summary>
    /// Feeds each programmed chroma zone's value into the first-wins rule; it relies on
    /// UpdateValueOfParameter having reset the value first.
    /// </summary>
    private void UpdateColorSwatchTemplateIDValueForZoneLayerFromZoneModelViewCollection()
    {
        foreach (var zoneModelView in ActiveChromaZoneCollection)
        {
            UpdateColorSwatchTemplateIDValue(zoneModelView.AssociatedPresetAssignmentModelView.ColorSwatchTemplateID);
        }
    }

    private void UpdateCIE1931XValueForZoneLayerFromZoneModelViewCollection()
    {
        foreach (var zoneModelView in ActiveChromaZoneCollection)
        {
            UpdateCIE1931XValue(zoneModelView.AssociatedPresetAssignmentModelView.CIE1931X);
        }
    }

    private void UpdateCIE1931YValueForZoneLayerFromZoneModelViewCollection()
    {
        foreach (var zoneModelView in ActiveChromaZoneCollection)
        {
            UpdateCIE1931YValue(zoneModelView.AssociatedPresetAssignmentModelView.CIE1931Y);
        }
    }

    private void UpdateCCTValueForZoneLayerFromZoneModelViewCollection()
    {
        foreach (var zoneModelView in ActiveChromaZoneCollection)
        {
            UpdateCCTValue(zoneModelView.AssociatedPresetAssignmentModelView.CCTValue);
        }
    }

    private void UpdateVibrancyForZoneLayerFromZoneModelViewCollection()
    {
        foreach (var zoneModelView in ActiveChromaZoneCollection)
        {
            UpdateVibrancyValue(zoneModelView.AssociatedPresetAssignmentModelView.Vibrancy);
        }
    }

    private void UpdateAutoVibrancyForZoneLayerFromZoneModelViewCollection()
    {
        foreach (var zoneModelView in ActiveChromaZoneCollection)
        {
            UpdateAutoVibrancyValue(zoneModelView.AssociatedPresetAssignmentModelView.IsAutoVibrancyOn);
        }
    }

    private void UpdateNaturalShowObjectIdValueForZoneLayerFromZoneModelViewCollection()
    {
        // Resets itself first, so calling it on its own still starts from an empty value with the
        // varying flag set.
        ResetNaturalShowObjectIdValue();

        foreach (var zoneModelView in ActiveChromaZoneCollection)
        {
            UpdateNaturalShowObjectIdValue(zoneModelView.AssociatedPresetAssignmentModelView.NaturalShowObjectId);
        }
    }

    private void UpdateKaleidoDisplayIDValueForZoneLayerFromZoneModelViewCollection()
    {
        ResetKaleidoDisplayIDValue();

        foreach (var zoneModelView in ActiveChromaZoneCollection)
        {
            UpdateKaleidoDisplayIDValue(zoneModelView.AssociatedPresetAssignmentModelView.KaleidoDisplayID);
        }
    }

    private void UpdateWarmDimCurveIdValueForZoneLayerFromZoneModelViewCollection()
    {
        ResetWarmDimCurveIdValue();

        foreach (var zoneModelView in ActiveChromaZoneCollection)
        {
            UpdateWarmDimCurveIdValue(zoneModelView.AssociatedPresetAssignmentModelView.WarmDimCurveId);
        }
    }

    private void HookColorSwatchTemplatePropertyChangedEvents()
    {
        // Only a real template ID is looked up; null and int.MinValue are skipped. The int? is
        // cast to uint for Fetch.
        if (colorSwatchTemplateId.HasValue && colorSwatchTemplateId != int.MinValue)
        {
            var colorSwatchTemplate = ColorSwatchTemplate.Fetch((uint)colorSwatchTemplateId);
            if (colorSwatchTemplate is not null)
            {
                colorSwatchTemplate.PropertyChanged += ColorSwatchTemplate_PropertyChanged;
            }
        }
    }

    private void UnhookColorSwatchTemplatePropertyChangedEvents()
    {
        // Must run while the field still holds the old ID, which is why the ColorSwatchTemplateID
        // setter calls it before the assignment.
        if (colorSwatchTemplateId.HasValue && colorSwatchTemplateId != int.MinValue)
        {
            var colorSwatchTemplate = ColorSwatchTemplate.Fetch((uint)colorSwatchTemplateId);
            if (colorSwatchTemplate is not null)
            {
                colorSwatchTemplate.PropertyChanged -= ColorSwatchTemplate_PropertyChanged;
            }
        }
    }

    private void ColorSwatchTemplate_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(ColorSwatchTemplate.CIE1931X):
            case nameof(ColorSwatchTemplate.CIE1931Y):
            case nameof(ColorSwatchTemplate.CCTColor):
            case nameof(ColorSwatchTemplate.Name):
                // A change to what the template shows re-raises the ID so bindings redraw the
                // swatch, even though the ID itself is unchanged.
                OnPropertyChanged(nameof(ColorSwatchTemplateID));
                break;
            case nameof(ColorSwatchTemplate.IsDeleted):
                // A deleted template is unsubscribed, but the field keeps its ID until the layer's
                // value is reset or replaced.
                UnhookColorSwatchTemplatePropertyChangedEvents();
                break;
        }
    }

    #region Fields

    private ParameterValueDisplayObject levelValue;
    private ParameterValueDisplayObject switchedLevelValue;
    private ParameterValueDisplayObject restoreLevelValue;
    private bool isVaryingRestoreLevelValue;
    private ParameterValueDisplayObject restoreLevelValueForSwitchedLoads;
    private bool isVaryingRestoreLevelForSwitchedLoads;
    /// <summary>
    /// Kept by callers through UpdateActiveZoneObjectCount and the resets; it gates the narrowing
    /// in AreZonesOfControlTypePresent.
    /// </summary>
    private int activeZoneObjectCount;
    private bool isVaryingLockedLevelValue;
    private ParameterValueDisplayObject colorLevelValue;
    private bool isVaryingColorLevelValue;
    private bool isVaryingColorTempLevelValue;
    private ParameterValueDisplayObject colorTempLevelValue;
    private int? fadeValue;
    private int? delayValue;
    private int? colorSwatchTemplateId;
    private int? vibrancy;
    private bool? isAutoVibrancyOn;
    private int? warmDimCurveId;
    private int? naturalShowObjectId;
    private int? kaleidoDisplayID;
    private int? cie1931X;
    private int? cie1931Y;
    private int? cctValue;
    private bool isVaryingVibrancyValues;
    private bool isVaryingAutoVibrancyValues;

    /// <summary>
    /// Null means not yet computed; the getter scans the zones and caches the result here.
    /// </summary>
    private bool? isVaryingLevelValue;
    private bool? isVaryingSwitchedLevelValue;
    private bool isVaryingColorSwatchTemplateIDValues;
    private bool isVaryingNaturalShowObjectIdValues;
    private bool isVaryingKaleidoDisplayIDValues;
    private bool isVaryingWarmDimCurveIdValues;
    private bool isVaryingCIE1931XValues;
    private bool isVaryingCIE1931YValues;
    private bool isVaryingCCTValues;

    #endregion
}
