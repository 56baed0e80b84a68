/*
 * Composes the device button selector view, placing an engraving icon popup in its
 * ProgrammingIconViewRegion. It answers device support questions for IProgrammableButtonSelector
 * by deferring to its view model.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming.Devices.LeftNavButtonSelector.ProgrammableButtonSelector
{
    /// <summary>
    /// Represents a view composer for the device button selector view.
    /// </summary>
	public class DeviceButtonSelectorViewComposer : CompositeViewComposer<DeviceButtonSelectorView>, IProgrammableButtonSelector
	{
		public DeviceButtonSelectorViewComposer(DeviceButtonSelectorViewModel deviceButtonSelectorViewModel, UIFramework.WpfCore.ViewComposer<EngravingPopupViewModel, EngravingPopupUserControl> programmingIconViewComposer) : base(deviceButtonSelectorViewModel)
		{
			AddViewComposerToRegion("ProgrammingIconViewRegion", programmingIconViewComposer);
            programmingIconViewComposer.ViewName = "ProgrammingIconsAvailableForEngravingButtonControl";
		}

		public bool IsDeviceTypeSupported(ModelViews.DomainObjectModelViewBase deviceModel)
		{
			// Casts ViewModel to DeviceButtonSelectorViewModel and lets it decide.
			return ((DeviceButtonSelectorViewModel)this.ViewModel).IsDeviceTypeSupported(deviceModel);
		}
	}
}
