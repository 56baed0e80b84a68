/*
 * Wraps one engraving position as a bindable view of a keypad button's or sensor's engraving: its
 * two text lines, icon, font size, alignment and widths measured with GDI+. The position is stored
 * only by id and fetched again on every access. Constructors record the position, control station
 * and device type, subscribe to change events on the position, its style and the device, and
 * register the instance with the shared spell checker. Position events are re-raised under this
 * object's property names, together with the derived alignment and single-line properties that
 * depend on them. Spell checking yields misspelled words and length-checked suggestions. For
 * devices with personalized engraving, the text and preview image come from an engraving data
 * provider, both as a direct result and through a callback that also updates the device's
 * personalization id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities.EngravingManager;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.ModelViews
{
    public partial class EngravingData : INotifyPropertyChanged, ISpellCheckable
    {
        /// <summary>
        /// This is to Get around Test cases to replace EngravingDataProvider either by Fake or by Mock.
        /// </summary>
        public static IEngravingDataProvider TestEngravingDataProvider { get; set; }

        /// <summary>
        /// A KeypadButtonEngraving is associated with an EP.  This is the EP's id.
        /// </summary>
        private readonly uint engravingPositionId;
        /// <summary>
        /// Names of position and style properties that engravingPosition_PropertyChanged re-raises
        /// under the same name on this object; any other name is dropped, except IsDeleted, which
        /// is handled separately.
        /// </summary>
        private static readonly string[] PROPERTIES_OF_INTEREST = new string[] { "Text", "Text2", "IconCharacter", "IconText", "FontAlignment", "FontSize", "ButtonEngravingOption", "IconPosition", "ContentPosition" };
        private readonly uint controlStationId;
        private const int DefaultFontSize = 10;
        /// <summary>
        /// Set from the parent device by the keypad, sensor and device-parented constructors; it
        /// keeps its default value when no device is found, and it drives FontSize and
        /// WidthLeftRightJustified.
        /// </summary>
        protected ControlStationDeviceType deviceType;
        private const float DKPWidthRightLeftJustified = 0.862f;
        /// <summary>
        /// Set only by the keypad-button constructor; null for sensor and bare-position instances.
        /// </summary>
        private uint? componentNumber = null;
        /// <summary>
        /// Set only by the constructor that takes an engraving position directly; null otherwise.
        /// </summary>
        private readonly string engravingSlotNumber;
        /// <summary>
        /// For dynamic keypads this holds the touchscreen keypad's appearance cast to
        /// DynamicKeypadButtonKits, and for other keypad devices the device's own appearance; the
        /// sensor and bare-position constructors leave it null.
        /// </summary>
        private readonly object modelAppearance;
        /// <summary>
        /// Property to hold the image url for show the devices engraving image preview
        /// </summary>
        private string imageURL;

        /// <summary>
        /// True while a personalized engraving image is still being fetched, as reported by the
        /// downloaded data.
        /// </summary>
        private bool isLoadingImage;
        public const uint ChineseCharacterPlaceHolder = 12288;
        private const string DefaultFont = "Arial";
        /// <summary>
        /// When true, the Text getter reads the user-engraved text instead of the regular text; set
        /// only by the two-argument keypad constructor.
        /// </summary>
        private readonly bool showUserEngravedText;
        private bool isKeypadButtonSelected;

        /// <summary>
        /// Upper bound on how many suggestions GetAllSuggestions yields for one word.
        /// </summary>
        private static int MaxSuggestionCount = 5;

        /// <summary>
        /// VCRX models must have engraving size small which translates to a font size and width.
        /// </summary>
        public int VcrxFontSize { get; set; } = 6;

        /// <summary>
        /// Width returned by WidthLeftRightJustified for VaseHWI devices, used together with
        /// VcrxFontSize.
        /// </summary>
        public float VcrxWidthRightLeftJustified { get; set; } = 0.515f;

        public enum EngravingControlModes
        {
            View = 0,
            Edit = 1,
        }

        #region Properties and Methods
        /// <summary>
        /// The getter reads either the user-engraved text or the regular text, depending on
        /// showUserEngravedText, but the setter always writes the position's regular Text; with no
        /// position the getter returns empty.
        /// </summary>
        public virtual string Text
        {
            get
            {
                string textToBeReturned = string.Empty;
                if (EngravingPosition != null)
                {
                    // If user engraved text is available
                    if (this.showUserEngravedText)
                    {
                        textToBeReturned = EngravingPosition.UserEngravedText;
                    }
                    else
                    {
                        textToBeReturned = EngravingPosition.Text;
                    }
                }

                return textToBeReturned;
            }
            set
            {
                // Normalization removes the first U+3000 ideographic space unless the value is
                // blank; a null value is not accepted, since normalization calls Trim on it.
                var text = GetNormalizedEngravingText(value);

                if (EngravingPosition != null)
                {
                    EngravingPosition.Text = text;
                }

                // Raised even when there is no position, so bindings re-read and get the empty
                // string.
                OnPropertyChanged("Text");
            }
        }

        public virtual string Text2
        {
            get
            {
                return EngravingPosition == null ? string.Empty : EngravingPosition.Text2;
            }
            set
            {
                var text = GetNormalizedEngravingText(value);
                if (EngravingPosition != null)
                {
                    EngravingPosition.Text2 = text;
                }

                OnPropertyChanged("Text2");
            }
        }

        public virtual char? IconCharacter
        {
            get
            {
                return EngravingPosition?.IconCharacter;
            }
        }

        /// <summary>
        /// Looks the position up by the stored id on every read and returns its cached model view,
        /// so every property here sees the current domain object, or null when nothing exists under
        /// the id. Instances built without a position keep an id of 0.
        /// </summary>
        public EngravingPositionModelView EngravingPosition
        {
            get
            {
                var engravingPosition = Belridor.Gulliver.DomainObjects.EngravingPosition.Fetch(this.engravingPositionId);
                return engravingPosition != null ? ModelViewCache.GetModelView<EngravingPositionModelView>(engravingPosition) : null;
            }
        }

        public string ImageURL
        {
            get { return imageURL; }
            private set
            {
                // Case-insensitive comparison: a path that differs only in letter case neither
                // updates the field nor raises ImageURL changed, while null and empty count as
                // different values.
                if (string.Compare(imageURL, value, true) != 0)
                {
                    imageURL = value;
                    OnPropertyChanged("ImageURL");
                }
            }
        }

        public bool IsLoadingImage
        {
            get { return isLoadingImage; }
            private set
            {
                if (isLoadingImage != value)
                {
                    isLoadingImage = value;
                    OnPropertyChanged("IsLoadingImage");
                }
            }
        }

        /// <summary>
        /// With no position the getter reports None and the setter does nothing; the setter raises
        /// no notification of its own.
        /// </summary>
        public ButtonEngravingOption ButtonEngravingOption
        {
            get
            {
                return EngravingPosition?.ButtonEngravingOption ?? ButtonEngravingOption.None;
            }
            set
            {
                if (EngravingPosition != null)
                {
                    EngravingPosition.ButtonEngravingOption = value;
                }
            }
        }

        public float WidthLeftRightJustified
        {
            get
            {
                // VaseHWI returns the settable VcrxWidthRightLeftJustified and dynamic keypads a
                // fixed width; every other device uses the position's layout info, or 0 when there
                // is no position.
                if (deviceType == ControlStationDeviceType.VaseHWI)
                {
                    return VcrxWidthRightLeftJustified;
                }
                if (deviceType == ControlStationDeviceType.DynamicKeypadLH)
                {
                    return 0.862f; // in Point Unit
                }

                return EngravingPosition?.PositionInfo.WidthLeftRightJustified ?? 0.0f;
            }
        }

        public float Height
        {
            get
            {
                return EngravingPosition?.PositionInfo.Height ?? 0.0f;
            }
        }

        /// <summary>
        /// Width in pixels of 24 'i' characters in Arial 10, measured on a throwaway 1×1 bitmap; it
        /// depends only on the font and GDI+ measurement, not on this engraving's text.
        /// </summary>
        public float TextBoxWidth
        {
            get
            {
                SizeF charactersize;
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (Graphics gfx = Graphics.FromImage(bitmap))
                {
                    gfx.PageUnit = GraphicsUnit.Pixel;

                    using (Font comparisonFont = new Font(DefaultFont, DefaultFontSize))
                    charactersize = gfx.MeasureString("iiiiiiiiiiiiiiiiiiiiiiii", comparisonFont);
                }

                //Clipping Issue for some Characters (like I,t,simple 'i' etc), so we are considering a value of 24 instead
                //of 20.

                return charactersize.Width;
            }
        }

        /// <summary>
        /// Same measurement as TextBoxWidth but over 20 'i' characters, plus one pixel of margin.
        /// </summary>
        public float PalladiomWithIconTextBoxWidth
        {
            get
            {
                SizeF charactersize;
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (Graphics gfx = Graphics.FromImage(bitmap))
                {
                    gfx.PageUnit = GraphicsUnit.Pixel;

                    using (Font comparisonFont = new Font(DefaultFont, DefaultFontSize))
                    charactersize = gfx.MeasureString("iiiiiiiiiiiiiiiiiiii", comparisonFont);
                }

                return charactersize.Width + 1f;
            }
        }

        /// <summary>
        /// Available width to the Darter Engraving Text (2*2) (2*2) (3*3) (6*6)
        /// </summary>
        public float DarterWithIconTextBoxWidth
        {
            get { return 75; }
        }

        /// <summary>
        /// Available width to the VIERTI Engraving Text (3*3) (3*3) (5*5) (2*2) (2*2)
        /// </summary>
        public float ViertiWithIconTextBoxWidth
        {
            get { return 77; }
        }

        /// <summary>
        /// Finds the larger of the length of the top and bottom engraving in characters
        /// This is used for whenever we need to find max width of the engraving texts
        /// </summary>
        internal double MaxEngravingWidthInPointUnit
        {
            get
            {
                // Measures each line and the icon character in points with Arial 10, whatever
                // FontSize says, and keeps the widest; if both lines are empty and there is no
                // icon, nothing is measured and the result is 0. For example, lines of 40 and 55
                // points with a 12-point icon give 55.
                var maxLength = 0.0;
                SizeF topLineCharLength = new SizeF();
                SizeF bottomLineCharLength = new SizeF();

                if ((!string.IsNullOrEmpty(Text) || !string.IsNullOrEmpty(Text2) || IconCharacter != null))
                {
                    using (Bitmap bitmap = new Bitmap(1, 1))
                    using (Graphics gfx = Graphics.FromImage(bitmap))
                    using (Font measureFont = new Font(DefaultFont, 10))
                    {
                        gfx.PageUnit = GraphicsUnit.Point;
                        topLineCharLength = gfx.MeasureString(Text, measureFont);
                        bottomLineCharLength = gfx.MeasureString(Text2, measureFont);

                        maxLength = topLineCharLength.Width > bottomLineCharLength.Width ?
                            topLineCharLength.Width : bottomLineCharLength.Width;

                        if (IconCharacter != null)
                        {
                            SizeF IconCharacterLength = gfx.MeasureString(IconCharacter.ToString(), measureFont);
                            // Added as a part of fix for issue where unit width was getting computed incorrectly with engraving positions that have icon characters
                            if(IconCharacterLength.Width > maxLength)
                            {
                                maxLength = IconCharacterLength.Width;
                            }
                        }
                    }
                }

                return maxLength;
            }

        }

        public int FontSize
        {
            get
            {
                // Precedence: VaseHWI uses the settable VcrxFontSize (6 unless changed), then HWI
                // Euro models use 6, then the style's font size, and 10 when there is no position
                // or style.
                if (deviceType == ControlStationDeviceType.VaseHWI)
                {
                    return VcrxFontSize;
                }

                if (IsHWIEuroModel())
                {
                    return 6;
                }

                return EngravingPosition?.EngravingStyleModelView != null ? EngravingPosition.EngravingStyleModelView.FontSize : DefaultFontSize;
            }
        }

        /// <summary>
        /// Maps justification to a dock side: Left becomes Dock.Right, while Right and every other
        /// value become Dock.Left; no position or style also gives Dock.Left.
        /// </summary>
        public Dock FontAlignment
        {
            get
            {
                if (this.EngravingPosition?.EngravingStyleModelView != null)
                {
                    switch (EngravingPosition.EngravingStyleModelView.FontAlignment)
                    {
                        case EngravingJustifications.Left:
                            return Dock.Right;
                        case EngravingJustifications.Right:
                            return Dock.Left;
                        default:
                            return Dock.Left;
                    }
                }
                return Dock.Left;
            }
        }

        public TextAlignment TextAlignment
        {
            get
            {
                // Center and Right map directly; Left, any other justification, a missing position
                // or a missing style all give Left.
                if (EngravingPosition?.EngravingStyleModelView != null)
                {
                    switch (this.EngravingPosition.EngravingStyleModelView.FontAlignment)
                    {
                        case EngravingJustifications.Center:
                            return TextAlignment.Center;
                        case EngravingJustifications.Right:
                            return TextAlignment.Right;
                    }
                }

                return TextAlignment.Left;
            }
        }

        /// <summary>
        /// Converts to a WPF value for bindings (instead of Win Forms)
        /// </summary>
        public HorizontalAlignment HorizontalContentAlignment
        {
            get
            {
                HorizontalAlignment align = HorizontalAlignment.Left;
                if (this.EngravingPosition != null)
                {
                    // Conversion of the content position is delegated to EGRManagerUtility; Left
                    // is used when there is no position.
                    align = EGRManagerUtility.GetHorizontalAlignmentFromContentPosition(this.EngravingPosition.ContentPosition);
                }


                return align;
            }
        }

        /// <summary>
        /// Converts to a WPF value for bindings (instead of Win Forms)
        /// </summary>
        public VerticalAlignment VerticalContentAlignment
        {
            get
            {
                VerticalAlignment align = VerticalAlignment.Center;
                // Icon-and-text layouts always center vertically, whatever the content position;
                // otherwise the vertical part of the content position is converted to the WPF
                // value.
                if (this.EngravingPosition != null && this.EngravingPosition.ButtonEngravingOption != ButtonEngravingOption.TextAndIcon)
                {
                    align = EGRManagerUtility.GetVerticalAlignmentFromContentPosition(this.EngravingPosition.ContentPosition).ToVerticalAlignment();
                }

                return align;
            }
        }

        public EngravingIconPosition IconPosition
        {
            get
            {
                // Right is the fallback when there is no position.
                return EngravingPosition?.IconPosition ?? EngravingIconPosition.Right;
            }

        }

        /// <summary>
        /// ComponentNumber is the component number for a button or a LED.  The buttons are
        /// numbered 1..n then the LEDs are numbered n+1..2n. These values are the zero-based array index for the
        /// keypadButtonEngravingComboBox.SelectedIndex binding
        /// </summary>
        public uint? ComponentNumber
        {
            get { return this.componentNumber; }
        }

        public string EngravingSlotNumber
        {
            get { return this.engravingSlotNumber; }
        }

        public object ModelAppearance
        {
            get { return this.modelAppearance; }
        }

        /// <summary>
        /// The HWI members of the Euro seeTouch wall button kits.
        /// </summary>
        private bool IsHWIEuroModel()
        {
            return this.modelAppearance is ModelAppearanceType.EuroSeeTouchWallButtonKits kit && kit.ToString().StartsWith("HWIEuro", StringComparison.Ordinal);
        }

        /// <summary>
        /// Every instance shares the single SpellChecker instance, both for registration and for
        /// word lookups.
        /// </summary>
        private static SpellChecker SpellChecker
        {
            get
            {
                return SpellChecker.Instance;
            }
        }

        public int SpellingErrorCount
        {
            get
            {
                int spellingErrorCount = 0;
                if (this.EngravingPosition != null)
                {
                    // Counts misspelled words on both lines; Count enumerates the lazy results, so
                    // each read reruns the check against the current dictionary. Zero when there
                    // is no position.
                    spellingErrorCount = GetAllSpellingErrors(this.Text).Count() + GetAllSpellingErrors(this.Text2).Count();
                }

                return spellingErrorCount;
            }
        }

        /// <summary>
        /// This property determines if the top and bottom 
        /// Engraving text are to be split into one line for the VCRX device when 
        /// Tri-State PICO is assigned.
        /// </summary>
        public bool IsSingleLineOfText
        {
            get
            {
                return EngravingPosition?.IsSingleLineOfText ?? false;
            }
        }

        public bool IsKeypadButtonSelected
        {
            get { return this.isKeypadButtonSelected; }
            // Raises IsSingleLineOfText along with the selection change so the single-line layout
            // bindings refresh; both are raised even when the value is unchanged.
            set
            {
                this.isKeypadButtonSelected = value;
                this.OnPropertyChanged("IsKeypadButtonSelected");
                this.OnPropertyChanged("IsSingleLineOfText");
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Every other constructor chains here, so each instance is registered with the spell
        /// checker from creation; it is unregistered only when its position reports IsDeleted.
        /// </summary>
        public EngravingData()
        {
            SpellChecker.RegisterSpellCheckable(this);
        }

        public EngravingData(KeypadButtonModelView keypadButton): this()
        {
            var primaryEngravingPosition = keypadButton.FirstEngravingPositionModelView;
            // Recorded before the null check, so it is set even when the button has no engraving
            // position.
            this.componentNumber = (uint)keypadButton.ComponentNumber;

            if (primaryEngravingPosition != null)
            {
                this.engravingPositionId = primaryEngravingPosition.Id;
                // Only the button's first engraving position is tracked; its changes are routed
                // through engravingPosition_PropertyChanged.
                primaryEngravingPosition.PropertyChanged += new PropertyChangedEventHandler(this.engravingPosition_PropertyChanged);
                this.controlStationId = keypadButton.GetAncestorObject(ObjectType.ControlStation).Id;
                var controlStationDevice = keypadButton.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;

                if (controlStationDevice != null)
                {
                    this.deviceType = (ControlStationDeviceType)controlStationDevice.DeviceType;

                    // Dynamic keypads take their appearance from the current touchscreen keypad,
                    // and only when every link in that chain exists; otherwise modelAppearance
                    // stays null.
                    if (this.deviceType == ControlStationDeviceType.DynamicKeypadLH)
                    {
                        DynamicKeypadModelView dynamicKeypadmodelview = controlStationDevice as DynamicKeypadModelView;
                        if (dynamicKeypadmodelview != null && dynamicKeypadmodelview.CurrentTouchscreenKeypadModelView != null &&
                            dynamicKeypadmodelview.CurrentTouchscreenKeypadModelView.TouchscreenKeypadInfo.ModelAppearance != null)
                        {
                            this.modelAppearance = (ModelAppearanceType.DynamicKeypadButtonKits)dynamicKeypadmodelview.CurrentTouchscreenKeypadModelView.TouchscreenKeypadInfo.ModelAppearance;
                        }
                    }
                    else
                    {
                        this.modelAppearance = controlStationDevice.ModelAppearance;
                    }

                    // Removing before adding keeps a single subscription of this instance's
                    // handler, even if one was already attached.
                    controlStationDevice.PropertyChanged -= ControlStationDevice_PropertyChanged;
                    controlStationDevice.PropertyChanged += ControlStationDevice_PropertyChanged;
                }

                // The style is optional here; when it is present, its changes, such as
                // FontAlignment or FontSize, are forwarded the same way as the position's.
                if (primaryEngravingPosition.EngravingStyleModelView != null)
                {
                    primaryEngravingPosition.EngravingStyleModelView.PropertyChanged += this.engravingPosition_PropertyChanged;
                }
            }

            // Attaches this object to the button even when the button has no engraving position.
            keypadButton.EngravingData = this;
        }

        public EngravingData(KeypadButtonModelView keypadButton, bool showUserEngravedText) : this(keypadButton)
        {
            // Runs after the chained keypad constructor, so the flag affects only later reads of
            // Text.
            this.showUserEngravedText = showUserEngravedText;
        }

        public EngravingData(ContactClosureInputSensorConnectionModelView cciSensorConnectionModelView): this()
        {
            var primaryEngravingPosition = cciSensorConnectionModelView.FirstEngravingPositionModelView;

            if (primaryEngravingPosition != null)
            {
                this.engravingPositionId = primaryEngravingPosition.Id;
                primaryEngravingPosition.PropertyChanged += new PropertyChangedEventHandler(this.engravingPosition_PropertyChanged);
                // The control station is taken as the connection's grandparent and the device as
                // its parent; no device change handler is attached for sensors.
                this.controlStationId = cciSensorConnectionModelView.ParentModelView.ParentModelView.Id;
                var controlStationDevice = cciSensorConnectionModelView.ParentModelView as ControlStationDeviceModelView;

                if (controlStationDevice != null)
                {
                    this.deviceType = (ControlStationDeviceType)controlStationDevice.DeviceType;
                }

                primaryEngravingPosition.EngravingStyleModelView.PropertyChanged += this.engravingPosition_PropertyChanged;
            }
        }

        /// <summary>
        /// use this when you don't have a keypadbutton (e.g. phantom scene buttons)
        /// </summary>
        /// <param name="engravingPositionModelView"></param>
        public EngravingData(EngravingPositionModelView engravingPositionModelView) : this()
        {
            if (engravingPositionModelView != null)
            {
                this.engravingPositionId = engravingPositionModelView.Id;
                // Only this constructor keeps the slot number, stored as text.
                this.engravingSlotNumber = engravingPositionModelView.EngravingSlotNumber.ToString();
                engravingPositionModelView.PropertyChanged += this.engravingPosition_PropertyChanged;

                // A position parented directly by a control station has no device, so deviceType
                // keeps its default; otherwise the grandparent is taken as the control station and
                // the parent as the device.
                if (engravingPositionModelView.ParentModelView as ControlStationModelView is ControlStationModelView controlStationModelView)
                {
                    this.controlStationId = controlStationModelView.Id;
                }
                else
                {
                    this.controlStationId = engravingPositionModelView.ParentModelView.ParentModelView.Id;
                    var controlStationDevice = engravingPositionModelView.ParentModelView as ControlStationDeviceModelView;

                    if (controlStationDevice != null)
                    {
                        this.deviceType = (ControlStationDeviceType)controlStationDevice.DeviceType;
                        controlStationDevice.PropertyChanged -= ControlStationDevice_PropertyChanged;
                        controlStationDevice.PropertyChanged += ControlStationDevice_PropertyChanged;
                    }
                }

                engravingPositionModelView.EngravingStyleModelView.PropertyChanged += this.engravingPosition_PropertyChanged;
            }
        }

        #endregion

        /// <summary>
        /// Reacts to device changes only when this engraving belongs to a keypad button on a
        /// device. For devices that support personalized engraving, a change of personalization id,
        /// color or appearance clears both lines and fetches the personalized data again; otherwise
        /// an IsDeleted change re-reads the device type and detaches this handler.
        /// </summary>
        private void ControlStationDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (EngravingPosition != null)
            {
                if (EngravingPosition.ParentModelView is KeypadButtonModelView keypadButton)
                {
                    var cs = keypadButton.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;

                    if (cs != null)
                    {
                        if ((Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClassTypeExtensionMethods.IsPStoreEngravingSupported(cs.DeviceClassType)) &&
                            IsPropertyNameValidForUpdatingPersonalizedEngravingData(e.PropertyName))
                        {
                            // Clearing first means the lines stay empty when the fetch returns no
                            // alias text; the setters write through to the position.
                            Text = string.Empty;
                            Text2 = string.Empty;
                            UpdatePersonalizedEngravingData();
                        }
                        else
                        {
                            if (e.PropertyName == "IsDeleted")
                            {
                                deviceType = (ControlStationDeviceType)cs.DeviceType;
                                // The device is looked up again from the button rather than taken
                                // from sender, so the handler is detached from the device
                                // currently above the button.
                                cs.PropertyChanged -= ControlStationDevice_PropertyChanged;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for Device Type changes for only Dynamic keypad Engraving Data Update.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private bool IsPropertyNameValidForUpdatingPersonalizedEngravingData(string propertyName)
        {
            return (propertyName == "PersonalizationId" || propertyName == "DeviceColor" || propertyName == "ModelAppearance");
        }

        /// <summary>
        /// Forwards the names of interest, then raises the properties computed from them: the
        /// alignment properties for FontAlignment and ContentPosition, and the icon position,
        /// single-line state and vertical alignment for ButtonEngravingOption.
        /// </summary>
        private void engravingPosition_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PROPERTIES_OF_INTEREST.Contains(e.PropertyName))
            {
                OnPropertyChanged(e.PropertyName);
                if (e.PropertyName == "FontAlignment")
                {
                    OnPropertyChanged("TextAlignment");
                    OnPropertyChanged("HorizontalContentAlignment");
                }
                else if (e.PropertyName == "ContentPosition")
                {
                    OnPropertyChanged("VerticalContentAlignment");
                    OnPropertyChanged("HorizontalContentAlignment");
                }
                else if (e.PropertyName == "ButtonEngravingOption")
                {
                    OnPropertyChanged("IconPosition");
                    OnPropertyChanged("IsSingleLineOfText");
                    OnPropertyChanged("VerticalContentAlignment");

                }
                else if (e.PropertyName == "Text2")
                {
                    // We use Text2 to render RA2 design and Text and Text2 to render RA3 design. So, when we receive a change
                    // for RA2 design, we want to refresh the SingleLine Text State to render appropriate design we need to refresh this property.
                    OnPropertyChanged("IsSingleLineOfText");
                }
            }
            else if (e.PropertyName == "IsDeleted")
            {
                SpellChecker.UnregisterSpellCheckable(this);

                //DE34184 - Since the load file operation Add Project, unregisters the SpellCheckable, we need to
                //mark the Spellingerrors count for the whole project to refresh.
                ProjectModelView.GetInstance.DoesSpellingErrorsCountNeedToBeUpdated = true;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises nothing when no handler is attached.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }       

        /// <summary>
        /// This returns true if the button in this engraving data is assigned to 
        /// a valid Button Group
        /// </summary>
        /// <returns></returns>
        public bool IsAssignedButtonGroupValid()
        {
            // Valid by default: an engraving without a position, or one not on a keypad button,
            // passes; a keypad button needs an assigned group that reports IsValid.
            var isValid = true;

            if (this.EngravingPosition != null)
            {
                var buttonModelView = this.EngravingPosition.ParentModelView as KeypadButtonModelView;
                if (buttonModelView != null)
                {
                    isValid = (buttonModelView.ButtonGroupAssignedTo != null) && buttonModelView.ButtonGroupAssignedTo.IsValid;
                }
            }

            return isValid;
        }

        public bool CanSetText(string text)
        {
            // Delegates the length and content check to the position; without a position no text
            // can be set.
            return this.EngravingPosition?.CanSetText(text) ?? false;
        }

        public IEnumerable<KeyValuePair<int, string>> GetAllSpellingErrors(string text)
        {
            // Returns an empty result for null or empty text, when there is no position, or for IR
            // buttons; a button whose IsIRButton is null counts as non-IR.
            IEnumerable<KeyValuePair<int,string>> spellingErrors = new List<KeyValuePair<int, string>>();

            if (this.EngravingPosition != null && !String.IsNullOrEmpty(text))
            {
                KeypadButtonModelView buttonModelView = this.EngravingPosition.ParentModelView as KeypadButtonModelView;

                // Don't calculate spell check on IR button
                if (buttonModelView == null || (!buttonModelView.IsIRButton.HasValue || !buttonModelView.IsIRButton.Value))
                {
                    // Keys are word positions from GetPositionAndWordPairsFromSentence and values
                    // are the words. The Where is lazy, so the dictionary is consulted when the
                    // caller enumerates, not here.
                    spellingErrors = text.GetPositionAndWordPairsFromSentence().
                               Where(indexWordPair => { return !SpellChecker.SpelledCorrectly(indexWordPair.Value); });
                }
            }

            return spellingErrors;
        }

        /// <summary>
        /// Gets all the suggestions and returns it with the maximum possible length restricting the number of the suggestions.
        /// </summary>
        /// <param name="word">The text which does not exist in the custom dictionaory</param>
        /// <param name="tagValue">The position of the text to whether line1 or line2</param>
        /// <returns> Atmost (currently 5)Suggestions that fits the max possible length of engraving text</returns>
        public IEnumerable<string> GetAllSuggestions(string word, object tagValue)
        {
            // A tag equal to the string "2" selects the second line; any other tag, including null
            // or a non-string, selects the first.
            var tagString = tagValue as string;

           var suggestionBuilder = (tagString != null && tagString.Equals("2")) ? new StringBuilder(this.Text2) : new StringBuilder(this.Text);

            if(tagString != null && tagString.Equals("2"))
            {
                // Removes the first occurrence of word from the chosen line, which may fall inside
                // a longer word; word is expected to occur in that line.
                suggestionBuilder.Remove(this.Text2.IndexOf(word), word.Length);
            }
            else
            {
                suggestionBuilder.Remove(this.Text.IndexOf(word), word.Length);
            }

            var wordCount = 0;

            foreach(string subString in SpellChecker.GetSuggestions(word))
            {
                // The iterator is lazy: suggestions rejected by CanSetText don't count, and
                // enumeration stops once MaxSuggestionCount suggestions have been yielded.
                if(wordCount == MaxSuggestionCount)
                {
                    break;
                }

                // Each suggestion is put in front of the remaining text only to test the resulting
                // length with CanSetText, then removed again. Example: for line "Livng Room" and
                // word "Livng", the builder holds " Room" and the suggestion "Living" is tested as
                // "Living Room".
                suggestionBuilder.Insert(0, subString);
                if (CanSetText(suggestionBuilder.ToString()))
                {
                    wordCount++;
                    yield return subString;
                }

                suggestionBuilder.Remove(0, subString.Length);
            }
        }

        public void AddToDictionary(string word)
        {
            SpellChecker.AddToDictionary(word);
            // Flags the project so its spelling error totals are recomputed with the new word.
            ProjectModelView.GetInstance.DoesSpellingErrorsCountNeedToBeUpdated = true;
        }

        /// <summary>
        /// Notifies Text property changed and if the keypad belong to allocated to the control station, it updates the spell errors
        /// </summary>
        /// <remarks>Applying the changed rules</remarks>
        public void UpdateSpellCheckable()
        {
            // Raised under the ISpellCheckable type name rather than under a property name.
            OnPropertyChanged(typeof(ISpellCheckable).ToString());
            var controlStation = ControlStation.Fetch(this.controlStationId);

            //Based on the control station info we are talking about the LEDs on the Device
            //These values are not spell correced since they are not editable in the UI.
            //Making enum string visible will be an issue when we do not have intelligence
            //to translate these enums to user readable strings.
            if (controlStation != null && !controlStation.IsVoiceCommandKeypad)
            {
                ModelViewCache.GetModelView<ControlStationModelView>(controlStation).UpdateSpellErrorsProperties();
            }
        }

        public static string GetNormalizedEngravingText(string textString)
        {
            //Don't ignore spaces, they may be provided by user on purpose
            //So, check only trailing and leading spaces
            if (textString.Trim().Length > 0)
            {
                var index = textString.IndexOf('\u3000');
                if (index >= 0)
                {
                    textString = textString.Remove(index, 1);
                }
            }
            return textString;
        }

        /// <summary>
        /// Fetches personalized engraving only for keypad buttons on a device with a
        /// personalization id; a button on a device without one has its image and loading state
        /// cleared, and non-button engravings are left alone.
        /// </summary>
        public void UpdatePersonalizedEngravingData()
        {
            if (this.EngravingPosition != null)
            {
                if (this.EngravingPosition.ParentModelView is KeypadButtonModelView keypadButton)
                {
                    if (keypadButton.GetAncestorObject(ObjectType.ControlStationDevice) is ControlStationDeviceModelView controlStationDevice)
                    {
                        // Get PStoreData from Device and then download Engraving from DTA
                        if (controlStationDevice.PersonalizationId != null)
                        {
                            // Index of this instance among the device's engraving data values; -1
                            // if it is not in that collection.
                            var fetchIndex = controlStationDevice.KeypadButtonEngravings.Values.ToList().IndexOf(this);
                            // The provider's immediate result is applied at once, and the same
                            // method is passed as the callback so that later results are applied
                            // the same way. The store data pairs the personalization id with the
                            // device's button kit number.
                            UpdateEngravingDownloadedData(GetEngravingDataProvider().GetEngravingData(fetchIndex, new EngravingStoreData(controlStationDevice.PersonalizationId.Value, controlStationDevice.GetButtonKitNumber()), UpdateEngravingDownloadedData));
                            return;
                        }
                    }

                    ImageURL = string.Empty;
                    IsLoadingImage = false;
                }
            }
        }

        private static IEngravingDataProvider GetEngravingDataProvider()
        {
            IEngravingDataProvider engravingDataProvider = null;
            // Outside test mode the shared engraving services supply the provider; in test mode
            // the static TestEngravingDataProvider is used, which is null unless a test has set
            // it.
            if (!UtilityFunctions.IsInTestMode)
            {
                engravingDataProvider = EngravingServicesContainer.GetEngravingDataProvider();
            }
            else
            {
                engravingDataProvider = TestEngravingDataProvider;
            }

            return engravingDataProvider;
        }

        /// <summary>
        /// This method is Act as a callback to update Text, Text2 and imageURL by Fetching the Data from downloaded files..
        /// </summary>
        /// <param name="engravingData"></param>
        internal void UpdateEngravingDownloadedData(EngravingDownloadedData engravingData)
        {
            // Text and image are applied before the personalization id is updated and before the
            // corruption event.
            HandleEngravingTextAndImage(engravingData);
            HandleEngravingPersonalizationAndCorruption(engravingData);
        }

        private void HandleEngravingTextAndImage(EngravingDownloadedData engravingData)
        {
            if (engravingData != null)
            {
                // A corrupted download clears the image to null; otherwise the downloaded path is
                // shown.
                ImageURL = engravingData.IsCorrupted ? null : engravingData.DownloadedImagePath;
                IsLoadingImage = engravingData.IsLoadingImage;
                // The first alias becomes Text and the second Text2; extra aliases are ignored,
                // and a missing one leaves that line as it was. Example: the aliases ["Kitchen"]
                // set only Text.
                if (engravingData.AliasText != null)
                {
                    if (engravingData.AliasText.Any())
                    {
                        Text = engravingData.AliasText.ElementAt(0);
                    }

                    if (engravingData.AliasText.Count() > 1)
                    {
                        Text2 = engravingData.AliasText.ElementAt(1);
                    }
                }
            }
            else
            {
                // Null data means there is nothing to show: the image is cleared to empty and
                // loading stops.
                ImageURL = string.Empty;
                IsLoadingImage = false;
            }
        }

        private void HandleEngravingPersonalizationAndCorruption(EngravingDownloadedData engravingData)
        {
            // Populate Personalized flag in Button
            if (this.EngravingPosition != null && engravingData != null)
            {
                // A non-empty personalization id is stored on the device, a corrupted download
                // clears the device's id to null, and an empty id without corruption leaves the
                // device untouched. If the device raises a PersonalizationId change,
                // ControlStationDevice_PropertyChanged may run again for it.
                if (engravingData.PersonalizationId != Guid.Empty || engravingData.IsCorrupted)
                {
                    if (this.EngravingPosition.ParentModelView is KeypadButtonModelView keypadButton
                        && (keypadButton.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView) is ControlStationDeviceModelView controlStationDevice)
                    {
                        controlStationDevice.PersonalizationId = !engravingData.IsCorrupted ? engravingData.PersonalizationId : null;
                    }
                }
            }

            if (engravingData != null && engravingData.IsCorrupted)
            {
                // Corruption is announced to the UI even when there is no engraving position.
                ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UICommunicationType.EngravingDataLost));
            }
        }
    }
}
