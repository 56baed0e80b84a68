/*
 * Supplies engraving text and icon for either a keypad button or a touchscreen label, whichever
 * the instance was built from. It listens to that source's PropertyChanged and raises the change
 * again under its own property names, so bindings on IconCharacter or Text refresh. Text reads and
 * writes the label's LabelText when a label was given, and falls back to the base engraving
 * otherwise. SelectedRowConfigurations comes from the parent touchscreen audio keypad UI of either
 * source.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
	public class DynamicKeypadEngravingData : EngravingData
	{
		/// <summary>
		/// Each constructor sets only one of these two fields, and the other stays null.
		/// </summary>
		private KeypadButtonModelView keypadButtonModelView;
		private TouchScreenLabelUserInterfaceModelView touchScreenLabelUserInterfaceModelView;

		public DynamicKeypadEngravingData(KeypadButtonModelView keypadButtonModelView) : base(keypadButtonModelView)
		{
			this.keypadButtonModelView = keypadButtonModelView;
			if (keypadButtonModelView != null)
			{
				keypadButtonModelView.PropertyChanged += ButtonIconIndex_PropertyChanged;
			}
		}

		public DynamicKeypadEngravingData(TouchScreenLabelUserInterfaceModelView touchScreenLabelUserInterfaceModelView)
		{
			this.touchScreenLabelUserInterfaceModelView = touchScreenLabelUserInterfaceModelView;
			if (touchScreenLabelUserInterfaceModelView != null)
			{
				// If the label's device ancestor is a control station, it supplies the device
				// type; otherwise deviceType is left unchanged.
				ControlStationDeviceModelView ancestor = touchScreenLabelUserInterfaceModelView.GetAncestorObject(ObjectType.Device) as ControlStationDeviceModelView;
				if (ancestor != null)
				{
					deviceType = (ControlStationDeviceType)ancestor.DeviceType;
				}
				touchScreenLabelUserInterfaceModelView.PropertyChanged += LabelText_PropertyChanged;
			}
		}

		private void ButtonIconIndex_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Turns a change of the source's ButtonIconIndex into an IconCharacter notification.
			if (e.PropertyName == "ButtonIconIndex")
			{
				OnPropertyChanged("IconCharacter");
			}
		}

		private void LabelText_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Turns a change of the label's LabelText into a Text notification.
			if (e.PropertyName == "LabelText")
			{
				OnPropertyChanged("Text");
			}
		}

		public override char? IconCharacter
		{
			get
			{
				return keypadButtonModelView?.ButtonIconIndex;
			}
		}

		public override string Text
		{
			get
			{
				string text = string.Empty;
				if (touchScreenLabelUserInterfaceModelView != null)
				{
					text = touchScreenLabelUserInterfaceModelView.LabelText;
				}
				else
				{
					text = base.Text;
				}
				return text;
			}
			// Writes go to the same place reads come from, so a label-backed instance never
			// touches base.Text.
			set
			{
				if (touchScreenLabelUserInterfaceModelView != null)
				{
					touchScreenLabelUserInterfaceModelView.LabelText = value;
				}
				else
				{
					base.Text = value;
				}
			}
		}

		public List<TouchscreenAudioKeypadRowConfigurationType> SelectedRowConfigurations
		{
			get
			{
				TouchscreenAudioKeypadUserInterfaceModelView selectedUi = null;
				// The button's parent is checked first; the label's parent is used only when no
				// button was given or its parent is another kind.
				if (keypadButtonModelView != null && keypadButtonModelView.ParentModelView is TouchscreenAudioKeypadUserInterfaceModelView)
				{
					selectedUi = (TouchscreenAudioKeypadUserInterfaceModelView)keypadButtonModelView.ParentModelView;
				}
				else if (touchScreenLabelUserInterfaceModelView != null && touchScreenLabelUserInterfaceModelView.ParentModelView is TouchscreenAudioKeypadUserInterfaceModelView)
				{
					selectedUi = (TouchscreenAudioKeypadUserInterfaceModelView)touchScreenLabelUserInterfaceModelView.ParentModelView;
				}

				if (selectedUi?.SelectedRowConfigurations != null)
				{
					// Returns a new list, so callers changing it leave the UI's configurations
					// unchanged. The result is null when neither source has such a parent or that
					// parent has no configurations.
					return selectedUi.SelectedRowConfigurations.ToList();
				}
				return null;
			}
		}
	}
}
