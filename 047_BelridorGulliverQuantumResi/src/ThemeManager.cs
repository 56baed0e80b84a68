/*
 * Holds the application-wide theme choice, decides which theme applies in the current application
 * view and saves it per user through UserPreferenceProvider. The stored preference applies outside
 * Project view, or inside it when the canvas feature flag is on; otherwise ClassicGreen is used
 * and nothing is saved. Assigning a different SelectedTheme raises SelectedThemeChanging and
 * SelectedThemeChanged, resets the floor-plan cursors, publishes a webview event and saves the
 * choice. ConfigureEvents must run before ContentViewLoaded can re-evaluate the theme, and Cleanup
 * removes that subscription.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.FloorPlan.Drawing.Providers;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;

namespace Belridor.Gulliver.QuantumResi
{
    public static class ThemeManager
    {
        public static event EventHandler<Themes> SelectedThemeChanged;
        public static event EventHandler<Themes> SelectedThemeChanging;

        /// <summary>
        /// This caches the last assigned theme. The setter compares against it, and the getter
        /// overwrites it with a fresh evaluation.
        /// </summary>
        static Themes selectedTheme;

        private const Themes defaultClassicGreenTheme = Themes.ClassicGreen;
        private const Themes defaultDarkTheme = Themes.DarkBlack;
        /// <summary>
        /// This starts at Exploration, so the stored user preference applies until a content view
        /// reports a different view.
        /// </summary>
        private static PreferenceEnumerations.ApplicationView currentApplicationView = PreferenceEnumerations.ApplicationView.Exploration;

        public static bool IsThemeSupportedForCanvasViewEnabled
        {
            get
            {
                return FeatureFlagType.IsColorualCanvasViewEnabled.IsFeatureFlagEnabled();
            }
        }

        public static bool IsThemeInitialized { get; set; }

        public static Themes SelectedTheme
        {
            get
            {
                // Every read re-evaluates the theme and, through GetSelectedTheme, may save it, so
                // reading this property can write the settings file.
                selectedTheme = GetSelectedTheme();
                return selectedTheme;
            }

            set
            {
                // The comparison is against the cached field, so assigning the theme already held
                // raises no events and saves nothing.
                if (selectedTheme != value)
                {
                    //Publish event that the selected theme going to be changed
                    SelectedThemeChanging?.Invoke(null, selectedTheme);
                    // Changing handlers receive the old theme and Changed handlers receive the new
                    // one, because the field is updated between the two calls.
                    selectedTheme = value;
                    //Publish event that the selected theme is changed                     
                    SelectedThemeChanged?.Invoke(null, selectedTheme);
                    Singleton<ShapeHandlerCursorProvider>.Instance.ResetFloorPlanCanvasCursors();
                    // This publishes only when IsThemeInitialized is true and ConfigureEvents has
                    // run. Because the flag is set after this block, the first change publishes no
                    // webview event.
                    PublishWbViewThemeChangedEvent(selectedTheme);
                    SetThemeSettingForUser(selectedTheme);
                }

                //Lock to make sure that themechanging plugin is loaded properly
                IsThemeInitialized = true;
            }
        }

        public static IThemeResources GetTheme()
        {
            // The getter evaluates the theme again, so GetSelectedTheme runs twice on each call.
            SelectedTheme = GetSelectedTheme();
            if (SelectedTheme == Themes.DarkBlack)
            {
                return new DarkBlackTheme();
            }
            else
            {
                return new DefaultTheme();
            }
        }

        static IUIEventMessenger eventMessenger;

        public static void ConfigureEvents()
        {
            eventMessenger = Singleton<ServiceLocator>.Instance.GetEventMessenger();
            // A static class has no instance, so its Type serves as the subscriber key; Cleanup
            // unsubscribes with the same key.
            eventMessenger.SubscribeToUICommunicationEvent(typeof(ThemeManager), OnContentViewLoaded, QuantumResiUICommunicationType.ContentViewLoaded);
        }

        public static DialogStyle GetStyleForWizard(string key)
        {
            DialogStyle style = CreateDefaultStyleForWizard();
            // The match is exact and case-sensitive; any other key, including null, keeps the
            // title bar.
            if (key == "ProjectWizard")
                style.ShowTitleBar = false;
            return style;
        }

        public static Themes GetSelectedTheme()
        {
            Themes selectedTheme = Themes.ClassicGreen;
            // For example, in Project view with the flag off, the preference is skipped and
            // ClassicGreen is returned, and SetThemeSettingForUser then skips saving under the
            // same condition.
            if (currentApplicationView != PreferenceEnumerations.ApplicationView.Project
                || IsThemeSupportedForCanvasViewEnabled)
            {
                selectedTheme = SetThemeForUser();
            }

            SetThemeSettingForUser(selectedTheme);
            return selectedTheme;
        }

        private static Themes SetThemeForUser()
        {
            Themes selectedTheme = Themes.ClassicGreen;
            UserPreferenceData themeSettings = UserPreferenceProvider.Instance.GetUserPreferenceDataForUser();
            if (themeSettings != null)
            {
                // Parsing is case-sensitive here, so a missing record, a null value or a stored
                // "darkblack" all fall back to ClassicGreen.
                bool canParse = Enum.TryParse(themeSettings.SelectedTheme, out Themes selectedValue);
                if (canParse)
                {
                    selectedTheme = selectedValue;
                }
            }
            return selectedTheme;
        }

        public static void SetUserSelectedTheme()
        {
            // Forcing Exploration first makes the stored preference apply even if the last content
            // view was Project view.
            currentApplicationView = PreferenceEnumerations.ApplicationView.Exploration;
            SelectedTheme = SetThemeForUser();
        }

        private static DialogStyle CreateDefaultStyleForWizard()
        {
            return new DialogStyle { ShowTitleBar = true };
        }

        private static void OnContentViewLoaded(UICommunicationEventArgs obj)
        {
            // The view is updated before the theme is re-evaluated, so entering Project view with
            // the flag off switches back to ClassicGreen through the setter and raises its events.
            currentApplicationView = ApplicationViewModel.Instance.CurrentApplicationView;
            SelectedTheme = GetSelectedTheme();
        }

        private static void SetThemeSettingForUser(Themes selectedTheme)
        {
            if (currentApplicationView != PreferenceEnumerations.ApplicationView.Project
                || IsThemeSupportedForCanvasViewEnabled)
            {
                UserPreferenceProvider.Instance.SetThemeSettingForCurrentUser(selectedTheme.ToString());
            }
        }

        private static void PublishWbViewThemeChangedEvent(Themes selectedTheme)
        {
            //Publish event for theme change so that wbview color can be set.
            if (IsThemeInitialized && eventMessenger != null)
            {
                UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext.Application, UICommunicationType.WebviewThemeChange, selectedTheme);
                eventMessenger.PublishUICommunicationEvent(args);
            }
        }

        public static void Cleanup()
        {
            if (eventMessenger != null)
            {
                eventMessenger.UnsubscribeToUICommunicationEvent(typeof(ThemeManager), QuantumResiUICommunicationType.ContentViewLoaded);
                eventMessenger = null;
            }
        }
    }
}
