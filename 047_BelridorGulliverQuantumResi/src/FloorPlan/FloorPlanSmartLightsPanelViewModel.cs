/*
 * Backs the smart-lights palette by offering the smart-light load types and writing the chosen one
 * into the shared FloorPlanViewCommonData, where SmartLightShapeActionsHandler reads it when a
 * lamp is placed. It listens to that shared object, clears the choice when the handler type moves
 * away from SmartLight, and re-raises the object's other property changes. It unsubscribes when
 * disposed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Palette;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Linq;




namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// ViewModels smart light panel elements
    /// </summary>
    public class FloorPlanSmartLightsPanelViewModel : ViewModelBase, IPaletteViewModel
    {
        private ObservableCollectionView smartLampLoadTypesWithDisplayString;
        private KeyValuePair<string, LoadType> selectedSmartLampLoadType;
        private readonly FloorPlanViewCommonData floorPlanViewCommonData;

        /// <summary>
        /// Initializes a new instance of the <see cref="FloorPlanSmartLightsPanelViewModel"/> class.
        /// </summary>
        public FloorPlanSmartLightsPanelViewModel()
        {
            floorPlanViewCommonData = FloorPlanViewCommonData.GetInstance();
            // The shared singleton holds a reference to this handler, so OnDispose must remove it;
            // otherwise the singleton keeps this view model alive and it keeps reacting after
            // disposal.
            floorPlanViewCommonData.PropertyChanged += FloorPlanViewCommonData_PropertyChanged;
        }

        /// <summary>
        /// Gets the type of the palette.
        /// </summary>
        /// <value>The type of the palette.</value>
        public PaletteType PaletteType => PaletteType.SmartLights;

        /// <summary>
        /// Gets the project.
        /// </summary>
        public Project Project => Project.Fetch();
        /// <summary>
        /// Gets the selected floor.
        /// </summary>
        /// <value>
        /// The selected floor.
        /// </value>
        public GraphicalSheet SelectedFloor => floorPlanViewCommonData.SelectedFloor;
        /// <summary>
        /// Gets the smart lamp load types with display string.
        /// </summary>
        /// <value>
        /// The smart lamp load types with display string.
        /// </value>
        public ListCollectionView SmartLampLoadTypesWithDisplayString
        {
            get
            {
                // The view is built once, on first access: the intensity load types are filtered
                // to valid smart-light types, grouped by GroupDisplayName and sorted with
                // AnnotationsAlphaNumericComparer. Later calls return the same view.
                if (smartLampLoadTypesWithDisplayString == null)
                {
                    smartLampLoadTypesWithDisplayString = new ObservableCollectionView(ApplicationViewModel.Instance.GetIntensityLoadTypesWithDisplayString().Where(kvp => kvp.Value.IsValidSmartLightsLoadType()).ToList());
                    smartLampLoadTypesWithDisplayString.GroupDescriptions.Add(new PropertyGroupDescription("GroupDisplayName"));
                    smartLampLoadTypesWithDisplayString.CustomSort = new AnnotationsAlphaNumericComparer();

                }
                return smartLampLoadTypesWithDisplayString.View;
            }
        }

        public KeyValuePair<string, LoadType> SelectedSmartLampLoadType
        {
            get => selectedSmartLampLoadType;
            set
            {
                // Assigning an equal pair raises nothing. An Undefined value is stored locally but
                // never pushed to the shared data, so the type already shared is kept.
                if (!selectedSmartLampLoadType.Equals(value))
                {
                    selectedSmartLampLoadType = value;
                    if (selectedSmartLampLoadType.Value != LoadType.Undefined)
                    {
                        floorPlanViewCommonData.SelectedSmartLightLoadType = selectedSmartLampLoadType.Value;
                    }
                    // The change notification is posted asynchronously at Render priority on the
                    // dispatcher rather than raised inline.
                    RaisePropertyChangedEventAsync(nameof(SelectedSmartLampLoadType), DispatcherPriority.Render);
                }
            }
        }

        private void FloorPlanViewCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FloorPlanViewCommonData.SelectedHandlerType))
            {
                // Leaving the load handler clears both the local selection and the shared type.
                // The shared type is cleared explicitly because the setter never pushes Undefined,
                // and an Undefined shared type makes lamp placement do nothing.
                if (floorPlanViewCommonData.SelectedHandlerType != HandlerType.SmartLight)
                {
                    SelectedSmartLampLoadType = default;
                    floorPlanViewCommonData.SelectedSmartLightLoadType = LoadType.Undefined;
                }
            }
            else
            {
                // Every other shared property change is re-raised here under the same name, which
                // keeps bindings such as SelectedFloor current.
                RaisePropertyChangedEventAsync(e.PropertyName, DispatcherPriority.Render);
            }
        }

        protected override void OnDispose()
        {
            floorPlanViewCommonData.PropertyChanged -= FloorPlanViewCommonData_PropertyChanged;
            base.OnDispose();
        }
    }
}
