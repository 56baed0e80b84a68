/*
 * Abstract WPF canvas that draws one control-station device: it sizes itself through
 * ScreenDpiInfo, merges the shared device resource dictionaries, and leaves button layout and
 * whole-device highlighting to subclasses through BuildButtons, DrawAsClicked and DrawAsUnclicked.
 * Subclasses call CreateButtonControl for each button, BuildSensorConnections adds screw-terminal
 * sensor inputs, and BuildPhantomButtons adds a virtual-button picker only when no buttons were
 * built. Each child is wrapped in its own positioned canvas and recorded in the button or sensor
 * list that the DrawAll methods walk. Clicks on the device, a button or a sensor become
 * DeviceClick, ButtonClick and SensorConnectionClick routed events, with DeviceClick always raised
 * before the more specific one. AddProgrammingContextMenu must be called before the children are
 * built, because a child gets the cut/copy/paste/help menu only if the flag is already set when it
 * is created.
 */
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ButtonControl;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.SensorConnectionControl;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay
{
	/// <summary>
	/// This abstract class provides the base implementation of the device
	/// control as well as any functions that are universally supported by
	/// all device controls.
	/// </summary>
	public abstract class DeviceControlBase : Canvas
	{
		#region Events

		// Define all routed events
		public static readonly RoutedEvent DeviceClickEvent =
			EventManager.RegisterRoutedEvent("DeviceClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DeviceControlBase));
		/// <summary>
		/// DeviceClick, ButtonClick and SensorConnectionClick bubble, so a screen can listen on any
		/// ancestor; the handlers below set Source to the device for DeviceClick and to the clicked
		/// child for the other two.
		/// </summary>
		public static readonly RoutedEvent ButtonClickEvent =
			EventManager.RegisterRoutedEvent("ButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DeviceControlBase));
		public static readonly RoutedEvent SensorConnectionClickEvent =
			EventManager.RegisterRoutedEvent("SensorConnectionClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DeviceControlBase));
		/// <summary>
		/// ContextMenuClick and PhantomButtonSelectionChanged use Direct routing, so only handlers
		/// attached to this device control through the wrappers below receive them.
		/// </summary>
		public static readonly RoutedEvent ContextMenuClickEvent =
			EventManager.RegisterRoutedEvent("ContextMenuClick", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(DeviceControlBase));
		public static readonly RoutedEvent PhantomButtonSelectionChangedEvent =
			EventManager.RegisterRoutedEvent("PhantomButtonSelectionChanged", RoutingStrategy.Direct, typeof(RoutedEventArgs), typeof(DeviceControlBase));

		// Declare event wrappers
		public event RoutedEventHandler DeviceClick
		{
			// Each wrapper stores the handler on this element through AddHandler, and every
			// handler in this class raises its event on this element too.
			add { base.AddHandler(DeviceControlBase.DeviceClickEvent, value); }
			remove { base.RemoveHandler(DeviceControlBase.DeviceClickEvent, value); }
		}

		public event RoutedEventHandler ButtonClick
		{
			add { base.AddHandler(DeviceControlBase.ButtonClickEvent, value); }
			remove { base.RemoveHandler(DeviceControlBase.ButtonClickEvent, value); }
		}

		public event RoutedEventHandler SensorConnectionClick
		{
			add { base.AddHandler(DeviceControlBase.SensorConnectionClickEvent, value); }
			remove { base.RemoveHandler(DeviceControlBase.SensorConnectionClickEvent, value); }
		}

		public event RoutedEventHandler ContextMenuClick
		{
			add { base.AddHandler(DeviceControlBase.ContextMenuClickEvent, value); }
			remove { base.RemoveHandler(DeviceControlBase.ContextMenuClickEvent, value); }
		}

		public event RoutedEventHandler PhantomButtonSelectionChanged
		{
			add { base.AddHandler(DeviceControlBase.PhantomButtonSelectionChangedEvent, value); }
			remove { base.RemoveHandler(DeviceControlBase.PhantomButtonSelectionChangedEvent, value); }
		}

		/// <summary>
		/// Static, so it is shared by every device control in the process: it flips each time an
		/// event-type sensor is created and decides whether that sensor's label uses the primary or
		/// the secondary security heading.
		/// </summary>
		private static bool isFirstSecurityButton = true;

		#endregion

		#region Properties

		/// <summary>
		/// Both getters hand out the live lists that the Create methods append to and the DrawAll
		/// methods walk, so a caller that adds or removes entries changes what those methods draw.
		/// </summary>
		public List<ButtonControl.ButtonControl> ButtonControlList { get { return this.buttonControlList; } }
		public List<SensorConnectionControl.SensorConnectionControl> SensorConnectionControlList { get { return this.sensorConnectionControlList; } }

		/// <summary>
		/// Set by CreatePhantomControl to the picker it builds; stays null for a device that never
		/// gets a phantom picker.
		/// </summary>
		public PhantomButtonControl PhantomButtonControl { get; set; }

		// Flags that a device has been cut to the clipboard.
		public bool IsClipboardDeviceCut { get; set; }
		// Flags that a button has been cut to the clipboard.
		public bool IsClipboardButtonCut { get; set; }

		// Flags that a device has been copied to the clipboard.
		public bool IsClipboardDeviceCopy { get; set; }
		// Flags that a button has been copied to the clipboard.
		public bool IsClipboardButtonCopy { get; set; }

		/// <summary>
		/// Consulted only when a button or sensor menu opens, where Paste also needs a button cut
		/// or copy; the device menu does not read it.
		/// </summary>
		public bool IsPasteEnabled
		{
			get { return this.isPasteEnabled; }
			set { this.isPasteEnabled = value; }
		}

		/// <summary>
		/// Defaults to true, so button and sensor Paste depends only on the clipboard flags until a
		/// caller clears it.
		/// </summary>
		private bool isPasteEnabled = true;

		/// <summary>
		/// Set only by AddProgrammingContextMenu and read by the Create methods at creation time;
		/// children built before it is set get no menu.
		/// </summary>
		private bool ShowProgrammingContextMenu { get; set; }

		/// <summary>
		/// Read by CreatePhantomControl, through its deviceControl argument, to build the phantom
		/// picker for this model.
		/// </summary>
		public abstract ModelInfo ModelInfo { get; }

		#endregion

		#region Members

		// These lists need to be here so we can clear and reform them
		// when the device is selected/deselected.
		protected List<ButtonControl.ButtonControl> buttonControlList;
		protected List<SensorConnectionControl.SensorConnectionControl> sensorConnectionControlList;
		// This is the insert behind the cs panel
		protected Rectangle insert;

		// This is the distance that buttons are offset from the device control
		// to allow for proper drawing of the device control on the container
		// that is leveraging it.
		protected double gangableWidth;

		/// <summary>
		/// Captured at the end of the constructor, after Background was set to Transparent, so it
		/// holds that transparent brush unless a subclass reassigns it.
		/// </summary>
		protected Brush defaultBackground;

		/// <summary>
		/// Localized string source for every label, tooltip and menu header built here; fetched
		/// once per control in the constructor.
		/// </summary>
		private IBelridorI18NReaderInstance stringManager;

		#endregion

		#region Constructor/Destructor

		protected DeviceControlBase(double height, double width)
		{
			// The requested size goes through ScreenDpiInfo before use, and child positions below
			// go through the same conversion, so children line up with the control's own size.
			this.Height = ScreenDpiInfo.CalculateDpiY(height);
			this.Width = ScreenDpiInfo.CalculateDpiX(width);

			this.Background = Brushes.Transparent;

			this.buttonControlList = new List<ButtonControl.ButtonControl>();
			this.sensorConnectionControlList = new List<SensorConnectionControl.SensorConnectionControl>();

			// MouseDown bubbles, so this handler also sees presses that start on children;
			// DeviceMouseDownHandler filters them by source type.
			this.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.DeviceMouseDownHandler);
			this.stringManager = BelridorI18NReader.GetReader().GetInstance();

			// Load all of the device control resource dictionaries, so subclasses don't have to

			this.Resources.MergedDictionaries.Add(
				new ResourceDictionary
				{
					Source = new Uri("Belridor.Gulliver.CommonWpfControls;component/ControlStationDisplay/ControlStationDeviceControl/SliderStanza.xaml",
									  UriKind.Relative)
				}
			);
			this.Resources.MergedDictionaries.Add(
				new ResourceDictionary
				{
					Source = new Uri("Belridor.Gulliver.CommonWpfControls;component/ControlStationDisplay/ControlStationDeviceControl/StanzaLampDimmer.xaml",
									  UriKind.Relative)
				}
			);
			this.Resources.MergedDictionaries.Add(
				new ResourceDictionary
				{
					Source = new Uri("Belridor.Gulliver.CommonWpfControls;component/ControlStationDisplay/ControlStationDeviceControl/StaticIRButtons.xaml",
									  UriKind.Relative)
				}
			);
			this.Resources.MergedDictionaries.Add(
				new ResourceDictionary
				{
					Source = new Uri("Belridor.Gulliver.CommonWpfControls;component/ControlStationDisplay/ControlStationDeviceControl/SC1PSDevice.xaml",
									  UriKind.Relative)
				}
			);
			this.Resources.MergedDictionaries.Add(
				new ResourceDictionary
				{
					Source = new Uri("Belridor.Gulliver.CommonWpfControls;component/ControlStationDisplay/ControlStationDeviceControl/RFCeilingMountOccupancySensor.xaml",
									  UriKind.Relative)
				}
			);
			this.Resources.MergedDictionaries.Add(
				new ResourceDictionary
				{
					Source = new Uri("Belridor.Gulliver.CommonWpfControls;component/ControlStationDisplay/ControlStationDeviceControl/RFWallMountOccupancySensor.xaml",
									  UriKind.Relative)
				}
			);
			this.Resources.MergedDictionaries.Add(
				new ResourceDictionary
				{
					Source = new Uri("Belridor.Gulliver.CommonWpfControls;component/ControlStationDisplay/EnclosureDeviceControl/RadioRA2MainRepeater.xaml",
									  UriKind.Relative)
				}
			);
			// WPF resolves a key from the last merged dictionary that defines it, so this
			// dictionary wins any key clash with the ones merged before it.
			this.Resources.MergedDictionaries.Add(
				new ResourceDictionary
				{
					Source = new Uri("Belridor.Gulliver.CommonWpfControls;component/ControlStationDisplay/DeviceControlBase/DeviceControlBase.xaml",
									  UriKind.Relative)
				}
			);

			this.defaultBackground = this.Background;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Implemented per device type; a subclass lays out its buttons by calling
		/// CreateButtonControl, which also fills ButtonControlList.
		/// </summary>
		public abstract void BuildButtons(ModelInfo modelInfo, LogicalButtonTypes buttonTypeToBuild, bool drawFirstButtonAsClicked, object tagDevice);

		public void BuildSensorConnections(ModelInfo modelInfo, bool drawFirstButtonAsClicked)
		{
			// A model without sensor connection info adds nothing; otherwise every position of
			// every detail entry becomes one sensor control.
			if (modelInfo.SensorConnectionInfo != null)
			{
				for (int idx = 0; idx < modelInfo.SensorConnectionInfo.SensorConnectionDetailInfoList.Count; idx++)
				{
					SensorConnectionDetailInfo sensorConnectionDetailInfo = modelInfo.SensorConnectionInfo.SensorConnectionDetailInfoList[idx];
					// Only the first detail entry may start drawn as clicked; positions of later
					// entries always start unclicked. Example: two entries with two positions each
					// give four controls, and only the first two follow drawFirstButtonAsClicked.
					if (idx == 0)
					{
						foreach (SensorConnectionPositionInfo sensorConnectionPositionInfo in sensorConnectionDetailInfo.SensorConnectionPositionInfoList)
						{ CreateSensorConnection(sensorConnectionDetailInfo, sensorConnectionPositionInfo, drawFirstButtonAsClicked); }
					}
					else
					{
						foreach (SensorConnectionPositionInfo sensorConnectionPositionInfo in sensorConnectionDetailInfo.SensorConnectionPositionInfoList)
						{ CreateSensorConnection(sensorConnectionDetailInfo, sensorConnectionPositionInfo, false); }
					}
				}
			}
		}

		public void BuildPhantomButtons(object tagDevice, DeviceControlBase deviceControl, LogicalButtonTypes buttonTypeToBuild)
		{
			// The picker is created only when no button controls exist yet, so BuildButtons must
			// run first for a device with buttons to be skipped; a second call on a buttonless
			// device adds a second picker panel.
			if (this.buttonControlList.Count == 0)
			{
				this.CreatePhantomControl(tagDevice, deviceControl);
			}
		}

		#region buttons

		/// <summary>
		/// Subclass hooks for drawing the whole device selected or unselected; the click handlers
		/// below call them to move the highlight.
		/// </summary>
		public abstract void DrawAsClicked();
		public abstract void DrawAsUnclicked();

		/// <summary>
		/// Touches only sensors whose detail type is EventSensor and leaves other sensor kinds as
		/// they are; SensorConnectionIsClickedHandler uses it to highlight every security input
		/// together.
		/// </summary>
		public void DrawAllSecuritySensorsAsClicked()
		{
			foreach (SensorConnectionControl.SensorConnectionControl sensorConnectionControl in this.sensorConnectionControlList)
			{
				if (sensorConnectionControl.SensorConnectionDetailInfo.SensorTypes == SensorTypes.EventSensor)
				{
					sensorConnectionControl.DrawAsClicked();
				}
			}
		}

		public void DrawAllSecuritySensorsAsUnclicked()
		{
			foreach (SensorConnectionControl.SensorConnectionControl sensorConnectionControl in this.sensorConnectionControlList)
			{
				if (sensorConnectionControl.SensorConnectionDetailInfo.SensorTypes == SensorTypes.EventSensor)
				{
					sensorConnectionControl.DrawAsUnclicked();
				}
			}
		}

		/// <summary>
		/// Unlike the matching variant, these apply to every button in ButtonControlList regardless
		/// of Id; ContextMenuOpened uses the clicked form to mark the whole device.
		/// </summary>
		public void DrawAllButtonsAsClicked()
		{
			foreach (ButtonControl.ButtonControl buttonControl in this.buttonControlList)
			{
				buttonControl.DrawAsClicked();
			}
		}

		public void DrawAllButtonsAsUnclicked()
		{
			foreach (ButtonControl.ButtonControl buttonControl in this.buttonControlList)
			{
				buttonControl.DrawAsUnclicked();
			}
		}

		/// <summary>
		/// Highlights every button whose ButtonInfo.Id equals the given one, so a logical button
		/// drawn in several places lights up everywhere; it never unclicks the others, so clear an
		/// old selection with DrawAllButtonsAsUnclicked first.
		/// </summary>
		public void DrawAllMatchingButtonsAsClicked(ButtonInfo buttonInfo)
		{
			foreach (ButtonControl.ButtonControl buttonControl in this.buttonControlList)
			{
				if (buttonControl.ButtonInfo.Id == buttonInfo.Id) //matching buttonInfo
				{
					// Draw all of the buttons that match this buttonInfo
					buttonControl.DrawAsClicked();
				}
			}
		}

		/// <summary>
		/// LED state is kept apart from the clicked look; the device branch of ContextMenuOpened
		/// turns both on together.
		/// </summary>
		public void DrawAllLedsOn()
		{
			foreach (ButtonControl.ButtonControl buttonControl in this.buttonControlList)
			{
				buttonControl.DrawLedOn();
			}
		}

		public void DrawAllLedsOff()
		{
			foreach (ButtonControl.ButtonControl buttonControl in this.buttonControlList)
			{
				buttonControl.DrawLedOff();
			}
		}

		#endregion buttons

		#region sensors

		/// <summary>
		/// Affects every sensor regardless of type, unlike the security-only variants above.
		/// </summary>
		public void DrawAllSensorsAsClicked()
		{
			foreach (SensorConnectionControl.SensorConnectionControl sensor in this.sensorConnectionControlList)
			{
				sensor.DrawAsClicked();
			}
		}

		public void DrawAllSensorsAsUnclicked()
		{
			foreach (SensorConnectionControl.SensorConnectionControl sensor in this.sensorConnectionControlList)
			{
				sensor.DrawAsUnclicked();
			}
		}

		#endregion sensors

		#region context menu

		/// <summary>
		/// Passing false changes nothing, neither the flag nor any menu already attached; once set,
		/// the flag stays set for this control.
		/// </summary>
		public void AddProgrammingContextMenu(bool showProgrammingContextMenu)
		{
			if (showProgrammingContextMenu)
			{
				ShowProgrammingContextMenu = showProgrammingContextMenu;
				// The device gets its own menu instance with itself as owner, which makes
				// ContextMenuOpened apply the device layout.
				this.ContextMenu = this.GetProgrammingContextMenu(this);
			}
		}

		#endregion context menu

		public void DrawPhantomButtons(object tagDevice, ModelInfo modelInfo)
		{
			// Builds the picker for this control; CreatePhantomControl takes the model from this
			// control's ModelInfo.
			this.BuildPhantomButtons(tagDevice, this, LogicalButtonTypes.Phantom);
		}
		#endregion

		#region EventHandlers

		/// <summary>
		///     Default event handler for a device control having been clicked.
		///     This function will be called any time the devicecontrol object is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DeviceMouseDownHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Make sure we are clicking on the device control itself.
			if ((e.Source is DeviceControlBase) ||
				(e.Source is Rectangle) ||
				(e.Source is Canvas))
			{
				// Source is set to this device even when the press landed on a child canvas or
				// rectangle, so DeviceClick listeners always see the device control; the button
				// and sensor wrappers are Canvas instances, so a press on their padding also
				// counts as a device click.
				RoutedEventArgs routedEventArgsObj = new RoutedEventArgs();
				routedEventArgsObj.RoutedEvent = DeviceClickEvent;
				routedEventArgsObj.Source = this;
				RaiseEvent(routedEventArgsObj);
			}
		}

		/// <summary>
		///     Default event handler for a button having been clicked.
		///     This function will be called any time the button sub-object is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ButtonIsClickedHandler(object sender, RoutedEventArgs e)
		{
			// Since the button is a child of the device control and already 
			// clicked, we need to manually flag the parent object as clicked too.
			
			RoutedEventArgs routedEventArgs = new RoutedEventArgs();
			// DeviceClick is raised before ButtonClick, so listeners that handle both always see
			// the device selection first.
			routedEventArgs.RoutedEvent = DeviceControlBase.DeviceClickEvent;
			routedEventArgs.Source = this;
			base.RaiseEvent(routedEventArgs);

			// Unclick any buttons that are currently clicked.
			this.DrawAllButtonsAsUnclicked();
			// Click all buttons that match the same Id.
			this.DrawAllMatchingButtonsAsClicked(((ButtonControl.ButtonControl)sender).ButtonInfo);

			// Source is the clicked button control taken from sender, so ButtonClick listeners can
			// reach its ButtonInfo; right presses run this same path, so the button is selected
			// before its context menu opens.
			RoutedEventArgs routedEventArgs2 = new RoutedEventArgs();
			routedEventArgs2.RoutedEvent = DeviceControlBase.ButtonClickEvent;
			routedEventArgs2.Source = sender;
			base.RaiseEvent(routedEventArgs2);
		}

		private void PhantomButtonSelectionChangedHandler(object sender, SelectionChangedEventArgs e)
		{
			// A new args object is built from the picker's removed and added items, so listeners
			// still see the selection change, but with this device as Source and the device-level
			// event as RoutedEvent.
			SelectionChangedEventArgs ButtonRoutedEventArgs = new SelectionChangedEventArgs(e.RoutedEvent, e.RemovedItems, e.AddedItems);
			ButtonRoutedEventArgs.RoutedEvent = PhantomButtonSelectionChangedEvent;
			ButtonRoutedEventArgs.Source = this;
			base.RaiseEvent(ButtonRoutedEventArgs);

		}

		private void SensorConnectionIsClickedHandler(object sender, RoutedEventArgs e)
		{
			// Same order as the button handler: DeviceClick for the device first, then the whole
			// device is unclicked, then SensorConnectionClick with the sensor as Source.
			RoutedEventArgs DeviceRoutedEventArgs = new RoutedEventArgs();
			DeviceRoutedEventArgs.RoutedEvent = DeviceControlBase.DeviceClickEvent;
			DeviceRoutedEventArgs.Source = this;
			base.RaiseEvent(DeviceRoutedEventArgs);

			// Unclick any sensor that is currently clicked.
			this.DrawAsUnclicked();

			RoutedEventArgs sensorConnectionRoutedEventArgs = new RoutedEventArgs();
			sensorConnectionRoutedEventArgs.RoutedEvent = DeviceControlBase.SensorConnectionClickEvent;
			sensorConnectionRoutedEventArgs.Source = sender;
			base.RaiseEvent(sensorConnectionRoutedEventArgs);

			// After the clicked sensor is reported, an event-type screw terminal pulls every event
			// sensor on the device into the clicked look; the check reads e.Source, the element
			// the click came from, rather than sender.
			if (e.Source is VCRXIOScrewTerminalDraw && ((VCRXIOScrewTerminalDraw)e.Source).SensorConnectionDetailInfo.SensorTypes == SensorTypes.EventSensor)
			{
				this.DrawAllSecuritySensorsAsClicked();
			}
		}

		/// <summary>
		///         Event handler called when a menu item is clicked from a programming menu.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ContextMenuClickHandler(object sender, RoutedEventArgs e)
		{
			// Reraise the event.
			RoutedEventArgs routedEventArgs = new RoutedEventArgs();
			// sender is the MenuItem, so listeners read its Header or Tag to learn which command
			// was picked; raising on this device lets the Direct-routed event reach handlers added
			// through the wrapper.
			routedEventArgs.RoutedEvent = DeviceControlBase.ContextMenuClickEvent;
			routedEventArgs.Source = sender;
			RaiseEvent(routedEventArgs);
		}

		#endregion EventHandlers

		#region CreatubtonControl

		// Individual creation routines

		protected void CreateButtonControl(ButtonInfo buttonInfo, ButtonPositionInfo buttonPositionInfo, object button, bool drawButtonAsClicked)
		{
			ButtonControl.ButtonControl buttonControl = new ButtonControl.ButtonControl(buttonInfo, buttonPositionInfo, button);
			// The menu is attached only if AddProgrammingContextMenu already ran; its owner is the
			// button, which makes it open with the button layout.
			if (ShowProgrammingContextMenu)
			{
				buttonControl.ContextMenu = this.GetProgrammingContextMenu(buttonControl);
			}
			// Each button sits in its own canvas, which carries the padding, backing colour and
			// z-order and is what gets positioned on the device.
			System.Windows.Controls.Canvas cs = new System.Windows.Controls.Canvas();
			cs.Name = "buttonCanvas";

			const double xPadding = 1;
			const double yPadding = 1;

			// Example for a 40x20 button: GraphicMLButton puts it at (2,2) inside a 45x25 white
			// canvas; the listed types below give a 41x21 canvas with no background; the default
			// case gives a 41x21 black canvas with the button at (1,1).
			switch (buttonPositionInfo.PhysicalButtonType)
			{

				case PhysicalButtonType.GraphicMLButton:
				{
					buttonControl.SetValue(System.Windows.Controls.Canvas.LeftProperty, xPadding + 1);
					buttonControl.SetValue(System.Windows.Controls.Canvas.TopProperty, yPadding + 1);

					cs.Width = buttonControl.Width + 5.0;
					cs.Height = buttonControl.Height + 5.0;
					cs.Background = (Brush)new BrushConverter().ConvertFromString("#FFFFFF");
					break;
				}
				case PhysicalButtonType.Switch:
				case PhysicalButtonType.Sliding:
				case PhysicalButtonType.RepresentativeButton:
				case PhysicalButtonType.PrimaryRepresentativeButton:
				case PhysicalButtonType.SecondaryRepresentativeButton:
				case PhysicalButtonType.IRReceiver:
				case PhysicalButtonType.DeviceMotorizedRoller:
				case PhysicalButtonType.DeviceMotorizedTilt:
				case PhysicalButtonType.HawkeyeTempAction:
				{
					cs.Width = buttonControl.Width + 1;
					cs.Height = buttonControl.Height + 1;
					cs.Background = null;

					// HawkeyeTempAction gets no Left or Top set here; every other listed type is
					// placed at (1,1).
					if (buttonPositionInfo.PhysicalButtonType != PhysicalButtonType.HawkeyeTempAction)
					{
						buttonControl.SetValue(System.Windows.Controls.Canvas.LeftProperty, xPadding);
						buttonControl.SetValue(System.Windows.Controls.Canvas.TopProperty, yPadding);
					}

					break;
				}
				default:
				{
					buttonControl.SetValue(System.Windows.Controls.Canvas.LeftProperty, xPadding);
					buttonControl.SetValue(System.Windows.Controls.Canvas.TopProperty, yPadding);
					cs.Width = buttonControl.Width + 1;
					cs.Height = buttonControl.Height + 1;
					cs.Background = (Brush)new BrushConverter().ConvertFromString("#000000");
					break;
				}
			}

		   
			// HawkeyeTempAction canvases are layered above the other button, sensor and picker
			// elements, which all use z-index 2.
			if (buttonPositionInfo.PhysicalButtonType == PhysicalButtonType.HawkeyeTempAction)
			{
				System.Windows.Controls.Panel.SetZIndex(cs, 3);
			}
			else
			{
				System.Windows.Controls.Panel.SetZIndex(cs, 2);
			}


			// A button created as clicked also gets its LED turned on.
			if (drawButtonAsClicked)
			{
				buttonControl.DrawAsClicked();
				buttonControl.DrawLedOn();
			}

			// MouseButtonEventArgs derives from RoutedEventArgs, which lets one handler serve both
			// the click and the right press.
			buttonControl.Click += new System.Windows.RoutedEventHandler(this.ButtonIsClickedHandler);
			buttonControl.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.ButtonIsClickedHandler);

			// Recording the control here is what lets the DrawAll methods and ButtonControlList
			// reach it later.
			this.buttonControlList.Add(buttonControl);

			cs.Children.Add(buttonControl);

			// The gangable width is subtracted before the DPI conversion, shifting every button
			// left by the same amount. Example: LeftPosition 40 with gangableWidth 10 gives
			// CalculateDpiX(30) as the canvas Left; Top is converted without any offset.
			cs.SetValue(System.Windows.Controls.Canvas.LeftProperty, ScreenDpiInfo.CalculateDpiX(buttonPositionInfo.LeftPosition - this.gangableWidth));
			cs.SetValue(System.Windows.Controls.Canvas.TopProperty, ScreenDpiInfo.CalculateDpiY(buttonPositionInfo.TopPosition));
			this.Children.Add(cs);
		}

		protected void CreatePhantomControl(object tagDevice, DeviceControlBase deviceControl)
		{
			// BuildPhantomButtons always passes this control here, so the model is this control's
			// own.
			ModelInfo modelInfo = deviceControl.ModelInfo;

			// create the button controls and add to canvas
			PhantomButtonControl phantomControl = new PhantomButtonControl(tagDevice, modelInfo);
			phantomControl.HorizontalAlignment = HorizontalAlignment.Center;
			phantomControl.VerticalAlignment = VerticalAlignment.Top;
			
			// Each dimension is set only when the device's is positive; otherwise the picker keeps
			// its default. Example: a 300x264 device gives a picker 120 wide and 20 high with a
			// font size of about 11.8.
			if (deviceControl.Width > 0)
			{
				phantomControl.Width = deviceControl.Width / 2.5;
			}
			
			if (deviceControl.Height > 0)
			{
				phantomControl.Height = deviceControl.Height / 13.2;
				phantomControl.FontSize = phantomControl.Height / 1.7;
			}
			else
			{
				// Without a positive device height the font falls back to 15.
				phantomControl.FontSize = 15;
			}


			// create a stack panel
			System.Windows.Controls.StackPanel buttonControlStackPanel = new System.Windows.Controls.StackPanel();
			buttonControlStackPanel.HorizontalAlignment = HorizontalAlignment.Center;
			buttonControlStackPanel.VerticalAlignment = VerticalAlignment.Top;
			buttonControlStackPanel.Name = "phantomButtonPanel";

			buttonControlStackPanel.Orientation = Orientation.Vertical;

			// Selection changes on the picker are re-raised by
			// PhantomButtonSelectionChangedHandler as this device's PhantomButtonSelectionChanged
			// event.
			phantomControl.SelectionChanged += PhantomButtonSelectionChangedHandler;

			// create the "Selected Button" text block
			System.Windows.Controls.TextBlock selectedButtonText = new System.Windows.Controls.TextBlock();
			selectedButtonText.FontSize = 18;
			selectedButtonText.Text = this.stringManager.GetString(I18NStringKey.SELECTED_PHANTOM_BUTTON_COLON);
			selectedButtonText.VerticalAlignment = VerticalAlignment.Center;
			selectedButtonText.HorizontalAlignment = HorizontalAlignment.Left;

			// add the text block and the combo box to the phantom device widget
			buttonControlStackPanel.Children.Add(selectedButtonText);
			// Vertical stack: the localized caption above, the picker below.
			buttonControlStackPanel.Children.Add(phantomControl);

			// put these drawable elements where we want them
			buttonControlStackPanel.SetValue(System.Windows.Controls.Canvas.RightProperty, 34d);
			// The panel is anchored 34 from the device's right edge and a fifth of the device's
			// height from its top.
			buttonControlStackPanel.SetValue(System.Windows.Controls.Canvas.TopProperty, (this.Height / 5));
			System.Windows.Controls.Panel.SetZIndex(buttonControlStackPanel, 2);

			this.Children.Add(buttonControlStackPanel);

			// A later call replaces this reference with the newest picker.
			this.PhantomButtonControl = phantomControl;
		}

		/// <summary>
		/// Builds one sensor control for one position; anything other than a two- or three-pin
		/// screw terminal yields no control, and a null detail entry adds nothing.
		/// </summary>
		private void CreateSensorConnection(SensorConnectionDetailInfo sensorConnectionDetailInfo, SensorConnectionPositionInfo sensorConnectionPositionInfo, bool drawButtonAsClicked)
		{
			SensorConnectionControl.SensorConnectionControl sensorConnectionControl = null;

			if (sensorConnectionDetailInfo != null)
			{
				PhysicalSensorConnectionType physicalSensorConnectionType = sensorConnectionPositionInfo.PhysicalSensorConnectionType;
				switch (physicalSensorConnectionType)
				{
					case PhysicalSensorConnectionType.ScrewTerm2Pin:
					case PhysicalSensorConnectionType.ScrewTerm3Pin:
						sensorConnectionControl = new VCRXIOScrewTerminalDraw();
						sensorConnectionControl.SensorConnectionDetailInfo = sensorConnectionDetailInfo;
						break;
				}

				if (sensorConnectionControl != null)
				{
					if (ShowProgrammingContextMenu)
					{
						sensorConnectionControl.ContextMenu = this.GetProgrammingContextMenu(sensorConnectionControl);
					}

					Canvas cs = new Canvas();
					// The wrapping canvas is 60 wider and 5 taller than the sensor so its label
					// fits to the left: the label starts at 5 or 17 and the sensor itself at 55,
					// both near the top.
					cs.Width = sensorConnectionControl.Width + 60;
					cs.Height = sensorConnectionControl.Height + 5;
					cs.Name = "sensorConnectionCanvas";
					cs.Background = (Brush)new BrushConverter().ConvertFromString("#FFFFFF");

					System.Windows.Controls.TextBlock sensorTextBlock = new System.Windows.Controls.TextBlock();
					if (sensorConnectionDetailInfo.SensorTypes == SensorTypes.EventSensor)
					{
						// Because the flag is static and flips each time, event sensors alternate
						// between the primary and secondary heading across all devices. Example:
						// two event sensors created in a row get primary then secondary and leave
						// the flag true; a third, on any device, gets primary again.
						if (DeviceControlBase.isFirstSecurityButton == true)
						{
							sensorTextBlock.Text = this.stringManager.GetString(I18NStringKey.HEADER_BUTTON_SECURITY);
							DeviceControlBase.isFirstSecurityButton = false;
						}
						else
						{
							sensorTextBlock.Text = this.stringManager.GetString(I18NStringKey.SECONDARY_HEADER_BUTTON_SECURITY);
							DeviceControlBase.isFirstSecurityButton = true;
						}
						// Only event sensors get the edit tooltip, on both the label and the
						// sensor control.
						sensorTextBlock.ToolTip = this.stringManager.GetString(I18NStringKey.HEADER_EDIT_SECURITY_BUTTON);
						sensorTextBlock.SetValue(Canvas.LeftProperty, 5d);
						sensorConnectionControl.ToolTip = this.stringManager.GetString(I18NStringKey.HEADER_EDIT_SECURITY_BUTTON);
					}
					else
					{
						sensorTextBlock.Text = this.stringManager.GetString(I18NStringKey.SENSOR);
						sensorTextBlock.SetValue(Canvas.LeftProperty, 17d);
					}
					sensorTextBlock.SetValue(Canvas.TopProperty, 7d);
					cs.Children.Add(sensorTextBlock);

					// Draw runs before the sensor is placed and before any clicked look is
					// applied.
					sensorConnectionControl.Draw();
					sensorConnectionControl.SetValue(System.Windows.Controls.Canvas.LeftProperty, 55d);
					sensorConnectionControl.SetValue(System.Windows.Controls.Canvas.TopProperty, 2d);

					// As with buttons, a right press goes through the click handler, so the sensor
					// is selected before its context menu opens.
					sensorConnectionControl.Click += new System.Windows.RoutedEventHandler(this.SensorConnectionIsClickedHandler);
					sensorConnectionControl.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.SensorConnectionIsClickedHandler);

					this.sensorConnectionControlList.Add(sensorConnectionControl);

					if (drawButtonAsClicked)
					{
						sensorConnectionControl.DrawAsClicked();
					}

					cs.Children.Add(sensorConnectionControl);

					// Unlike buttons, sensor positions are converted without subtracting
					// gangableWidth.
					cs.SetValue(System.Windows.Controls.Canvas.LeftProperty, ScreenDpiInfo.CalculateDpiX(sensorConnectionPositionInfo.LeftPosition));
					cs.SetValue(System.Windows.Controls.Canvas.TopProperty, ScreenDpiInfo.CalculateDpiY(sensorConnectionPositionInfo.TopPosition));
					System.Windows.Controls.Panel.SetZIndex(cs, 2);

					this.Children.Add(cs);
				}
			}
		}



		/// <summary>
		///     Build the context menu for the individual device. This context menu
		///     has items for cut, copy, paste and help.
		/// </summary>
		/// <returns></returns>
		private ProgrammingContextMenu GetProgrammingContextMenu(object control)
		{
			// Tags start at -1 and rise by one per item, so the header gets -1, Cut 0, Copy 1,
			// Paste 2 and Help 3; ContextMenuClick listeners can use these to tell commands apart.
			int tagCount = -1;

			// Create the menu.
			ProgrammingContextMenu contextMenu = new ProgrammingContextMenu();

			// The first item is a placeholder whose header ContextMenuOpened replaces with the
			// device, button or sensor heading.
			const string menuSeparator = "";
	
			// Item order fixes the indices the opened handler relies on: header 0, Cut 1, Copy 2,
			// Paste 3, Help 4.
			foreach (string headerName in new string[] {
															menuSeparator,
															this.stringManager.GetString(I18NStringKey.CONTEXT_MENU_CUT),
															this.stringManager.GetString(I18NStringKey.CONTEXT_MENU_COPY),
															this.stringManager.GetString(I18NStringKey.CONTEXT_MENU_PASTE),
															this.stringManager.GetString(I18NStringKey.CONTEXT_MENU_HELP),
														} )
			{
				// Make an appropriate menu item for each setting we want
				MenuItem FANmenuItem = new MenuItem();
				FANmenuItem.Header = headerName;
				FANmenuItem.Tag = tagCount;
				tagCount++;

				// Route the click handling to our common handlers
				FANmenuItem.Click += this.ContextMenuClickHandler;

				// Add this item to the containing menu
				contextMenu.Items.Add(FANmenuItem);
			}

			// The owner decides which layout ContextMenuOpened applies; any other owner type
			// leaves the items as built.
			contextMenu.OwnerControl = control;
			// This handler runs each time the menu is shown, so the header and Paste state are
			// refreshed from the current clipboard flags on every opening.
			contextMenu.Opened += this.ContextMenuOpened;

			return contextMenu;
		}

		private void ContextMenuOpened(object sender, RoutedEventArgs e)
		{
			// The cast holds for every menu built by GetProgrammingContextMenu, which is the only
			// place this handler is attached.
			ProgrammingContextMenu contextMenu = (ProgrammingContextMenu)sender;

			object ownerControl = contextMenu.OwnerControl;

			if (ownerControl is DeviceControlBase)
			{
				MenuItem menuHeader = (MenuItem)contextMenu.Items[CONTEXT_MENU_ITEM_HEADER];

				menuHeader.Header = this.stringManager.GetString(I18NStringKey.PROGRAMMING_DEVICE_MENU_HEADER);

				menuHeader.FontWeight = System.Windows.FontWeights.SemiBold;
				menuHeader.Foreground = Brushes.Black;
				// A disabled header cannot be clicked, so it never raises ContextMenuClick. Device
				// Paste then depends only on a device cut or copy, without IsPasteEnabled.
				menuHeader.IsEnabled = false;
				
				((MenuItem)contextMenu.Items[CONTEXT_MENU_PASTE]).IsEnabled = this.IsClipboardDeviceCut || this.IsClipboardDeviceCopy;

				// When a device is right clicked on, we want all buttons on the device highlighted to indicate to what device that the context menu is assigned
				DrawAllButtonsAsClicked();
				// Together with the buttons, every LED and sensor is lit, so the whole device
				// reads as the menu's target.
				DrawAllLedsOn();
				DrawAllSensorsAsClicked();
			}
			else if (ownerControl is ButtonControl.ButtonControl || ownerControl is SensorConnectionControl.SensorConnectionControl)
			{
				MenuItem menuHeader = (MenuItem)contextMenu.Items[CONTEXT_MENU_ITEM_HEADER];

				menuHeader.FontWeight = System.Windows.FontWeights.SemiBold;
				menuHeader.Foreground = Brushes.Black;
				// Button and sensor menus share this header styling; their Paste needs a button
				// cut or copy and IsPasteEnabled both true.
				menuHeader.IsEnabled = false;

				if (ownerControl is ButtonControl.ButtonControl)
				{
					menuHeader.Header = this.stringManager.GetString(I18NStringKey.PROGRAMMING_BUTTON_MENU_HEADER);
				}
				else if (ownerControl is SensorConnectionControl.SensorConnectionControl)
				{
					menuHeader.Header = this.stringManager.GetString(I18NStringKey.PROGRAMMING_SENSOR_MENU_HEADER);
				}

				((MenuItem)contextMenu.Items[CONTEXT_MENU_PASTE]).IsEnabled = (this.IsClipboardButtonCut || this.IsClipboardButtonCopy) && this.IsPasteEnabled;
			}
		}

		#endregion

		#region Constants

		// These constants are the positions of the items in the context menu.
		private const int CONTEXT_MENU_ITEM_HEADER = 0; // This is just a header item.
		/// <summary>
		/// Paste is the fourth item, after the header, Cut and Copy; its index of 3 differs from
		/// its Tag of 2 because tags start at -1.
		/// </summary>
		private const int CONTEXT_MENU_PASTE = 3;

		#endregion
	}
}
