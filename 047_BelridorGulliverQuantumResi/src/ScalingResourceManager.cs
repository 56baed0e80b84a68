/*
 * Exposes the current theme's sizing values, font weights and icons as bindable properties read
 * from one ResourceDictionary. The dictionary is loaded when the singleton is built and replaced
 * whenever ThemeManager raises SelectedThemeChanged. It is also reloaded when a
 * RefreshedThemeEvent arrives, but only after ConfigureEventSubscriptions has been called. Each
 * replacement is followed by a PropertyChanged notification with an empty name, which WPF bindings
 * treat as every property having changed, so all getters are read again against the new
 * dictionary. The getters cache nothing: every read looks its key up in whichever dictionary is
 * current.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Used through Singleton&lt;ScalingResourceManager&gt;.Instance, as the handlers below do; the
    /// constructor is private.
    /// </summary>
    public class ScalingResourceManager : Singleton<ScalingResourceManager>, INotifyPropertyChanged
    {
        /// <summary>
        /// This is a public field, not a property, and every getter below reads from it. Replacing
        /// it without then calling NotifyPropertyChanged leaves bindings showing the old theme's
        /// values.
        /// </summary>
        public ResourceDictionary resource;

        /// <summary>
        /// Private constructor for Singleton
        /// </summary>
        private ScalingResourceManager()
        {
            ThemeManager.SelectedThemeChanged += OnSelectedThemeChanged;
            // Both theme paths are passed in, and the helper's result becomes the dictionary for
            // the first reads; ResourceHelper decides which path to use.
            resource = ResourceHelper.GetResourceOnLoad(defaultThemeScalingResouce, darkThemeScalingResource);

            //Call NotifyPropertyChanged to update binding 
            NotifyPropertyChanged();
        }

        /// <summary>
        /// Call this once the service locator can supply the event messenger. Until then, only
        /// direct theme selections reload the dictionary, not refresh events.
        /// </summary>
        public void ConfigureEventSubscriptions()
        {
            //Subscribe to color initialization scenarios
            Singleton<ServiceLocator>.Instance.GetEventMessenger().SubscribeToUICommunicationEvent(this, OnThemeRefreshed, UICommunicationType.RefreshedThemeEvent);
        }

        private void OnThemeRefreshed(UICommunicationEventArgs obj)
        {
            // This is the same load as in the constructor, so a refresh re-resolves the dictionary
            // from current state; the event argument is not read.
            resource = ResourceHelper.GetResourceOnLoad(defaultThemeScalingResouce, darkThemeScalingResource);
            // This must come after the assignment above; in the reverse order, bindings would
            // re-read the old dictionary.
            Singleton<ScalingResourceManager>.Instance.NotifyPropertyChanged();
        }

        /// <summary>
        /// These relative paths are the same scaling files that DarkBlackTheme and DefaultTheme
        /// list, for example Resources/DarkBlackTheme/ScalingResources.xaml.
        /// </summary>
        const string darkThemeScalingResource = @"Resources/DarkBlackTheme/ScalingResources.xaml";
        const string defaultThemeScalingResouce = @"Resources/DefaultTheme/ScalingResources.xaml";

        void OnSelectedThemeChanged(object sender, Themes e)
        {
            // Unlike the load calls, this one is given the new theme carried by the event, for
            // example Themes.DarkBlack, together with both paths.
            resource = ResourceHelper.GetResourceOnSelectedThemeChange(e, defaultThemeScalingResouce, darkThemeScalingResource);
            Singleton<ScalingResourceManager>.Instance.NotifyPropertyChanged();
        }

        public double HeightOfAppContentPresenter
        {
            get
            {
                return Convert.ToDouble(this.resource["HeightOfAppContentPresenterTheme"]);
            }
        }

        public double HeightWidthOfCheckBox
        {
            get
            {
                return Convert.ToDouble(this.resource["HeightWidthOfCheckBoxTheme"]);
            }
        }

        public double HeightOfCheckMark
        {
            get
            {
                return Convert.ToDouble(this.resource["HeightOfCheckMarkTheme"]);
            }
        }

        public double WidthOfCheckMark
        {
            get
            {
                return Convert.ToDouble(this.resource["WidthOfCheckMarkTheme"]);
            }
        }

        public double HeightOfIntermediateStateRect
        {
            get
            {
                return Convert.ToDouble(this.resource["HeightOfIntermediateStateRectTheme"]);
            }
        }

        public double StrokeThicknessOfCheckMark
        {
            get
            {
                return Convert.ToDouble(this.resource["StrokeThicknessOfCheckMarkTheme"]);
            }
        }

        public double DeviceToolBoxListItemWidth
        {
            get
            {
                return Convert.ToDouble(this.resource["DeviceToolBoxListItemWidth"]);
            }
        }
        public double DeviceToolBoxListItemCornerRadius
        {
            get
            {
                return Convert.ToDouble(this.resource["DeviceToolBoxListItemCornerRadius"]);
            }
        }
        public Thickness ToolboxListBoxPadding
        {
            get
            {
                // Only the right side comes from the dictionary. Convert.ToInt32 rounds it to the
                // nearest whole number with ties to even, so 7.6 gives Thickness(6, 4, 8, 4) and
                // 2.5 gives a right padding of 2.
                return new Thickness(6, 4, Convert.ToInt32(this.resource["ToolBoxListItemRightPadding"]), 4);
            }
        }
        public Thickness MargingForCheckMark
        {
            get
            {
                // The left margin is rounded to an int as in ToolboxListBoxPadding, while the
                // bottom is fixed at 1.329 for every theme; for example, 3.4 gives Thickness(3, 0,
                // 0, 1.329).
                return new Thickness(Convert.ToInt32(this.resource["LeftMargingForCheckMark"]), 0, 0, 1.329);
            }
        }

        public double CornerRadiusForButton
        {
            get
            {
                return Convert.ToDouble(this.resource["CornerRadiusForButton"]);
            }
        }
        public Thickness BorderThicknessForTab
        {
            get
            {
                // One key feeds the left, top and right sides, rounded to an int, and the bottom
                // is always 0, so a value of 1 gives Thickness(1, 1, 1, 0).
                return new Thickness(Convert.ToInt32(this.resource["BorderThicknessForTab"]), Convert.ToInt32(this.resource["BorderThicknessForTab"]), Convert.ToInt32(this.resource["BorderThicknessForTab"]), 0.0);
            }
        }

        public double DeviceImageListItemHeight
        {
            get
            {
                return Convert.ToDouble(this.resource["DeviceImageListItemHeight"]);
            }
        }
        public Thickness BorderThicknessForGridRowInOccupancySetting
        {
            get
            {
                // A single value becomes a uniform Thickness on all four sides; for example, 0.5
                // gives Thickness(0.5).
                return new Thickness(Convert.ToDouble(this.resource["BorderThicknessForGridRowInOccupancySetting"]));
            }
        }

        public double BorderForButton
        {
            get
            {
                return Convert.ToDouble(this.resource["BorderForButton"]);
            }
        }
        public double ScrollbarWidth
        {
            get
            {
                return Convert.ToDouble(this.resource["ScrollbarWidth"]);
            }
        }

        public Thickness BorderThicknessForLeftPanelInWizardView
        {
            get
            {
                // This reads the key BorderThicknessForWizardView, which is not named after the
                // property.
                return new Thickness(Convert.ToDouble(this.resource["BorderThicknessForWizardView"]));
            }
        }

        /// <summary>
        /// New scaling resources
        /// </summary>
        public Thickness BorderThicknessForTabControl
        {
            get
            {
                return new Thickness(Convert.ToDouble(this.resource["BorderThicknessForTabControl"]));
            }
        }

        public Thickness BorderThicknessTextBoxForExceptionDialog
        {
            get
            {
                return new Thickness(Convert.ToDouble(this.resource["BorderThicknessTextBoxForExceptionDialog"]));
            }
        }

        public FontWeight FontWeightForPopup
        {
            get
            {
                // This is a direct cast, so the entry must be a FontWeight. A missing entry or one
                // of another type throws instead of falling back the way the Convert-based getters
                // do.
                return (FontWeight)resource["FontWeightForPopup"];
            }
        }
        public double ComboboxToggleButtonHeight
        {
            get
            {
                return Convert.ToDouble(this.resource["ComboboxToggleButtonHeightTheme"]);
            }
        }
        public double ComboboxToggleButtonWidth
        {
            get
            {
                return Convert.ToDouble(this.resource["ComboboxToggleButtonWidthTheme"]);
            }
        }

        public ImageSource TimeoutPeriodIconSource
        {
            get
            {
                // The as operator yields null instead of throwing when the entry is missing or is
                // not an ImageSource, so the binding receives null rather than an exception.
                var source = resource["TimeoutPeriodIconSource"] as ImageSource;

                return source;
            }
        }

        public ImageSource LeftDiagonalImgIconSource
        {
            get
            {
                var source = resource["LeftDiagonalImgIconSource"] as ImageSource;

                return source;
            }
        }

        public ImageSource RightDiagonalImgIconSource
        {
            get
            {
                var source = resource["RightDiagonalImgIconSource"] as ImageSource;

                return source;
            }
        }

        public ImageSource TopImgIconSource
        {
            get
            {
                var source = resource["TopImgIconSource"] as ImageSource;
                return source;
            }
        }
        public ImageSource DownImgIconSource
        {
            get
            {
                var source = resource["DownImgIconSource"] as ImageSource;

                return source;
            }
        }
        public ImageSource TickIconSource
        {
            get
            {
                var source = resource["TickIconSource"] as ImageSource;

                return source;
            }
        }

        public ImageSource LeftImgIconSource
        {
            get
            {
                var source = resource["LeftImgIconSource"] as ImageSource;
                return source;
            }
        }
        public ImageSource RightImgIconSource
        {
            get
            {
                var source = resource["RightImgIconSource"] as ImageSource;

                return source;
            }
        }

        public ImageSource ProcessorMountingGuideSource
        {
            get
            {
                var source = resource["ProcessorMountingGuideSource"] as ImageSource;
                return source;
            }
        }

        public ImageSource EditIconSource
        {
            get
            {
                var source = resource["EditIconSource"] as ImageSource;

                return source;
            }
        }
        public FontWeight TabItemDisabledFontWeight
        {
            get
            {
                return (FontWeight)resource["TabItemDisabledFontWeight"];
            }
        }
        public FontWeight TabItemMouseOverSelectedFontWeight
        {
            get
            {
                return (FontWeight)resource["TabItemMouseOverSelectedFontWeight"];
            }
        }

        public FontWeight SecondaryFontWeightForPopup
        {
            get
            {
                return (FontWeight)resource["SecondaryFontWeightForPopup"];
            }
        }

        public FontWeight ExceptionDetailsFontWeightForPopup
        {
            get
            {
                return (FontWeight)resource["ExceptionDetailsFontWeightForPopup"];
            }
        }
        public Thickness BorderThickness
        {
            get
            {
                return new Thickness(Convert.ToDouble(this.resource["BorderThicknessTheme"]));
            }
        }

        public Thickness BorderThicknessForValueRevertingTextBoxCombobox
        {
            get
            {
                return new Thickness(Convert.ToDouble(this.resource["BorderThicknessForValueRevertingTextBoxCombobox"]));
            }
        }
        public Thickness BorderThicknessForToolTip
        {
            get
            {
                return new Thickness(Convert.ToDouble(this.resource["BorderThicknessForToolTip"]));
            }
        }
        public Thickness BorderThicknessForTextBox
        {
            get
            {
                return new Thickness(Convert.ToDouble(this.resource["BorderThicknessForTextBox"]));
            }
        }
        public double TextBoxCornerRadius
        {
            get
            {
                return Convert.ToDouble(this.resource["TextBoxCornerRadius"]);
            }
        }
        public double ComboBoxCornerRadius
        {
            get
            {
                return Convert.ToDouble(this.resource["ComboBoxCornerRadius"]);
            }
        }
        public Thickness SelectedTextBoxBorderThickness
        {
            get
            {
                return new Thickness(Convert.ToDouble(this.resource["SelectedTextBoxBorderThickness"]));
            }
        }
        public Thickness GridBorderThickness
        {
            get
            {
                return new Thickness(Convert.ToDouble(this.resource["GridBorderThicknessTheme"]));
            }
        }
        public double LocationExpandCollapseLineThickness
        {
            get
            {
                return (double)this.resource["LocationExpandCollapseLineThickness"];
            }
        }
        public double DeviceEquipmentHorizontalSeparatorHeight
        {
            get
            {
                return (double)this.resource["DeviceEquipmentHorizontalSeparatorHeight"];
            }
        }
        public double GridHorizontalLineHeight
        {
            get
            {
                return (double)this.resource["GridHorizontalLineHeight"];
            }
        }
        public double ToolboxListboxTextImageColumnSpan
        {
            get
            {
                return Convert.ToDouble(this.resource["ToolboxListboxTextImageColumnSpan"]);
            }
        }
        public Thickness ToolboxListBoxImageMargin
        {
            get
            {
                // One key sets both the top and right margins, rounded to an int, with left and
                // bottom at 0; a value of 4 gives Thickness(0, 4, 4, 0).
                return new Thickness(0, Convert.ToInt32(this.resource["ToolboxListboxImageMargin"]), Convert.ToInt32(this.resource["ToolboxListboxImageMargin"]), 0);
            }
        }
        public string ToolboxListBoxImageAlignment
        {
            get
            {
                // Convert.ToString returns the entry's text form, so a non-string entry is
                // formatted rather than rejected.
                return Convert.ToString(this.resource["ToolboxListBoxImageAlignment"]);
            }
        }
        public double SeparatorLineWidth
        {
            get
            {
                return (double)this.resource["SeparatorLineWidth"];
            }
        }
        public string AdornerErrorTemplateVisibilty
        {
            get
            {
                return Convert.ToString(this.resource["AdornerErrorTemplateVisibilty"]);
            }
        }
        public string ExclaimationContentPresenterVisibilty
        {
            get
            {
                return Convert.ToString(this.resource["ExclaimationContentPresenterVisibilty"]);
            }
        }
        public int FirmwareUpgradePopupWidth
        {
            get
            {
                // Convert.ToInt32 rounds a fractional entry with ties to even, so 420.5 gives 420.
                return Convert.ToInt32(this.resource["FirmwareUpgradePopupWidth"]);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName = "")
        {
            // Every caller passes no name, so the empty default is what lets one call refresh
            // every binding on this object.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
