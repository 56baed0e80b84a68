/*
 * Holds a floor plan scale factor that notifies listeners when it changes, and finds the floor
 * height that applies to a graphical device item. GetAreaHeight goes from the item to its domain
 * object's parent area and looks for that area's graphical shape on the same parent as the item.
 * It uses that shape's floor height and otherwise falls back to the item's default parent floor.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public class FloorPlanScaleFactorProvider : INotifyPropertyChanged
    {
        private double floorPlanScaleFactor;

        public FloorPlanScaleFactorProvider()
        {
        }

        public double FloorPlanScaleFactor
        {
            get
            {
                return this.floorPlanScaleFactor;
            }
            set
            {
                // The comparison is exact, so only a different value is stored and announced;
                // setting the same value twice raises a single notification.
                if (this.floorPlanScaleFactor != value)
                {
                    this.floorPlanScaleFactor = value;
                    this.OnPropertyChanged("FloorPlanScaleFactor");
                }
            }
        }

        /// <summary>
        /// Returns 0 for a null item. Control stations, enclosures, sensors and smart lamps find
        /// their area through the domain object's parent, which must be an Area or the cast throws;
        /// other item types go straight to the default parent floor.
        /// </summary>
        public static double GetAreaHeight(GraphicalObjectBase parentGraphicalItem)
        {
            GraphicalArea graphicalArea = null;
            double height = 0;
            if (parentGraphicalItem != null)
            {
                Area area = null;
                switch (parentGraphicalItem.GraphicalItemType)
                {
                    case GraphicalItemType.ControlStation:
                        area = (Area)(parentGraphicalItem as GraphicalControlStation).AssociatedDomainObject.BelridorParent;
                        break;
                    case GraphicalItemType.Enclosure:
                        area = (Area)(parentGraphicalItem as GraphicalEnclosure).AssociatedDomainObject.BelridorParent;
                        break;
                    case GraphicalItemType.Sensor:
                        area = (Area)(parentGraphicalItem as GraphicalSensor).AssociatedDomainObject.BelridorParent;
                        break;
                    case GraphicalItemType.SmartLamp:
                        area = (Area)(parentGraphicalItem as GraphicalSmartLamp).AssociatedDomainObject.BelridorParent;
                        break;
                }

                if (area != null && area.AssignedGraphicalObjectReadOnlyCollection.Count > 0)
                {
                    // An area can have several graphical shapes, so the one that shares the item's
                    // parent is chosen; a match that is not a GraphicalArea becomes null.
                    graphicalArea = area.AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault(gdo => gdo.BelridorParent.Equals(parentGraphicalItem.BelridorParent)) as GraphicalArea;
                }

                if (graphicalArea != null)
                {
                    height = graphicalArea.FloorHeight;
                }
                else
                {
                    height = parentGraphicalItem.DefaultParentFloor.FloorHeight;
                }
            }
            return height;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
