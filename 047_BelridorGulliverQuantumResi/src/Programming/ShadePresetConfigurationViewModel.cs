/*
 * Tracks which shade group is selected in the shade preset context and whether the detail region
 * should be shown for it. Selection stores the group and shows the region unless the group is
 * affected by Hyperion. Deselection clears both. Switching back to DefineShadePresets re-checks
 * the stored group.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	public class ShadePresetConfigurationViewModel : ViewModelBase
	{
		private bool isShadePresetDetailRegionVisible;
		private ShadeGroupModelView? shadeGroupModelView;

		IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

		/// <summary>
		/// Configures and activates the ViewModel's event subscriptions.
		/// </summary>
		protected override void ConfigureEventSubscriptions()
		{
			// Only selections made in the ShadePreset context whose data is a ShadeGroupModelView
			// reach the handler; other selections leave the state unchanged.
			SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(e => SetVisiblityForShadePresetDetailRegionOnSelected(e),
				e => 
						e.UIContext == QuantumResiUIContext.ShadePreset && e.Data is ShadeGroupModelView,
						false);

			SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(e => SetVisiblityForShadePresetDetailRegionOnDeSelected(e),
				e =>
						e.UIContext == QuantumResiUIContext.ShadePreset && e.Data is ShadeGroupModelView,
						false);

			// Only a switch to DefineShadePresets is handled, so the remembered group is
			// re-checked when the user comes back to this action.
			SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(args => ProgramActionChanged(args),
						args => args.Data == ProgramAction.DefineShadePresets, false);
		}

		public bool IsShadePresetDetailRegionVisible
		{
			get { return isShadePresetDetailRegionVisible; }
			private set
			{
				// Notification fires only on a real change.
				if (isShadePresetDetailRegionVisible != value)
				{
					isShadePresetDetailRegionVisible = value;
					RaisePropertyChangedEvent("IsShadePresetDetailRegionVisible");
				}
			}
		}
		public ShadeGroupModelView? ShadeGroupModelView
		{
			get { return shadeGroupModelView; }
			private set
			{
				if (shadeGroupModelView != value)
				{
					shadeGroupModelView = value;
					RaisePropertyChangedEvent("ShadeGroupModelView");
				}
			}
		}

		private void SetVisiblityForShadePresetDetailRegionOnSelected(UIEventArgs args)
		{
			ShadeGroupModelView = args.Data as ShadeGroupModelView;
			SetVisiblityForShadePresetDetailRegionOnSelected();
		}

		private void SetVisiblityForShadePresetDetailRegionOnSelected()
		{
			// A group with IsShadeGroupAffectedByHyperion hides the region. Every other case shows
			// it, including a null group.
			if (ShadeGroupModelView != null && ShadeGroupModelView.IsShadeGroupAffectedByHyperion)
			{
				IsShadePresetDetailRegionVisible = false;
				return;
			}
			IsShadePresetDetailRegionVisible = true;
		}

		private void SetVisiblityForShadePresetDetailRegionOnDeSelected(UIEventArgs args)
		{
			// Clearing the group here stops ProgramActionChanged from later re-showing the region
			// for it.
			ShadeGroupModelView = null;
			IsShadePresetDetailRegionVisible = false;
		}

		private void ProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
		{
			// The re-check runs only for Quantum or MyRoom products and only while the stored
			// group still exists and is not deleted.
			if (GulliverConfiguration.Instance.ProductType.
				IsQuantumOrMyRoomProduct() && ShadeGroupModelView != null && !ShadeGroupModelView.IsDeleted)
			{
				SetVisiblityForShadePresetDetailRegionOnSelected();
			}
		}
	}
}
