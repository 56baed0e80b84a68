/*
 * Adapts the shared preset-assignment grid to the device programming tab. When the selected preset
 * changes, it puts a DefaultDevicePresetAssignmentGridSort on the default view of that preset's
 * assignments, so local dimmer loads lead the grid. Local dimmer loads also cannot be deleted.
 * Clicks in the assignable-object tree refresh the grid's programming data. The hold and
 * double-tap presets are looked up from the selected programming model's preset containers.
 * Clearing all assignments asks a different confirmation, or none, depending on what kind of
 * object owns the selected preset.
 */
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.Utilities;
using PresetType = Belridor.Gulliver.ModelViews.PresetType;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// ViewModel for displaying the collection of PresetAssignments on the right side of the Programming Devices View.
    /// This class derives from the PresetAssignmentGridViewModelBase class to gets its trigger time behavior. 
    /// </summary>
    public class DevicePresetAssignmentGridViewModel : PresetAssignmentGridViewModelBase
    {
        private const int ZeroFadeTime = 0;

        #region Member Methods

        protected override void OnProgrammingModelChanged()
        {
            base.OnProgrammingModelChanged();
        }

        protected override void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            base.OnProgramActionChanged(eventArgs);
        }

        /// <summary>
        /// The sort is applied to the collection's default view, which WPF controls bound directly
        /// to that collection share; assigning CustomSort re-orders it. Nothing changes when no
        /// preset is selected.
        /// </summary>
        protected override void SelectedPresetModelViewChanged()
        {
            if (this.SelectedPresetModelView != null)
            {
                ListCollectionView collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(this.SelectedPresetModelView.PresetAssignmentModelViewCollection);
                DefaultDevicePresetAssignmentGridSort defaultGridSort = new DefaultDevicePresetAssignmentGridSort();
                collectionView.CustomSort = defaultGridSort;
            }
        }

        /// <summary>
        /// Called when an object in the programming device tree is clicked.
        /// </summary>
        /// <param name="args">Arguments containing the info about the object that got selected in the tree.</param>
        protected override void OnObjectSelected(UIEventArgs args)
        {
            base.OnObjectSelected(args);

            // The base handling runs for every selection first; only selections in the
            // ProgrammingAssignableObjectTree context then update the programming data.
            if (args.UIContext == QuantumResiUIContext.ProgrammingAssignableObjectTree)
            {
                this.OnUpdateProgrammingDataModelView(args);
            }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
        }

        /// <summary>
        /// A preset counts as available whenever a programming model view is selected, whatever its
        /// contents.
        /// </summary>
        protected override bool IsValidPresetAvailable()
        {
            return this.SelectedProgrammingModelView != null;
        }

        /// <summary>
        /// Returns the first container of type Hold, or null when nothing is selected or no hold
        /// container exists.
        /// </summary>
        protected override PresetModelView GetHoldPresetModelView()
        {
            if (this.SelectedProgrammingModelView != null)
            {
                foreach (PresetContainerModelView presetContainerModelView in this.SelectedProgrammingModelView.PresetContainerModelViewCollection)
                {
                    if (presetContainerModelView.PresetType == PresetType.HoldPreset)
                    {
                        return presetContainerModelView.Preset;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// This function returns true if the preset container model view is not null and is double tap type, otherwise the base class result.
        /// </summary>
        protected override bool IsDoubleTapAction()
        {
            // The base result is kept; this override can only turn it to true, never to false.
            bool isDoubleTapAction = base.IsDoubleTapAction();
            if (this.PresetContainerModelView != null)
            {
                if (this.PresetContainerModelView.PresetType == PresetType.DoubleTapPreset)
                {
                    isDoubleTapAction = true;
                }
            }
            return isDoubleTapAction;
        }

        protected override bool IsCurrentViewActive(ProgramAction programAction)
        {
            return (programAction == ProgramAction.ProgramDevices);
        }

        /// <summary>
        /// Local dimmer load assignments are fixed rows; every other assignment may be deleted.
        /// </summary>
        protected override bool CanDeletePresetAssignment(PresetAssignmentModelView presetAssignmentModelView)
        {
            return (!presetAssignmentModelView.IsDimmerLocalLoad);
        }

		/// <summary>
		/// Which confirmation is shown depends on the parent of the selected preset. Nothing
		/// happens when no preset is selected, or when the parent is none of the three kinds
		/// checked.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Parameter should be null")]
        protected override void ClearAllPresetAssignments(object parameter)
        {
            if (this.SelectedPresetModelView != null)
            {
                DomainObjectModelViewBase programmingModelView = null;
                PresetModelView pressPreset = GetPressPresetModelView();

                if ((this.SelectedPresetModelView.ParentModelView) is ProgrammingModelView)
                {
                    programmingModelView = (ProgrammingModelView)(this.SelectedPresetModelView.ParentModelView);

                    // For double-tap or press-off programming whose press preset is shared and
                    // already has assignments, the user must first agree to make the press preset
                    // unique before anything is cleared.
                    if ((IsDoubleTapAction() || IsPressOffAction()) && pressPreset != null && pressPreset.IsShared && pressPreset.PresetAssignmentModelViewCollection.Count > 0)
                    {
                        if (ConfirmToMakePressOnUnique())
                        {
                            this.ClearAllPresetAssignmentforSelectedPreset();
                        }
                        // Nulling the reference skips the generic remove-all confirmation below,
                        // whether or not the user agreed.
                        programmingModelView = null;
                    }
                }
                else if (this.SelectedPresetModelView.ParentModelView is ISharedSceneParentModelView)
                {
                    // Shared scenes are cleared only when the preset is shared and editing is
                    // allowed, with no further prompt.
                    if (this.SelectedPresetModelView.IsShared && IsEditingAllowedForSharedScene())
                    {
                        this.ClearAllPresetAssignmentforSelectedPreset();
                    }
                }
                else if (this.SelectedPresetModelView.ParentModelView is DomainModelView)
                {
                    // Presets owned by a DomainModelView are cleared without asking.
                    this.ClearAllPresetAssignmentforSelectedPreset();
                }

                // Reached only for programming parents that did not take the shared press-preset
                // path.
                if (programmingModelView != null)
                {
                    string confirmationMessage = languageManager.GetString(DeviceControlViewModelI18NStringKeys.CONFIRM_REMOVE_ALL_PRESET_ASSIGNMENTS);
                    if (ConfirmDelete(confirmationMessage))
                    {
                        this.ClearAllPresetAssignmentforSelectedPreset();
                    }
                }
            }
        }
        #endregion


        #region IViewModel Members
        /// <summary>
        /// Base class initialization.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        #endregion

        #region Modelview Properties
        /// <summary>
        /// Gets or sets the fade value.
        /// </summary>
        public override int FadeValue
        {
            get
            {
                // A double-tap container with no preset yet reports ZeroFadeTime instead of the
                // base fade.
                if (PresetContainerModelView != null && PresetContainerModelView.PresetType == PresetType.DoubleTapPreset && PresetContainerModelView.Preset == null)
                {
                    return ZeroFadeTime;
                }
                return base.FadeValue;
            }
            set
            {
                base.FadeValue = value;
            }
        }

        #endregion
    }
}
