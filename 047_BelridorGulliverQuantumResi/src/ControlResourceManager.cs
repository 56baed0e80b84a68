/*
 * Exposes the residential module's control styles and templates as properties that views bind to,
 * each read by key from the single theme dictionary held in resource. ResourceHelper builds that
 * dictionary from one of two XAML paths, dark or default. It is replaced as a whole in three
 * cases: at construction, when ThemeManager reports a new theme, and when a RefreshedThemeEvent
 * arrives after ConfigureEventSubscriptions has run. Each replacement raises one PropertyChanged
 * without a property name, and the getters cache nothing, so every binding that reads again gets
 * the object from the current dictionary.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;


namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// The constructor is private, so no code outside the class can create instances; the handlers
    /// raise notifications through Singleton&lt;ControlResourceManager&gt;.Instance.
    /// </summary>
    public class ControlResourceManager : Singleton<ControlResourceManager>, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Current theme dictionary, indexed on every getter call. It is reassigned, never edited
        /// in place, so code holding the old reference keeps the previous theme's objects.
        /// </summary>
        public ResourceDictionary resource;

        /// <summary>
        /// Paths are relative to this assembly; ResourceHelper prefixes them with the assembly name
        /// and ";component/", so the dark path becomes "&lt;assembly
        /// name&gt;;component/Resources/DarkBlackTheme/ControlResources.xaml". Both files must
        /// define every key the getters ask for.
        /// </summary>
        private const string darkThemeBrushResource = "Resources/DarkBlackTheme/ControlResources.xaml";
        private const string defaultThemeBrushResouce = "Resources/DefaultTheme/ControlResources.xaml";

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the first dictionary from the theme ResourceHelper currently holds and hooks the
        /// static ThemeManager event so later switches replace it; that static subscription keeps
        /// this instance reachable for the application's lifetime.
        /// </summary>
        private ControlResourceManager()
        {
            ThemeManager.SelectedThemeChanged += new System.EventHandler<Belridor.Gulliver.CommonWpfControls.Themes>(OnSelectedThemeChanged);
            resource = ResourceHelper.GetResourceOnLoad(defaultThemeBrushResouce, darkThemeBrushResource);
            NotifyPropertyChanged("");
        }
        /// <summary>
        /// Must be called explicitly. Until it runs, the refresh ResourceHelper publishes after
        /// login does not reach this manager, and only construction and ThemeManager switches set
        /// the dictionary.
        /// </summary>
        public void ConfigureEventSubscriptions()
        {
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent(this, OnThemeRefreshed, UICommunicationType.RefreshedThemeEvent);
        }

        /// <summary>
        /// Reloads through GetResourceOnLoad, which picks dark or default from
        /// ResourceHelper.theme; that field is updated at login just before this event is
        /// published, so the reload follows the theme in effect at login.
        /// </summary>
        private void OnThemeRefreshed(UICommunicationEventArgs obj)
        {
            resource = ResourceHelper.GetResourceOnLoad(defaultThemeBrushResouce, darkThemeBrushResource);
            Singleton<ControlResourceManager>.Instance.NotifyPropertyChanged("");
        }

        /// <summary>
        /// Uses the theme carried by the event, not ResourceHelper.theme, which this path leaves
        /// unchanged; e equal to Themes.Dark loads the DarkBlackTheme file and any other value
        /// loads the default file.
        /// </summary>
        private void OnSelectedThemeChanged(object sender, Gulliver.CommonWpfControls.Themes e)
        {
            resource = ResourceHelper.GetResourceOnSelectedThemeChange(e, defaultThemeBrushResouce, darkThemeBrushResource);
            Singleton<ControlResourceManager>.Instance.NotifyPropertyChanged("");
        }
        #endregion

        #region Properties

        /// <summary>
        /// Getters return null instead of throwing when their key is absent from the active
        /// dictionary or holds another type, because the indexer yields null for a missing key and
        /// the as cast yields null on a mismatch.
        /// </summary>
        public Style DeviceButtonDropdownStyle
        {
            get
            {
                return (resource["DeviceButtonDropdownStyle"] as Style);
            }
        }

        public Style DeviceLocationItemStyle
        {
            get
            {
                return (resource["DeviceLocationItemStyle"] as Style);
            }
        }

        public Style EquipmentLocationItemStyle
        {
            get
            {
                return (resource["EquipmentLocationItemStyle"] as Style);
            }
        }

        public ControlTemplate ExpandCollapseToggleTemplate
        {
            get
            {
                return (resource["ExpandCollapseToggleTemplate"] as ControlTemplate);
            }
        }

        /// <summary>
        /// The key carries a Theme suffix that the property name lacks; renaming either side alone
        /// makes the lookup return null with no error.
        /// </summary>
        public Style ProjectNameTextBoxStyle
        {
            get { return (resource["ProjectNameTextBoxStyleTheme"] as Style); }
        }
        public Style ProjectWizardProjectNameTextBoxStyle
        {
            get
            {
                return (resource["ProjectWizardProjectNameTextBoxStyleTheme"] as Style);
            }
        }

        public Style SeperatorProjectNameTextBoxStyle
        {
            get
            {
                return (resource["SeperatorProjectNameTextBoxStyleTheme"] as Style);
            }
        }

        public Style DeviceLinkListBoxItemStyle
        {
            get
            {
                return (resource["DeviceLinkListBoxItemStyleTheme"] as Style);
            }
        }

        public ControlTemplate ToggleButtonNormalControlTemplate
        {
            get
            {
                return (resource["ToggleButtonNormalControlTemplateTheme"] as ControlTemplate);
            }
        }

        public ControlTemplate NormalButtonControlTemplate
        {
            get
            {
                return (resource["NormalButtonControlTemplateTheme"] as ControlTemplate);
            }
        }

        public ControlTemplate RecommendedButtonControlTemplate
        {
            get
            {
                return (resource["RecommendedButtonControlTemplateTheme"] as ControlTemplate);
            }
        }

        public ControlTemplate GrayishButtonControlTemplate
        {
            get
            {
                return (resource["GrayishButtonControlTemplateTheme"] as ControlTemplate);
            }
        }

        public ControlTemplate ListBoxItemControlTemplate
        {
            get
            {
                return (resource["ListBoxItemControlTemplateTheme"] as ControlTemplate);
            }
        }

        public ControlTemplate ListboxControlTemplate
        {
            get
            {
                return (resource["ListboxControlTemplateTheme"] as ControlTemplate);
            }
        }

        public Style Border1IconStyle
        {
            get
            {
                return (resource["Border1IconStyle"] as Style);
            }
        }

        public Style Border2IconStyle
        {
            get
            {
                return (resource["Border2IconStyle"] as Style);
            }
        }

        public Style MainApplicationTabItemStyle
        {
            get
            {
                return (resource["MainApplicationTabItemStyle"] as Style);
            }
        }

        public Style ScrollBarThumbStyle
        {
            get
            {
                return (resource["ScrollBarThumbStyle"] as Style);
            }
        }

        public ControlTemplate ScrollBarControlTemplate
        {
            get
            {
                return (resource["ScrollBarControlTemplate"] as ControlTemplate);
            }
        }

        public Style ScrollBarButtonStyle
        {
            get
            {
                return (resource["ScrollBarButtonStyle"] as Style);
            }
        }

        public ControlTemplate TreeViewItemStyleLocationControlTemplate
        {
            get
            {
                return (resource["TreeViewItemStyleLocationControlTemplate"] as ControlTemplate);
            }
        }

        public ControlTemplate TabItemTemplate
        {
            get
            {
                return (resource["TabItemTemplate"] as ControlTemplate);
            }
        }

        public ControlTemplate ApplicationMainTabItemTemplate
        {
            get
            {
                return (resource["ApplicationMainTabItemTemplate"] as ControlTemplate);
            }
        }

        public Style TabItemHeaderTextStyle
        {
            get
            {
                return (resource["TabItemHeaderTextStyle"] as Style);
            }
        }

        public ControlTemplate ExceptionToggleButtonTemplate
        {
            get
            {
                return (resource["ExceptionToggleButtonTemplate"] as ControlTemplate);
            }
        }

        public Style HighlightRectForEngravingIconStyle
        {
            get
            {
                return (resource["HighlightRectForEngravingIconStyle"] as Style);
            }
        }

        public Style AnimatedToggleButton
        {
            get
            {
                return (resource["AnimatedToggleButtonStyle"] as Style);
            }
        }

        /// <summary>
        /// WindowIcon is looked up as a ControlTemplate, not an image, so the XAML under that key
        /// must define a ControlTemplate or this returns null.
        /// </summary>
        public ControlTemplate WindowIcon
        {
            get
            {
                return (resource["WindowIcon"] as ControlTemplate);
            }
        }

        public ControlTemplate DefaultTextBoxTemplate
        {
            get { return (resource["DefaultTextBoxTemplate"] as ControlTemplate); }
        }

        public ControlTemplate TimeClockTreeViewToggleButtonControlTemplate
        {
            get { return (resource["TimeClockTreeViewToggleButtonControlTemplate"] as ControlTemplate); }
        }

        public ControlTemplate TimeClockEventToggleButtonControlTemplate
        {
            get { return (resource["TimeClockEventToggleButtonControlTemplate"] as ControlTemplate); }
        }

        public ControlTemplate TimeClockToggleButtonControlTemplate
        {
            get { return (resource["TimeClockToggleButtonControlTemplate"] as ControlTemplate); }
        }
        public ControlTemplate ExpanderUpDownWithHeaderTemplate
        {
            get { return (resource["ExpanderUpDownWithHeaderTemplate"] as ControlTemplate); }
        }
        public ControlTemplate BubbleContentControlTemplate
        {
            get { return (resource["BubbleContentControlTemplate"] as ControlTemplate); }
        }

        public ControlTemplate FloorPlanModeSelectorToggleButtonTemplate
        {
            get { return (resource["FloorPlanModeSelectorToggleButtonTemplate"] as ControlTemplate); }
        }

        public ControlTemplate FloorPlanModeSelectorSplitButtonTemplate
        {
            get { return (resource["FloorPlanModeSelectorSplitButtonTemplate"] as ControlTemplate); }
        }

        public ControlTemplate AnimatedExpanderButtonTemplate
        {
            get { return (resource["AnimatedExpanderButtonTemplate"] as ControlTemplate); }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised only by the reload paths of this class, always without a property name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public helper methods

        /// <summary>
        /// Private, so only this class raises PropertyChanged; the null check skips raising when
        /// nothing has subscribed.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
