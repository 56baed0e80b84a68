/*
 * Builds theme resource dictionaries for the resource managers and merges the active theme's
 * dictionaries into the application. A manager passes its default and dark XAML paths to
 * GetResourceOnLoad or GetResourceOnSelectedThemeChange. That call stores the paths in static
 * fields, then reads one of two properties that load a new dictionary from the stored path.
 * Initialize subscribes to the login event, whose handler refreshes the cached theme and publishes
 * RefreshedThemeEvent so the managers reload.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Reflection;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CommonWpfControls;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi
{
    public static class ResourceHelper
    {
        private static ResourceDictionary resource = null;
        private const string commonPathOfResourceFile = "pack://application:,,,/Belridor.Gulliver.QuantumResi;component/";
        /// <summary>
        /// Cached theme read by GetResourceOnLoad; set from ThemeManager at type initialization and
        /// on each successful login, but not on ThemeManager switches.
        /// </summary>
        public static Belridor.Gulliver.CommonWpfControls.Themes theme = ThemeManager.SelectedTheme;
        /// <summary>
        /// Shared by all callers; each Get method overwrites them just before reading a dictionary
        /// property, so the property loads the path passed to that same call.
        /// </summary>
        private static string defaultThemeBrushResouceName;
        private static string darkThemeBrushResourceName;
        private static IUIEventMessenger eventMessenger;

        /// <summary>
        /// Must run before login completes, or OnLoginSuccessful never fires and the managers get
        /// no RefreshedThemeEvent.
        /// </summary>
        public static void Initialize()
        {
            eventMessenger = ServiceLocator.Instance.GetEventMessenger();
            QuantumResiUICommunicationType loginCommunication = QuantumResiUICommunicationType.LoginSuccessful;
            eventMessenger.SubscribeToUICommunicationEvent(typeof(ResourceHelper), OnLoginSuccessful, (UICommunicationType)loginCommunication);
        }

        private static void OnLoginSuccessful(UICommunicationEventArgs obj)
        {
            // Updated before publishing so handlers calling GetResourceOnLoad read the theme in
            // effect at login.
            theme = ThemeManager.SelectedTheme;
            UICommunicationEventArgs nextArg = new UICommunicationEventArgs(UICommunicationType.RefreshedThemeEvent);
            eventMessenger?.PublishUICommunicationEvent(nextArg);
        }

        public static ResourceDictionary GetResourceOnLoad(string defaultThemeBrush, string darkThemeBrush)
        {
            SetThemeBrushResourceName(defaultThemeBrush, darkThemeBrush);
            if (theme == Themes.Dark)
            {
                resource = DarkThemeBrushResourceDictionary;
            }
            else
            {
                resource = DefaultThemeBrushResouceDictionary;
            }
            return resource;
        }

        public static ResourceDictionary GetResourceOnSelectedThemeChange(Belridor.Gulliver.CommonWpfControls.Themes themeType, string defaultThemeBrush, string darkThemeBrush)
        {
            SetThemeBrushResourceName(defaultThemeBrush, darkThemeBrush);
            if (themeType == Themes.Dark)
            {
                resource = DarkThemeBrushResourceDictionary;
            }
            else
            {
                resource = DefaultThemeBrushResouceDictionary;
            }
            return resource;
        }

        private static void SetThemeBrushResourceName(string defaultThemeBrush, string darkThemeBrush)
        {
            defaultThemeBrushResouceName = defaultThemeBrush;
            darkThemeBrushResourceName = darkThemeBrush;
        }

        #region Background color for the QR
        private static ResourceDictionary DarkThemeBrushResourceDictionary
        {

            get
            {
                // Setting Source loads the XAML; the relative URI joins the executing assembly's
                // name, ";component/" and the stored path. A new dictionary is built on every
                // read.
                return new ResourceDictionary()
                {
                    Source = new Uri(Assembly.GetExecutingAssembly().GetName().Name + ";component/" + darkThemeBrushResourceName, UriKind.Relative)
                };
            }
        }
        private static ResourceDictionary DefaultThemeBrushResouceDictionary
        {
            get
            {
                return new ResourceDictionary()
                {
                    Source = new Uri(Assembly.GetExecutingAssembly().GetName().Name + ";component/" + defaultThemeBrushResouceName, UriKind.Relative)
                };

            }
        }
        #endregion

        public static void AddResources()
        {
            if (!UtilityFunctions.IsInTestMode)
            {
                // Clears every merged dictionary of the application before adding the theme's;
                // among merged dictionaries a later one wins on repeated keys, so the order of
                // GetResources sets precedence.
                Application.Current.Resources.MergedDictionaries.Clear();

                foreach (string dictName in ThemeManager.GetTheme().GetResources())
                {
                    AddResourceDictionaryToMergedDictionary(dictName);
                }
            }
        }
                
        private static void AddResourceDictionaryToMergedDictionary(string dictName)
        {
            ResourceDictionary resourceDictionary = new ResourceDictionary();
            // The pack URI is fixed to the Belridor.Gulliver.QuantumResi assembly, so dictName must
            // be a path inside it.
            resourceDictionary.Source = new Uri(commonPathOfResourceFile + dictName, UriKind.RelativeOrAbsolute);
            Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
        }
    }
}
