/*
 * Takes a building-automation base address from a popup, checks it with BacnetUtility, and asks
 * the user to confirm before devices are renumbered in basic or advanced mode. If the check fails,
 * the user can enter a new value or fall back to a fixed default. The view keeps its UIContext in
 * its resources and loads its XAML. The view model's ContinueCommand drives the whole path, from
 * closing the popup through the check to the confirmation boxes. There is also an onboarding popup
 * with a bindable message location, and a static helper that narrows a device's sensor connections
 * for certain device types.
 */
namespace Belridor.Gulliver.QuantumResi;

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

public class FlexibleBacnetConversionView : UserControl, IComponentConnector, IView
{
	internal TextBox BacnetBox;

	internal TextBlock WaterMarkBox;

	private bool _contentLoaded;

	/// <summary>
	/// The context lives in the control's resource dictionary under the key "UIContext"; the getter
	/// returns null when that entry is missing or holds another type.
	/// </summary>
	public UIContext UIContext
	{
		get
		{
			return base.Resources["UIContext"] as UIContext;
		}
		private set
		{
			base.Resources["UIContext"] = value;
		}
	}

	object IView.DataContext
	{
		get
		{
			return base.DataContext;
		}
		set
		{
			base.DataContext = value;
		}
	}

	public FlexibleBacnetConversionView(UIContext uiContext)
	{
		// The context is stored before the XAML loads, so resource lookups made while loading can
		// already find it.
		UIContext = uiContext;
		InitializeComponent();
	}

	[global::System.Diagnostics.DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.7.0")]
	public void InitializeComponent()
	{
		if (!_contentLoaded)
		{
			_contentLoaded = true;
			Uri resourceLocater = new Uri("/Belridor.Gulliver.QuantumResi;component/common/flexiblebacnetconversion/flexiblebacnetconversionview.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocater);
		}
	}

	[global::System.Diagnostics.DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.7.0")]
	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
	void IComponentConnector.Connect(int connectionId, object target)
	{
		// Connection id 1 is the text box and id 2 is the watermark text block.
		switch (connectionId)
		{
		case 1:
			BacnetBox = (TextBox)target;
			break;
		case 2:
			WaterMarkBox = (TextBlock)target;
			break;
		default:
			_contentLoaded = true;
			break;
		}
	}
}

public class FlexibleBacnetConversionViewModel : ViewModelBase
{
	/// <summary>
	/// This is the value applied when the user declines to re-enter an address after a failed
	/// check.
	/// </summary>
	private const int BelridorBaseInstance = 1760000;

	private long? userEnteredBaseAddress;

	private long? baseAddress;

	public long? BaseAddress
	{
		get
		{
			// The address is read once from the first domain of the project and then cached. If
			// that read gives null, the next get reads it again, because the cache test is
			// HasValue.
			if (!baseAddress.HasValue)
			{
				baseAddress = Project.Fetch().GetDomains()[0].BaseAddress;
			}
			return baseAddress;
		}
	}

	public long? UserEnteredBaseAddress
	{
		get
		{
			return userEnteredBaseAddress;
		}
		set
		{
			// A change event is raised only when the value really changes, so clearing an already
			// empty value stays silent.
			if (value != userEnteredBaseAddress)
			{
				userEnteredBaseAddress = value;
				OnPropertyChanged("UserEnteredBaseAddress");
			}
		}
	}

	public System.Windows.Input.ICommand ContinueCommand { get; private set; }

	public override void Initialize()
	{
		base.Initialize();
		// The command must be created here, because it stays null until Initialize runs.
		ContinueCommand = new DelegateCommand<object>(ValidateBacnetID);
	}

	private void ValidateBacnetID(object parameter)
	{
		// The popup is closed and its close event published before any check is made. When no
		// address was entered, nothing else happens.
		CloseDialog("FlexibleBacnetConversionView");
		UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.CloseBacnetConversionPopup, new object[0]);
		EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
		if (UserEnteredBaseAddress.HasValue)
		{
			UpdateBaseAddressForBacnet(UserEnteredBaseAddress.Value);
		}
	}

	private void UpdateBaseAddressForBacnet(long baseAddress)
	{
		int noOfDigits = 0;
		// The address is passed by ref, so the utility may adjust it. It also reports a digit
		// count, and the adjusted value is the one used from here on.
		bool isValid = BacnetUtility.IsBaseAddressValidForBacnet(ref baseAddress, out noOfDigits);
		ShowBacnetMessage(isValid, noOfDigits, baseAddress);
	}

	private void ShowBacnetMessage(bool isValid, int noOfDigits, long baseAddress)
	{
		if (isValid)
		{
			// Example: 3 digits with 4170000 takes the basic path. Either 4 digits, or 3 digits
			// with 4170001, takes the advanced path.
			if (noOfDigits < 4 && baseAddress <= 4170000)
			{
				ShowBasicBacnetMessage((int)baseAddress);
			}
			else
			{
				ShowAdvancedBacnetMessage((int)baseAddress);
			}
		}
		else
		{
			ShowInvalidBacnetMessage();
		}
	}

	private void ShowBasicBacnetMessage(int baseAddress)
	{
		if (base.MessageDialogService.ShowDialogBoxOnActiveWindow(languageManager.GetString(I18NStringKey.SystemSettingsBACNetRecomendationSameBaseAddressMessage), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HeightAndQuotesAfterWillBeGenerated), CustomDialogButtons.OKCancel, CustomDialogIcons.Question) == CustomDialogResults.OK)
		{
			// Renumbering happens only after OK. Cancel leaves the devices and the entered value
			// unchanged.
			BacnetUtility.UpdateBacnetId(baseAddress);
			// Clearing the value after renumbering means a later Continue with nothing entered
			// makes no changes.
			UserEnteredBaseAddress = null;
		}
	}

	private void ShowAdvancedBacnetMessage(int baseAddress)
	{
		if (base.MessageDialogService.ShowDialogBoxOnActiveWindow(languageManager.GetString(I18NStringKey.SystemSettingsBACNetRecomendationDiffrentBaseAddressMessage), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HeightAndQuotesAfterWillBeGenerated), CustomDialogButtons.OKCancel, CustomDialogIcons.Question) == CustomDialogResults.OK)
		{
			BacnetUtility.UpdateBacnetIdForAdvancedMode(baseAddress);
			UserEnteredBaseAddress = null;
		}
	}

