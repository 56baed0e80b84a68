/*
 * Backs the shade preset grid by deciding which tilt and type-specific columns are hidden and by
 * turning typed tilt text into a stored tilt. Both depend on the shade group found above the
 * selected preset. Each time the selected preset changes, the view model listens to that group so
 * a ShadeType change re-raises all four column-visibility properties. Clearing all assignments and
 * opening the where-programmed window are turned off. The view counts as active only for
 * ProgramAction.DefineShadePresets.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	public class ShadePresetAssignmentGridViewModel : PresetAssignmentGridViewModelBase
	{
		private ShadeGroupModelView? listenedShadeGroupModelView;

		/// <summary>
		/// Only ShadeType matters here because each visibility getter recomputes from the current
		/// type, so raising these four names makes the grid query them again.
		/// </summary>
		private void ShadeGroupModelView_PropertyChanged(PropertyChangeEventArgs e)
		{
			if (e.Value.PropertyName == "ShadeType")
			{
				RaisePropertyChangedEvent("IsVenetianBlindsShadeColumnHidden");
				RaisePropertyChangedEvent("IsViewPrivacyColumnHidden");
				RaisePropertyChangedEvent("IsSettingsShadeColumnHidden");
				RaisePropertyChangedEvent("IsSawDustShadeColumnHidden");
			}
		}

		/// <summary>
		/// A tilt of int.MaxValue is never written, and the write is skipped when the tilt already
		/// equals the new value.
		/// </summary>
		private void SetTiltForShadePresetAssignment(int tiltValue)
		{
			if (tiltValue != int.MaxValue && SelectedPresetAssignmentModelView.BlindsTilt != tiltValue)
			{
				SelectedPresetAssignmentModelView.BlindsTilt = tiltValue;
			}
		}

		/// <summary>
		/// The text is first matched against the tilt parameters' display strings, and only an
		/// exact single match uses that parameter's DisplayValue. Zero or several matches fall back
		/// to GetShadeLevelValue, and that result goes through the same guarded setter.
		/// </summary>
		private void HandleShadePresetAssignnmentTiltValue(string expectedTiltValue)
		{
			var matchingTiltParameters = SelectedPresetAssignmentModelView.TiltParameterCollection.Where(p => p.DisplayString.Equals(expectedTiltValue));
			if (matchingTiltParameters.Count() == 1)
			{
				int tiltValue = matchingTiltParameters.Select(p => p.DisplayValue).Single();
				SetTiltForShadePresetAssignment(tiltValue);
			}
			else
			{
				SetTiltForShadePresetAssignment(GetShadeLevelValue(expectedTiltValue));
			}
		}

		/// <summary>
		/// A preset counts as a shade preset only when it is a SceneModelView with a ShadeGroup
		/// ancestor.
		/// </summary>
		private bool IsSelectedPresetShadePreset()
		{
			return SelectedPresetModelView is SceneModelView && SelectedPresetModelView.GetAncestorObject(ObjectType.ShadeGroup) != null;
		}

		/// <summary>
		/// The ancestor is looked up on every read. It is null for non-shade presets, and the
		/// column getters treat null as "no shade group".
		/// </summary>
		private ShadeGroupModelView? SelectedShadePresetShadeGroupModelView
		{
			get
			{
				if (IsSelectedPresetShadePreset())
				{
					return (ShadeGroupModelView?)SelectedPresetModelView.GetAncestorObject(ObjectType.ShadeGroup);
				}

				return null;
			}
		}

		public override bool IsNonShadePresetAssignmentRegion => false;

		/// <summary>
		/// Shown only for VenetianBlinds and SoftSheer, and hidden when no shade group is
		/// selected. For example, a Roller group hides this column but shows the view privacy
		/// column.
		/// </summary>
		public override bool IsVenetianBlindsShadeColumnHidden
		{
			get
			{
				var isVenetianBlindsShadeColumnHidden = true;
				if (SelectedShadePresetShadeGroupModelView != null)
				{
					ShadeType shadeType = SelectedShadePresetShadeGroupModelView.ShadeType;
					if (shadeType == ShadeType.VenetianBlinds ||
						shadeType == ShadeType.SoftSheer)
					{
						isVenetianBlindsShadeColumnHidden = false;
					}
				}

				return isVenetianBlindsShadeColumnHidden;
			}
		}

		/// <summary>
		/// This is the one column that stays visible when no shade group is selected, because the
		/// default is false. It is hidden for VenetianBlinds, RollerShade, SoftSheer and
		/// SawDust, and shown for any other type.
		/// </summary>
		public override bool IsSettingsShadeColumnHidden
		{
			get
			{
				var isSettingsShadeColumnHidden = false;
				if (SelectedShadePresetShadeGroupModelView != null)
				{
					ShadeType shadeType = SelectedShadePresetShadeGroupModelView.ShadeType;
					if (shadeType == ShadeType.VenetianBlinds ||
						(shadeType == ShadeType.RollerShade || shadeType == ShadeType.SoftSheer) ||
						shadeType == ShadeType.SawDust
						)
					{
						isSettingsShadeColumnHidden = true;
					}
				}

				return isSettingsShadeColumnHidden;
			}
		}

		/// <summary>
		/// Shown only for SawDust groups.
		/// </summary>
		public override bool IsSawDustShadeColumnHidden
		{
			get
			{
				ShadeGroupModelView shadeGroupModelView = SelectedShadePresetShadeGroupModelView;

				if (shadeGroupModelView == null)
				{
					return true;
				}

				return shadeGroupModelView.ShadeType != ShadeType.SawDust;
			}
		}

		/// <summary>
		/// Shown only for Roller groups.
		/// </summary>
		public override bool IsViewPrivacyColumnHidden
		{
			get
			{
				ShadeGroupModelView shadeGroupModelView = SelectedShadePresetShadeGroupModelView;

				if (shadeGroupModelView == null)
				{
					return true;
				}

				return shadeGroupModelView.ShadeType != ShadeType.RollerShade;
			}
		}

		public string CurrentTiltValue
		{
			get { return SelectedPresetAssignmentModelView.BlindsTilt.ToString(); }
			// Null input is ignored entirely, with no change and no notification.
			set
			{
				if (value != null)
				{
					string tiltValue = value;
					// Only a trailing percent symbol is stripped, using the current culture's
					// symbol and checked after trimming.
					if (tiltValue.Trim().EndsWith(I18NManager.CurrentCulture.NumberFormat.PercentSymbol))
					{
						tiltValue = I18NUtilities.RemovePercentSymbol(tiltValue);
					}

					HandleShadePresetAssignnmentTiltValue(tiltValue);

					// This is raised even when the tilt was left unchanged, so the cell re-reads
					// BlindsTilt and shows the stored number instead of the typed text.
					RaisePropertyChangedEvent("CurrentTiltValue");
				}
			}
		}

		/// <summary>
		/// The body is empty; the CanExecute override below returns false, so the command is never
		/// enabled.
		/// </summary>
		protected override void ClearAllPresetAssignments(object parameter)
		{
		}

		protected override void SelectedPresetModelViewChanged()
		{
			base.SelectedPresetModelViewChanged();
            if (listenedShadeGroupModelView != null)
            {
                RemovePropertyChangeListener(listenedShadeGroupModelView, ShadeGroupModelView_PropertyChanged);
                listenedShadeGroupModelView = null;
            }
            // Removing before adding keeps the handler from being attached twice when the same
            // shade group is selected again.
            if (IsSelectedPresetShadePreset())
            {
                listenedShadeGroupModelView = SelectedShadePresetShadeGroupModelView;
                RemovePropertyChangeListener(listenedShadeGroupModelView, ShadeGroupModelView_PropertyChanged);
                AddPropertyChangeListener(listenedShadeGroupModelView, ShadeGroupModelView_PropertyChanged);
            }
		}

		protected override bool IsCurrentViewActive(ProgramAction selectedProgramAction)
		{
			return (selectedProgramAction == ProgramAction.DefineShadePresets);
		}

		protected override bool CanExecuteClearAllPresetAssignments(object parameter)
		{
			//Clear all preset assignment in Motorized shade view is disabled
			return false;
		}

		protected override bool CanOpenWhereProgrammedWindow(object parameter)
		{
			//Where programmed button in Motorized shade view is disabled
			return false;
		}
	}
}
