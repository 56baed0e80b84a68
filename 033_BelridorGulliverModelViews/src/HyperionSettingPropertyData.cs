/*
 * Turns one HyperionSettingProperty into a generic Value plus an optional ValueOptions list, so
 * one editor row can show any Hyperion setting. Every instance reads and writes the same
 * HyperionSettingsModelView, taken from the project singleton when the instance is constructed.
 * The project's domain model must therefore already be loaded. Value dispatches on the property
 * kind to GetValue or Setvalue, which convert between the boxed editor value and the settings'
 * typed members.
 */
using Belridor.Gulliver.DomainObjects;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;

namespace Belridor.Gulliver.ModelViews;
public class HyperionSettingPropertyData
{
    private HyperionSettingsModelView hyperionSettingsModelView;
    public HyperionSettingPropertyData(HyperionSettingProperty hyperionSettingProperty)
    {
        this.HyperionSettingsProperty = hyperionSettingProperty;
        // Captured once, so this instance keeps pointing at the settings model view that existed
        // when it was built.
        hyperionSettingsModelView = ProjectModelView.GetInstance.DomainModelView.HyperionInfoModelView.HyperionSettingsModelView;
    }

    public HyperionSettingProperty HyperionSettingsProperty { get; private set; }
    /// <summary>
    /// Null until ValueOptions is first read. A property with no options stays null and is
    /// recomputed on every read, because the null check cannot tell "not built" from "none".
    /// </summary>
    private ICollection? valueOptions;
    public ICollection? ValueOptions
    {
        get
        {
            if (valueOptions == null)
            {
                valueOptions = GetValueOptions();
            }
            return valueOptions;
        }
    }

    public object? Value
    {
        get { return GetValue(); }
        set { Setvalue(value); }
    }

    /// <summary>
    /// Gets the value options.
    /// </summary>
    private ICollection? GetValueOptions()
    {
        // Property kinds without a case here, such as WorkSurfaceHeight, return null.
        ICollection? options = null;
        switch (HyperionSettingsProperty)
        {
            case HyperionSettingProperty.ShadeMovement:
                options = Enum.GetValues(typeof(HyperionBehavior));
                break;
            case HyperionSettingProperty.StartHyperion:
            case HyperionSettingProperty.EndHyperion:
                options = FillTimeType();
                break;
            case HyperionSettingProperty.HyperionScheduleEnds:
                options = Enum.GetValues(typeof(HyperionEndBehaviourEnum));
                break;
            case HyperionSettingProperty.HyperionSensitivity:
                options = Enum.GetValues(typeof(Belridor.Gulliver.DomainObjects.HyperionSensitivity));
                break;
        }

        return options;
    }

    /// <summary>
    /// Setvalues the specified value.
    /// </summary>
    /// <param name="value">The value.</param>
    private void Setvalue(object? value)
    {
        switch (HyperionSettingsProperty)
        {
            case HyperionSettingProperty.WorkSurfaceHeight:
                hyperionSettingsModelView.WorkSurfaceHeight = Convert.ToDouble(value);
                break;
            case HyperionSettingProperty.HyperionSensitivity:
                // Sensitivity is stored as the numeric CivilTwilight value, so the enum picked
                // from ValueOptions is converted to its underlying number here.
                hyperionSettingsModelView.CivilTwilight = Convert.ToDouble(value);
                break;
            case HyperionSettingProperty.MaxSunlightPenetration:
                hyperionSettingsModelView.MaxSunlightPenetration = Convert.ToDouble(value);
                break;
            case HyperionSettingProperty.MinTimeInShadeMovement:
                // Convert.ToUInt16 throws OverflowException for values outside 0 to 65535, such as
                // -1 or 70000. Null becomes 0.
                hyperionSettingsModelView.MinTimeBetweenShadeMovements = Convert.ToUInt16(value);
                break;
            case HyperionSettingProperty.ShadeMovement:
                // The value must be a boxed HyperionBehavior: null throws NullReferenceException
                // and an unrelated type throws InvalidCastException.
                hyperionSettingsModelView.HyperionBehavior = (HyperionBehavior)(value!);
                break;
            case HyperionSettingProperty.HyperionScheduleEnds:
                hyperionSettingsModelView.HyperionEndBehaviour = (HyperionEndBehaviourEnum)(value!);
                break;
        }
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    private object? GetValue()
    {
        object? result = null;
        switch (HyperionSettingsProperty)
        {
            case HyperionSettingProperty.WorkSurfaceHeight:
                result = hyperionSettingsModelView.WorkSurfaceHeight;
                break;
            case HyperionSettingProperty.HyperionSensitivity:
                // The stored double is truncated to int before it becomes the enum, so a
                // CivilTwilight of 2.9 reads back as the member whose value is 2.
                result = (Belridor.Gulliver.DomainObjects.HyperionSensitivity)(int)hyperionSettingsModelView.CivilTwilight;
                break;
            case HyperionSettingProperty.MaxSunlightPenetration:
                result = hyperionSettingsModelView.MaxSunlightPenetration;
                break;
            case HyperionSettingProperty.MinTimeInShadeMovement:
                result = hyperionSettingsModelView.MinTimeBetweenShadeMovements;
                break;
            case HyperionSettingProperty.ShadeMovement:
                result = hyperionSettingsModelView.HyperionBehavior;
                break;
            case HyperionSettingProperty.HyperionScheduleEnds:
                result = hyperionSettingsModelView.HyperionEndBehaviour;
                break;
        }
        return result;
    }

    private static ICollection FillTimeType()
    {
        var timeCollection = new ObservableCollection<BelridorTime>(BelridorTime.GetTimeValuesForHyperion());
        // WPF controls bound to the returned collection use this same default view, so they show
        // the list sorted by Order and grouped by TimeStandard.
        ICollectionView view = CollectionViewSource.GetDefaultView(timeCollection);
        view.SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
        view.GroupDescriptions.Add(new PropertyGroupDescription("TimeStandard"));
        return timeCollection;
    }

}
