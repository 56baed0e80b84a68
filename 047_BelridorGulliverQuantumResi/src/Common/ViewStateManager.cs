/*
 * Holds one process-wide record of the designer's working view so screens can read and restore it:
 * selected area id and template, selected tab, canvas icon opacity, last zoom values, palette and
 * left grid widths, layer expansion flags, active drawing tools and the floor display flag. All
 * state lives in the lazily created single object returned by Instance, and the private
 * constructor and ResetViewState write the same defaults, so a reset returns to the start state.
 * The selected graphical area and floor plan are not stored but looked up again from
 * SelectedAreaId on each read. Only SelectedAreaTemplate and ShowFloor raise PropertyChanged, and
 * ShowFloor lives in the preference store rather than in a field.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// This singleton class maintains information about the Enginge Studio's view state so 
    /// user can continue working from where they left off last.
    /// </summary>
    public class ViewStateManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Lock object guarding only the first creation of the shared object in Instance.
        /// </summary>
        private static object synLock = new object();
        private static ViewStateManager instance;

        /// <summary>
        /// Private, so Instance is the only way to get an object; sets the same defaults
        /// ResetViewState restores, while PaletteViewWidth comes from its field initializer and
        /// ShowFloor from preferences.
        /// </summary>
        private ViewStateManager()
        {
            CanvasIconOpacity = 0.8;
            this.IsPaletteResetRequired = true;
            this.IsAssignedItemShownInAssignmentView = false;
            //set all the default expand/collapse values for the Layer Info expandable components to false in the ViewState
            this.LayerInfoExpandedState = new Dictionary<LayerType, bool>();
            // Add throws on a duplicate key, so each layer type appears once; these five keys are
            // the ones ResetViewState sets back to false.
            this.LayerInfoExpandedState.Add(key: LayerType.Areas, value: false);
            this.LayerInfoExpandedState.Add(key: LayerType.LoadsControlDevices, value: false);
            this.LayerInfoExpandedState.Add(key: LayerType.SceneButtonDevices, value: false);
            this.LayerInfoExpandedState.Add(key: LayerType.Dimmers, value: false);
            this.LayerInfoExpandedState.Add(key: LayerType.AddOnGraphicalObjects, value: false);
            //default drawing handler state for area drawing tools on the canvas
            CurrentAreaDrawingToolCanvasValue = HandlerType.NONE;
            //default drawing handler state for zone daylighting drawing tools on the canvas
            CurrentZoneDaylightingToolCanvasValue = HandlerType.NONE;

            // Default left grid width; ResetViewState writes the same 155.
            this.MainLeftViewGridWidthCanvasValue = 155d;
        }

        /// <summary>
        /// Used for getting the instance of <see cref="ViewStateManager" />.
        /// </summary>
        /// <value></value>
        public static ViewStateManager Instance
        {
            get
            {
                // The first null check skips the lock once the object exists; the second, inside
                // the lock, stops two threads that both saw null from each building their own
                // object.
                if (instance == null)
                {
                    lock (synLock)
                    {
                        if (instance == null)
                        {
                            instance = new ViewStateManager();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Used for setting/getting the selected area's id.
        /// </summary>
        /// <value></value>
        public uint SelectedAreaId
        {
            // Zero means no area is selected: SelectedGraphicalArea and SelectedGraphicalFloorPlan
            // skip the lookup for 0, and ResetViewState sets it back to 0.
            get;
            set;
        }

        /// <summary>
        /// Get/Set the selected tab
        /// </summary>
        public DesignAction SelectedTab
        {
            get;
            set;
        }

        /// <summary>
        /// Used for getting the selected GraphicalArea
        /// </summary>
        /// <value>GraphicalArea</value>
        public GraphicalArea SelectedGraphicalArea
        {
            get
            {
                GraphicalArea graphicalArea = null;
                // Each read fetches the area again, so the result follows later changes to its
                // default assigned object; it is null when no area is selected, the area is not
                // found or its default object is not a graphical area.
                if (this.SelectedAreaId > 0)
                {
                    Area area = Area.Fetch(id: this.SelectedAreaId);
                    if (area != null)
                    {
                        GraphicalDomainObjectBase graphicalObject = area.DefaultAssignedGraphicalObject;
                        if (graphicalObject != null && graphicalObject.GraphicalItemType == GraphicalItemType.Area)
                        {
                            graphicalArea = graphicalObject as GraphicalArea;
                        }
                    }
                }
                return graphicalArea;
            }
        }

        /// <summary>
        /// Getter/Setter to set the selected AreaTemplate.
        /// </summary>
        private AreaTemplate selectedAreaTemplate;
        public AreaTemplate SelectedAreaTemplate
        {
            get
            {
                return selectedAreaTemplate;
            }
            set
            {
                // Assigning the same template again raises no event; only a real change notifies
                // listeners.
                if (selectedAreaTemplate != value)
                {
                    selectedAreaTemplate = value;
                    OnPropertyChanged("SelectedAreaTemplate");
                }
            }
        }

        /// <summary>
        /// Used for getting the selected GraphicalFloorPlan
        /// </summary>
        /// <value>GraphicalFloorPlan</value>
        public GraphicalSheet SelectedGraphicalFloorPlan
        {
            get
            {
                GraphicalSheet graphicalFloorPlan = null;
                // When the selected area is drawn as a graphical area, the floor plan is that
                // area's parent, cast directly to GraphicalSheet; otherwise the area's own default
                // object is used if it is itself a floor plan, and null is returned in every other
                // case.
                if (this.SelectedGraphicalArea != null)
                {
                    graphicalFloorPlan = (GraphicalSheet)this.SelectedGraphicalArea.BelridorParent;
                }
                else if (this.SelectedAreaId > 0)
                {
                    Area area = Area.Fetch(id: this.SelectedAreaId);
                    if (area != null)
                    {
                        GraphicalDomainObjectBase graphicalObject = area.DefaultAssignedGraphicalObject;
                        if (graphicalObject != null && graphicalObject.GraphicalItemType == GraphicalItemType.FloorPlan)
                        {
                            graphicalFloorPlan = graphicalObject as GraphicalSheet;
                        }
                    }
                }
                return graphicalFloorPlan;
            }
        }

        /// <summary>
        /// Used for getting/setting the graphical object's opacity on the design device canvas.
        /// </summary>
        /// <value>Opacity of the graphical object.</value>
        public double CanvasIconOpacity
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the last zoom physical value which is scaled.
        /// </summary>
        /// <value>The last zoom scaled value.</value>
        public double? LastScaledPhysicalValue
        {
            // Null means no zoom has been recorded yet; ResetViewState returns both zoom values to
            // null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the last zoom canvas value which is scaled.
        /// </summary>
        /// <value>The last zoom scaled value.</value>
        public double? LastScaledCanvasValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the palette reset is required when changing context 
        /// from Graphical mode to non-graphical mode by hiding left palette using minimize button.
        /// </summary>
        /// <value>A boolean value indicating whether the palette reset is required or not.</value>
        public bool IsPaletteResetRequired
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the assigned item is shown in the assignemt
        /// view rather than all in the assignment less view
        /// </summary>
        /// <value>
        /// <c>true</c> if [is assigned item shown in assignment view]; otherwise, <c>false</c>.
        /// </value>
        public bool IsAssignedItemShownInAssignmentView
        {
            get;
            set;
        }
        /// <summary>
        /// gets/sets the LayerInfoPalette expandable components
        /// </summary>
        public Dictionary<LayerType, bool> LayerInfoExpandedState;

        /// <summary>
        /// Gets or sets the width of the main left view grid.
        /// </summary>
        /// <value>
        /// The width of the main left view grid.
        /// </value>
        public double MainLeftViewGridWidthCanvasValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the width of the palette view.
        /// </summary>
        /// <value>
        /// The width of the palette view.
        /// </value>
        public double PaletteViewWidth { get => paletteViewWidth; set => paletteViewWidth = value; }

        /// <summary>
        /// Starting palette width; ResetViewState leaves this field unchanged, so a width set here
        /// survives a reset.
        /// </summary>
        private double paletteViewWidth = 244d;

        /// <summary>
        /// Gets or sets the current area drawing tool on the cavans.
        /// </summary>
        public HandlerType CurrentAreaDrawingToolCanvasValue { get; set; }

        /// <summary>
        /// Gets or sets the current zone daylighting drawing tool on the canvas.
        /// </summary>
        public HandlerType CurrentZoneDaylightingToolCanvasValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show the Floor.
        /// </summary>
        public bool ShowFloor
        {
            get
            {
                // Yields false when the preference is missing or does not hold a bool; only a
                // stored true shows the floor.
                return Singleton<PreferenceManager>.Instance.GetPreferenceValue(infoType: PreferenceInfoType.IsShowFloor, type: PreferenceTypes.QuantumPrefs) is bool isShowFloor && isShowFloor;
            }
            set
            {
                // The preference is written before the event, so handlers that read ShowFloor see
                // the new value; the event fires even when the value is unchanged.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(infoType: PreferenceInfoType.IsShowFloor, type: PreferenceTypes.QuantumPrefs, prefrenceValue: value);
                OnPropertyChanged(propertyName: "ShowFloor");
            }
        }

        /// <summary>
        /// This will reset the values for the ViewState object to the original property values.
        /// </summary>
        public void ResetViewState()
        {
            SelectedAreaId = 0;
            // Setting null raises PropertyChanged for SelectedAreaTemplate when a template was
            // selected, so listeners see the cleared template.
            SelectedAreaTemplate = null;
            SelectedTab = null;
            CanvasIconOpacity = 0.8;
            LastScaledPhysicalValue = null;
            LastScaledCanvasValue = null;
            CanvasIconOpacity = 0.8;
            IsPaletteResetRequired = true;
            IsAssignedItemShownInAssignmentView = false;
            // Indexer assignment replaces the value, and would add the key back if it had been
            // removed from the public dictionary.
            LayerInfoExpandedState[LayerType.Areas] = false;
            LayerInfoExpandedState[LayerType.LoadsControlDevices] = false;
            LayerInfoExpandedState[LayerType.SceneButtonDevices] = false;
            LayerInfoExpandedState[LayerType.Dimmers] = false;
            LayerInfoExpandedState[LayerType.AddOnGraphicalObjects] = false;

            this.MainLeftViewGridWidthCanvasValue = 155d;
            //default drawing handler state for area drawing tools on the canvas
            CurrentAreaDrawingToolCanvasValue = HandlerType.NONE;
            //default drawing handler state for zone daylighting drawing tools on the canvas
            CurrentZoneDaylightingToolCanvasValue = HandlerType.NONE;
        }

        #region INotifyPropetyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is simply not raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(sender: this, e: new PropertyChangedEventArgs(propertyName: propertyName));
            }
        }

        #endregion
    }
}
