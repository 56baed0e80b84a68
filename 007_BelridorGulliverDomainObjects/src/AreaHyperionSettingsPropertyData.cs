/*
 * Turns one daylight and shade setting of an area into a single value and a list of choices for
 * property editing. Each instance is bound to one AreaHyperionSettingProperty and to the area's
 * settings object. Value dispatches on that property to read or write the matching member,
 * converting between the edited object and the member's numeric or enum type. ValueOptions
 * supplies what a picker can offer: enum values for the enumerated settings and a sorted, grouped
 * list of times for the start and end settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Controls;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects.HyperionSettingProperties;
using I18NStringKey = Belridor.Gulliver.Infrastructure.I18N.I18NStringKey;
using BelridorI18NReader = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    public class AreaHyperionSettingsPropertyData
    {
        private HyperionSettingProperties.IAreaHyperionSettings hyperionSettings;
        /// <summary>
        /// Built on the first read of ValueOptions and reused afterwards.
        /// </summary>
        private ICollection valueOptions;
        /// <summary>
        /// Holds the result of the last read of Value.
        /// </summary>
        private object value;

        public AreaHyperionSettingsPropertyData(AreaHyperionSettingProperty hyperionSettingProperty, Area area)
        {
            HyperionSettingsProperty = hyperionSettingProperty;
            // Keeps a reference to the area's settings object, so edits made through Value go to
            // the area itself.
            hyperionSettings= area.AreaHyperionSettings;
        }

        public HyperionSettingProperties.IAreaHyperionSettings HyperionSettings
        {
            set { hyperionSettings = value; }
            get { return hyperionSettings; }
        }

        public AreaHyperionSettingProperty HyperionSettingsProperty
        {
            get;
            private set;
        }

        public ICollection ValueOptions
        {
            get
            {
                // Properties with no case below leave this null, so they offer no options and the
                // switch runs again on every read.
                if (valueOptions == null)
                {
                    switch (HyperionSettingsProperty)
                    {
                        case AreaHyperionSettingProperty.ShadeMovement:
                            valueOptions = Enum.GetValues(typeof(HyperionBehavior));
                            break;
                        case AreaHyperionSettingProperty.HyperionSensitivity:
                            valueOptions = Enum.GetValues(typeof(HyperionSensitivity));
                            break;
                        case AreaHyperionSettingProperty.StartHyperion:
                        // Both time settings share one list of times.
                        case AreaHyperionSettingProperty.EndHyperion:
                            valueOptions = FillTimeType();
                            break;
                        case AreaHyperionSettingProperty.HyperionScheduleEnds:
                            valueOptions = Enum.GetValues(typeof(HyperionEndBehaviourEnum));
                            break;
                    }
                }
                return valueOptions;
            }
        }

        private ICollection FillTimeType()
        {
             // The time values are wrapped in a collection instance so the view below can be
             // attached to that same instance.
             ObservableCollection<BelridorTime> timeCollection = new ObservableCollection<BelridorTime>(BelridorTime.GetTimeValuesForHyperion());

            // WPF hands the same default view to every binding on one collection, so the sort by
            // Order and grouping by TimeStandard set here apply when a control binds to the
            // returned collection. Existing descriptions are cleared first so repeated calls do
            // not stack them.
            ICollectionView View = CollectionViewSource.GetDefaultView(timeCollection);
            View.SortDescriptions.Clear();
            View.GroupDescriptions.Clear();
            View.SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
            View.GroupDescriptions.Add(new PropertyGroupDescription("TimeStandard"));
            return timeCollection;
        }

        public object Value
        {
            get
            {
                switch (HyperionSettingsProperty)
                {
                    case AreaHyperionSettingProperty.WorkSurfaceHeight:
                        value = hyperionSettings.WorkSurfaceHeight;
                        break;
                    case AreaHyperionSettingProperty.HyperionSensitivity:
                        // The stored CivilTwilight number is shown as a HyperionSensitivity
                        // member; the setter converts the chosen member back to a double.
                        value = (HyperionSensitivity)hyperionSettings.CivilTwilight;
                        break;
                    case AreaHyperionSettingProperty.MaxSunlightPenetration:
                        value = hyperionSettings.MaxSunlightPenetration;
                        break;
                    case AreaHyperionSettingProperty.MinTimeInShadeMovement:
                        value = hyperionSettings.MinTimeBetweenShadeMovements;
                        break;
                    case AreaHyperionSettingProperty.ShadeMovement:
                        value = hyperionSettings.HyperionBehavior;
                        break;
                    case AreaHyperionSettingProperty.ManualOverride:
                        value = hyperionSettings.OverrideTime;
                        break;
                    case AreaHyperionSettingProperty.HyperionScheduleEnds:
                        value = hyperionSettings.HyperionEndBehaviour;
                        break;
                }

                // A property with no case above returns whatever the field held from the previous
                // read, which is null until a covered property has been read.
                return value;
            }
            set
            {
                switch (HyperionSettingsProperty)
                {
                    case AreaHyperionSettingProperty.WorkSurfaceHeight:
                        hyperionSettings.WorkSurfaceHeight = Convert.ToDouble(value);
                        break;
                    case AreaHyperionSettingProperty.HyperionSensitivity:
                        hyperionSettings.CivilTwilight = Convert.ToDouble(value);
                        break;
                    case AreaHyperionSettingProperty.MaxSunlightPenetration:
                        hyperionSettings.MaxSunlightPenetration = Convert.ToDouble(value);
                        break;
                    case AreaHyperionSettingProperty.MinTimeInShadeMovement:
                        // Convert.ToUInt16 throws OverflowException for values below 0 or above
                        // 65535.
                        hyperionSettings.MinTimeBetweenShadeMovements = Convert.ToUInt16(value);
                        break;
                    case AreaHyperionSettingProperty.ShadeMovement:
                        // The value is expected to be a boxed HyperionBehavior, as ValueOptions
                        // supplies; a string, for example, makes this cast throw
                        // InvalidCastException.
                        hyperionSettings.HyperionBehavior = (HyperionBehavior)value;
                        break;
                    case AreaHyperionSettingProperty.ManualOverride:
                        hyperionSettings.OverrideTime = Convert.ToUInt16(value);
                        break;
                    case AreaHyperionSettingProperty.HyperionScheduleEnds:
                        hyperionSettings.HyperionEndBehaviour = (HyperionEndBehaviourEnum)value;
                        break;
                }
            }
        }
    }
}
