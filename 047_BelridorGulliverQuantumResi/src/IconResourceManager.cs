/*
 * Exposes the residential module's icons as bindable properties read by key from one theme
 * dictionary. The dictionary goes through the same cycle as in the control resource manager:
 * ResourceHelper builds it from the dark or default icon file at construction, after a
 * ThemeManager theme switch, and on a RefreshedThemeEvent once ConfigureEventSubscriptions has
 * run. Each rebuild raises one PropertyChanged without a property name. Vector icons are returned
 * as the Viewbox, Grid or Canvas elements stored in the dictionary. The floor-plan mode selector
 * icons are stored as Image elements, and only their Source is exposed.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi
{
    public class IconResourceManager : Singleton<IconResourceManager>, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Replaced as a whole on each reload; the helper builds a new dictionary each time, so
        /// elements returned after a reload are new objects, not the ones handed out before.
        /// </summary>
        public ResourceDictionary resource;
        /// <summary>
        /// Icon files for each theme, relative to this assembly; both must contain every key below,
        /// with the element type each getter casts to.
        /// </summary>
        private const string darkThemeBrushResource = "Resources/DarkBlackTheme/IconResources.xaml";
        private const string defaultThemeBrushResouce = "Resources/DefaultTheme/IconResources.xaml";
        #endregion

        #region Constructors

        /// <summary>
        /// Builds the first dictionary from the theme ResourceHelper holds and hooks the static
        /// ThemeManager event, which keeps this instance reachable for the application's lifetime.
        /// </summary>
        private IconResourceManager()
        {
            ThemeManager.SelectedThemeChanged += new System.EventHandler<Belridor.Gulliver.CommonWpfControls.Themes>(OnSelectedThemeChanged);
            resource = ResourceHelper.GetResourceOnLoad(defaultThemeBrushResouce, darkThemeBrushResource);
            NotifyPropertyChanged("");
        }

        /// <summary>
        /// Must be called explicitly to receive the RefreshedThemeEvent that ResourceHelper
        /// publishes after login; without it the icons stay on the construction-time theme, though
        /// ThemeManager switches still apply.
        /// </summary>
        public void ConfigureEventSubscriptions()
        {
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent(this, OnThemeRefreshed, UICommunicationType.RefreshedThemeEvent);
        }

        private void OnThemeRefreshed(UICommunicationEventArgs obj)
        {
            resource = ResourceHelper.GetResourceOnLoad(defaultThemeBrushResouce, darkThemeBrushResource);
            Singleton<IconResourceManager>.Instance.NotifyPropertyChanged("");
        }

        /// <summary>
        /// Takes the theme from the event itself: Themes.Dark selects the DarkBlackTheme icon file
        /// and any other value the default one.
        /// </summary>
        private void OnSelectedThemeChanged(object sender, Gulliver.CommonWpfControls.Themes e)
        {
            resource = ResourceHelper.GetResourceOnSelectedThemeChange(e, defaultThemeBrushResouce, darkThemeBrushResource);
            Singleton<IconResourceManager>.Instance.NotifyPropertyChanged("");
        }
        #endregion

        #region Properties
        /// <summary>
        /// Element getters return null when the key is missing or holds a different element type,
        /// since both the indexer and the as cast yield null.
        /// </summary>
        public Viewbox ApplicationBackgroundFill
        {
            get { return (resource["ApplicationBackgroundFillTheme"] as Viewbox); }
        }

        public Viewbox ExpandViewLocationIcon
        {
            get { return (resource["ExpandViewLocationIcon"] as Viewbox); }
        }

        /// <summary>
        /// The key differs from the property name by its IconTheme suffix and must match the XAML
        /// key exactly.
        /// </summary>
        public Grid ComboBoxCollapsedToggelButton
        {
            get { return (resource["ComboBoxCollapsedToggelButtonIconTheme"] as Grid); }
        }

        public Viewbox DownIcon
        {
            get { return (resource["DownIconTheme"] as Viewbox);}
        }

        public Grid ComboBoxExpandedToggelButton
        {
            get { return (resource["ComboBoxExpandedToggelButtonIconTheme"] as Grid); }
        }

        /// <summary>
        /// Unlike most keys here, RestoreIcon has no Theme suffix, and its element must be a
        /// Canvas.
        /// </summary>
        public Canvas RestoreIcon
        {
            get { return (resource["RestoreIcon"] as Canvas); }
        }

        public Viewbox QuestionInCircleIcon
        {
            get { return (resource["QuestionInCircleIconTheme"] as Viewbox); }
        }

        public Viewbox MainTabControlStarburstIcon
        {
            get { return (resource["MainTabControlStarburstIcon"] as Viewbox); }
        }

        public Viewbox TitleBarStarburst
        {
            get { return (resource["TitleBarStarburstTheme"] as Viewbox); }
        }

        public Viewbox WhiteQuestionMarkCircleIcon
        {
            get { return (resource["WhiteQuestionMarkCircleIconTheme"] as Viewbox); }
        }

        public Viewbox TenzingCheckmark
        {
            get { return (resource["TenzingCheckmarkTheme"] as Viewbox); }
        }

        public Viewbox TenzingInfoIcon
        {
            get { return (resource["TenzingInfoIconTheme"] as Viewbox); }
        }
        public Viewbox TenzingWarningIcon
        {
            get { return (resource["TenzingWarningIconTheme"] as Viewbox); }
        }
        public Viewbox TenzingErrorIcon
        {
            get { return (resource["TenzingErrorIconTheme"] as Viewbox); }
        }

        /// <summary>
        /// Image-based getters require the key to exist and hold an Image in the active file;
        /// otherwise the as cast yields null and reading Source throws NullReferenceException
        /// instead of returning null. Each mode has a plain and a Hover key, and both theme files
        /// need both.
        /// </summary>
        public ImageSource FloorPlanModeSelectorPointerIcon
        {
            get { return ((resource["FloorPlanModeSelectorPointerIcon"] as Image).Source); }
        }

        public ImageSource FloorPlanModeSelectorPointerHoverIcon
        {
            get { return ((resource["FloorPlanModeSelectorPointerHoverIcon"] as Image).Source); }
        }

        public ImageSource FloorPlanModeSelectorAreaRectangleIcon
        {
            get { return ((resource["FloorPlanModeSelectorAreaRectangleIcon"] as Image).Source); }
        }

        public ImageSource FloorPlanModeSelectorAreaRectangleHoverIcon
        {
            get { return ((resource["FloorPlanModeSelectorAreaRectangleHoverIcon"] as Image).Source); }
        }

        public ImageSource FloorPlanModeSelectorAreaEllipseIcon
        {
            get { return ((resource["FloorPlanModeSelectorAreaEllipseIcon"] as Image).Source); }
        }

        public ImageSource FloorPlanModeSelectorAreaEllipseHoverIcon
        {
            get { return ((resource["FloorPlanModeSelectorAreaEllipseHoverIcon"] as Image).Source); }
        }

        public ImageSource FloorPlanModeSelectorAreaPolygonIcon
        {
            get { return ((resource["FloorPlanModeSelectorAreaPolygonIcon"] as Image).Source); }
        }

        public ImageSource FloorPlanModeSelectorAreaPolygonHoverIcon
        {
            get { return ((resource["FloorPlanModeSelectorAreaPolygonHoverIcon"] as Image).Source); }
        }

        public ImageSource FloorPlanModeSelectorZoneIcon
        {
            get { return ((resource["FloorPlanModeSelectorZoneIcon"] as Image).Source); }
        }

        public ImageSource FloorPlanModeSelectorZoneHoverIcon
        {
            get { return ((resource["FloorPlanModeSelectorZoneHoverIcon"] as Image).Source); }
        }

        public ImageSource FloorPlanModeSelectorDaylightIcon
        {
            get { return ((resource["FloorPlanModeSelectorDaylightIcon"] as Image).Source); }
        }

        public ImageSource FloorPlanModeSelectorDaylightHoverIcon
        {
            get { return ((resource["FloorPlanModeSelectorDaylightHoverIcon"] as Image).Source); }
        }

        public ImageSource FloorPlanModeSelectorConnectIcon
        {
            get { return ((resource["FloorPlanModeSelectorConnectIcon"] as Image).Source); }
        }

        public ImageSource FloorPlanModeSelectorConnectHoverIcon
        {
            get { return ((resource["FloorPlanModeSelectorConnectHoverIcon"] as Image).Source); }
        }

        public ImageSource FloorPlanModeSelectorScaleIcon
        {
            get { return ((resource["FloorPlanModeSelectorScaleIcon"] as Image).Source); }
        }

        public ImageSource FloorPlanModeSelectorScaleHoverIcon
        {
            get { return ((resource["FloorPlanModeSelectorScaleHoverIcon"] as Image).Source); }
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised only by the reload paths in this class, always without a property name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public helper methods

        /// <summary>
        /// The null check skips raising when no handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