	private void ShowInvalidBacnetMessage()
	{
		// The left button publishes an event that shows the conversion message again, so the user
		// can try another value. Any other result applies the fixed default and clears the entered
		// value.
		if (base.MessageDialogService.ShowDualStateMessageBox(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HeightBACNetValueExceedsMessage), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HeightAndQuotesAfterWillBeGenerated), languageManager.GetString(I18NStringKey.GeneratePid), languageManager.GetString(I18NStringKey.None), CustomDialogIcons.Warning, false, null) == DualStateDialogResult.Button1)
		{
			UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.ShowFlexibleBacnetConversionMessage, new object[0]);
			EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
		}
		else
		{
			BacnetUtility.UpdateBacnetId(BelridorBaseInstance);
			UserEnteredBaseAddress = null;
		}
	}
}

public class OnBoardingPopUpView : UserControl, IComponentConnector, IView, IUIContextAware
{
	/// <summary>
	/// This is registered as a dependency property so the popup's placement can be set through
	/// binding or styles.
	/// </summary>
	public static readonly DependencyProperty MessageLocationProperty = DependencyProperty.Register("MessageLocation", typeof(OnBoardingMessageLocation), typeof(OnBoardingPopUpView));

	internal OnBoardingPopUpView onBoardingPopupView;

	private bool _contentLoaded;

	public UIContext UIContext
	{
		get
		{
			return base.Resources["UIContext"] as UIContext;
		}
		private set
		{
			base.Resources["UIContext"] = value;
		}
	}

	public OnBoardingMessageLocation MessageLocation
	{
		get
		{
			return (OnBoardingMessageLocation)GetValue(MessageLocationProperty);
		}
		set
		{
			SetValue(MessageLocationProperty, value);
		}
	}

	object IView.DataContext
	{
		get
		{
			return base.DataContext;
		}
		set
		{
			base.DataContext = value;
		}
	}

	/// <summary>
	/// With this constructor UIContext is never set, so its getter returns null.
	/// </summary>
	public OnBoardingPopUpView()
	{
		InitializeComponent();
	}

	public OnBoardingPopUpView(UIContext uiContext)
	{
		UIContext = uiContext;
		InitializeComponent();
	}

	[global::System.Diagnostics.DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.7.0")]
	public void InitializeComponent()
	{
		if (!_contentLoaded)
		{
			_contentLoaded = true;
			Uri resourceLocater = new Uri("/Belridor.Gulliver.QuantumResi;component/common/onboardingpopup/onboardingpopupview.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocater);
		}
	}

	[global::System.Diagnostics.DebuggerNonUserCode]
	[global::System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "10.0.7.0")]
	[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
	void IComponentConnector.Connect(int connectionId, object target)
	{
		// Id 1 wires the root element back to this field.
		if (connectionId == 1)
		{
			onBoardingPopupView = (OnBoardingPopUpView)target;
		}
		else
		{
			_contentLoaded = true;
		}
	}
}

public class OnBoardingPopUpViewModel : ViewModelBase
{
	public override void Initialize()
	{
		base.Initialize();
	}
}

public class SensorConnectionViewModelHelper
{
	public static ObservableCollection<SensorConnectionModelViewBase> GetProgrammableSensorConnectionModelViewCollection(DeviceModelViewBase deviceModelViewBase)
	{
		// A null device gives a null result, not an empty collection.
		if (deviceModelViewBase == null)
		{
			return null;
		}
		switch ((EnclosureDeviceType)(object)deviceModelViewBase.DeviceType)
		{
		case EnclosureDeviceType.DaliDGPanel:
		case EnclosureDeviceType.DaliDGPanelCD:
		case EnclosureDeviceType.QSPS:
		case EnclosureDeviceType.QS8KeypadController:
		case EnclosureDeviceType.DaliGateway:
		case EnclosureDeviceType.QS4KeypadController:
		case EnclosureDeviceType.OnBoardDispatcherWithEventLink:
		case EnclosureDeviceType.OnBoardDispatcherWithEventLinkCD:
			// For these device types the result is a new collection that holds only the
			// contact-closure inputs whose sensor type is programmable. Adding or removing items
			// in it does not change the device's own collection.
			return new ObservableCollection<SensorConnectionModelViewBase>(deviceModelViewBase.SensorConnectionModelViewCollection.Where((SensorConnectionModelViewBase x) => x is ContactClosureInputSensorConnectionModelView && x.SensorConnectionDetailInfo.SensorTypes == SensorTypes.ProgrammableSensor).ToList());
		default:
			// For all other types the device's own collection instance is returned unfiltered, so
			// changes made to it by callers affect the device.
			return deviceModelViewBase.SensorConnectionModelViewCollection;
		}
	}
}
