/*
 * Holds one shared set of daylighting choices for the floor plan: the fixtures being edited, the
 * chosen daylight row, the canvas and an action-result flag. The row limit is worked out from the
 * links and controllers of the switch legs among those fixtures, and the child gain group count is
 * worked out from that limit. Static helpers check whether a group of fixtures can be daylit and
 * whether a shape's parent sensor or control station can take a daylight assignment. Setting
 * Daylightables raises PropertyChanged. Row selection is announced through a separate Action
 * event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public class DaylightPreferences : Singleton<DaylightPreferences>, INotifyPropertyChanged
    {
        private IEnumerable<IDaylightable> daylightables;
        public const int MAXDAYLIGHTROWCOUNT = 10;
        public const int MINIMUM_CHILD_GAIN_GROUPS = 3;

        public event Action DaylightRowSelected;

        private DaylightPreferences()
        {
        }

        public IEnumerable<IDaylightable> Daylightables
        {
            // Deleted items are filtered out again on every read, so later deletions drop out
            // without a new set. The setter must run before the first read, because Where throws
            // on a null source.
            get { return daylightables.Where(daylightable => !daylightable.IsDeleted); }
            set
            {
                daylightables = value;
                OnPropertyChanged("Daylightables");
            }
        }

        public DrawingCanvas Canvas { get; set; }
        public bool IsActionSucessful { get; set; }
        public uint ChildGainGroupCount
        {
            get
            {
                // Limits of 2 or 4 pass through unchanged. Larger limits are capped at the minimum
                // of 3. The getter can only return 10, 4 or 2, which gives 3, 4 or 2.
                return ((MaxNumberOfRows == 2) || (MaxNumberOfRows == 4)) ? MaxNumberOfRows : 
                    ((MaxNumberOfRows >= MINIMUM_CHILD_GAIN_GROUPS) ? MINIMUM_CHILD_GAIN_GROUPS : MaxNumberOfRows);
            }
        }

        public DaylightRow DaylightRow
        {
            get;
            set;
        }

        public uint MaxNumberOfRows
        {
            get
            {
                // Stays at 10 when there are no switch legs, or when the legs match neither rule
                // below.
                uint maxNumberOfRows = 10;

                var legs = Daylightables.OfType<SwitchLeg>();
                if (legs.Any())
                {
                    // Every leg needs at least one two-wire hybrid link. This rule is tested
                    // first, so if the legs also meet the enclosure rule, 4 still wins.
                    if (legs.All(swlgs => swlgs.GetLinksAssignedTo().Any(link => link.LinkInfo.LinkType ==
                                                                                       InfoObjects.ModelInfo.LinkType.TwoWireHybrid)))
                    {
                        maxNumberOfRows = 4;
                    }
                    else if (legs.All(swlgs => swlgs.ZonableControllerAssignedTo?.CommunicationsMasterDevice is EnclosureDevice master &&
                                               master.EnclosureDeviceType ==
                                               InfoObjects.ModelInfo.EnclosureDeviceType.QSEcoii))
                    {
                        // Reached only when every leg's controller has an EnclosureDevice of type
                        // QSEcoii as its communications master. A leg with no controller fails the
                        // pattern match.
                        maxNumberOfRows = 2;
                    }
                }

                return maxNumberOfRows;
            }
        }

        public bool InFixtureDaylightingSupported
        {
            get
            {
                // The feature flag is checked first, so the fixtures are not scanned when the flag
                // is off.
                return IsInFixtureDaylightingFeatureEnabled && Daylightables.Any(d => d.SupportsInFixtureDaylighting());
            }
        }

        public bool IsInFixtureDaylightingFeatureEnabled
        {
            get
            {
                return FeatureFlagType.FeatureFlag_202099_EnableInFixtureDaylightingVisualization.IsFeatureFlagEnabled();
            }
        }

        public void RaiseDaylightRowSelected()
        {
            // Nothing happens when there are no subscribers.
            if (DaylightRowSelected != null)
            {
                DaylightRowSelected();
            }
        }

        public void CleanUp()
        {
            // Daylightables and DaylightRow are left as they were.
            Canvas = null;
            IsActionSucessful = false;
        }

        public static bool IsValidForDaylighting(IEnumerable<IDaylightable> daylightables)
        {
            // An empty sequence counts as valid, because All returns true for it.
            return daylightables.All(daylightable => daylightable.SupportsDaylighting());
        }

        public static bool IsValidDeviceforDaylightAssignment(IDrawableShape shape)
        {
            // Shapes with no parent item, or whose parent is any other item type, return false.
            bool isvalid = false;
            if (shape.ParentGraphicalItem != null)
            {
                switch (shape.ParentGraphicalItem.GraphicalItemType)
                {
                    case GraphicalItemType.Sensor:
                        isvalid = ((GraphicalSensor)shape.ParentGraphicalItem).AssociatedDomainObject.IsDaylightSensor;
                        break;
                    case GraphicalItemType.ControlStation:
                        isvalid = ((GraphicalControlStation)shape.ParentGraphicalItem).AssociatedDomainObject.ObservableControlStationDevices.Any(
                            csd => csd.IsDaylightingSensor);
                        break;
                }
            }
            return isvalid;
        }

        #region Event Handlers

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
