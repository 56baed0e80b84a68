/*
 * Builds the list of validation messages shown for one drawn shade and offers commands to
 * revalidate it, redraw it or open the template editor. Initialize runs the base setup and then
 * InitializeInternal, which resets the shade, fills the message list from the shade's validation
 * state and the service status, and then raises change and command notifications. The commands and
 * the computed flags all read the GraphicalShade set there. The Revalidate flag combines the
 * service status, the validation state and the fabric check.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Belridor.Common.DTO;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.FloorPlan;

public class ShadeValidationMessagesViewModel : ViewModelBase
{
	private CompositeShape shadeShape;

	public GraphicalShadeSwitchLeg GraphicalShade { get; private set; }

	public ServiceStatus ServiceStatus => ShadeValidationServiceManager.Instance.Status;

	public bool IsRevalidateButtonRequired
	{
		get
		{
			// Example: the service is online and the state is NoInfoAvailable, but a
			// fabric-capable shade has an empty fabric number, so this returns false.
			if (ServiceStatus == ServiceStatus.Online && GraphicalShade != null && GraphicalShade.ShadeValidationState == ShadeValidationState.NoInfoAvailable)
			{
				return !IsFabricInValid;
			}
			return false;
		}
	}

	public bool IsFabricInValid
	{
		get
		{
			// Only shade types that support a fabric model number can be flagged. With no shade,
			// no domain object or an unsupported type, this returns false.
			if (GraphicalShade != null && GraphicalShade.AssociatedDomainObject != null && ShadeTypeExtensionMethods.IsFabricModelNumberSupported(GraphicalShade.AssociatedDomainObject.ShadeType))
			{
				return string.IsNullOrEmpty(GraphicalShade.AssociatedDomainObject.FabricModelNumber);
			}
			return false;
		}
	}

	public IList<string> ShadeValidationMessages { get; private set; }

	public ICommand OpenEditShadePopupCommand { get; set; }

	public ICommand RedrawShadeCommand { get; set; }

	public ICommand RevalidateCommand { get; set; }

	public void Initialize(CompositeShape shadeShape)
	{
		Initialize();
		InitializeInternal(shadeShape);
	}

	protected override void ConfigureCommands()
	{
		base.ConfigureCommands();
		OpenEditShadePopupCommand = new DelegateCommand<object>(OpenEditShadePopup);
		RedrawShadeCommand = new DelegateCommand<object>(RedrawShade, CanRedrawShade);
		// Revalidate shares the redraw predicate, so both commands are enabled only while a shade
		// is set.
		RevalidateCommand = new DelegateCommand<object>(RevalidateShade, CanRedrawShade);
	}

	private void OpenEditShadePopup(object parameter)
	{
		DialogHandle preparedView = PrepareDialog("UserDefinedShadeTemplatesView");
		// The selection event is published before the modal dialog opens. With no shade, the
		// dialog opens without it.
		if (GraphicalShade != null)
		{
			UIEventArgs args = new UIEventArgs(UIContext.Application, GraphicalShade.AssociatedShadeFixture);
			EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
		}
		ShowViewAsModalDialog(preparedView, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.UDSTemplatesPopupTitle, (CultureInfo)null), false, null);
	}

	private bool CanRedrawShade(object arg)
	{
		return GraphicalShade != null;
	}

	private void RedrawShade(object parameter)
	{
		FloorPlanViewCommonData instance = FloorPlanViewCommonData.GetInstance();
		instance.SelectedShadeParameters = new ShadeParameters
		{
			ShadeFixture = GraphicalShade.AssociatedShadeFixture
		};
		// Draw mode is switched on only if it is off. The current shape is then handed to the draw
		// handler for editing.
		if (!instance.IsShadeDrawModeSelected)
		{
			instance.IsShadeDrawModeSelected = true;
		}
		instance.GenerateHandler(HandlerType.DrawShade).StartEditing(shadeShape);
	}

	private void RevalidateShade(object parameter)
	{
		// The null check covers only GraphicalShade, not its domain object.
		GraphicalShade?.AssociatedDomainObject.ValidateShade(true);
	}

	private void InitializeInternal(CompositeShape newShadeShape)
	{
		ShadeValidationMessages = new List<string>();
		// Both fields are cleared first, so a null argument leaves no shade from an earlier call
		// and disables both commands.
		shadeShape = null;
		GraphicalShade = null;
		shadeShape = newShadeShape;
		if (shadeShape != null)
		{
			// The cast throws InvalidCastException if the parent is not a GraphicalShadeSwitchLeg.
			GraphicalShade = (GraphicalShadeSwitchLeg)shadeShape.ParentGraphicalItem;
			ShadeValidationResultDetail shadeValidationResult = GraphicalShade.AssociatedDomainObject.ShadeValidationResult;
			// For NoInfoAvailable, a single hint is added that depends on the service status. Any
			// status other than Online or Offline leaves the list empty.
			if (GraphicalShade.ShadeValidationState == ShadeValidationState.NoInfoAvailable)
			{
				if (ServiceStatus == ServiceStatus.Online)
				{
					ShadeValidationMessages.Add(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SVSMessageReloadShade, (CultureInfo)null));
				}
				else if (ServiceStatus == ServiceStatus.Offline)
				{
					ShadeValidationMessages.Add(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SVSMessageMachineNotOnline, (CultureInfo)null));
				}
			}
			else if (GraphicalShade.ShadeValidationState == ShadeValidationState.SecondaryShadeTaskForceApplied)
			{
				ShadeValidationMessages.Add(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SVSMessageSecondaryShadeTaskForceApplied, (CultureInfo)null));
			}
			else if (GraphicalShade.ShadeValidationState == ShadeValidationState.Invalid)
			{
				// An invalid shade replaces the list with its error messages only.
				ShadeValidationMessages = shadeValidationResult.Errors.Select((ConfigurationError err) => err.Message).ToList();
			}
			else
			{
				// Any other state shows the warnings first and then the notices. For example, two
				// warnings and one notice give three lines.
				ShadeValidationMessages = shadeValidationResult.Warnings.Select((ConfigurationWarning warn) => warn.Message).Concat(shadeValidationResult.Notices).ToList();
			}
		}
		// Notifications are raised after the state is set, and CanExecute is re-evaluated because
		// GraphicalShade may have changed.
		base.RaisePropertyChangedEvent("ShadeValidationMessages");
		base.RaisePropertyChangedEvent("GraphicalShade");
		base.RaiseCanExecuteChanged<object>(RedrawShadeCommand);
		base.RaiseCanExecuteChanged<object>(RevalidateCommand);
	}
}
