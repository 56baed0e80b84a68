/*
 * Lists the resource dictionary paths that make up the classic theme, which ThemeManager.GetTheme
 * returns for every selected theme other than Themes.DarkBlack. Five files come from the theme's
 * own folder, and six are shared paths identical to DarkBlackTheme's.
 */
using System.Collections.Generic;
using System.IO;

namespace Belridor.Gulliver.QuantumResi
{
    public class DefaultTheme : IThemeResources
    {
        /// <summary>
        /// Path.Combine keeps the folder's trailing '/', so this yields
        /// Resources/DefaultTheme/BrushResources.xaml. The const used here is available even though
        /// it is declared further down.
        /// </summary>
        private readonly string brushResourceDictionaryName = Path.Combine(DefaultThemePath, "BrushResources.xaml");
        private readonly string textResourceDictionaryName = Path.Combine(DefaultThemePath, "TextResources.xaml");
        private readonly string iconResourceDictionaryName = Path.Combine(DefaultThemePath, "IconResources.xaml");
        private readonly string controlResourceDictionaryName = Path.Combine(DefaultThemePath, "ControlResources.xaml");

        private readonly string scalingResourceDictionaryName = Path.Combine(DefaultThemePath, "ScalingResources.xaml");

        private const string DefaultThemePath = "Resources/DefaultTheme/";
        /// <summary>
        /// These shared files sit outside any theme folder, and the same strings appear in
        /// DarkBlackTheme.
        /// </summary>
        private const string converterResourceDictionaryName = "Resources/ConverterResources.xaml";
        private const string projectsettingResourceDictionaryName = "Resources/ProjectSettingsResources.xaml";
        private const string reportResourceDictionaryName = @"Resources/ReportResources.xaml";
        private const string assignableObjecttreeviewResourceDictionaryName = @"Programming/AssignableObjectTreeViewResources.xaml";
        private const string presetResourceDictionaryName = @"Common/PresetAssignmentTreeAndGrid/PresetAssignmentGrid/Resources.xaml";
        private const string switchlegResourceDictionaryName = @"Design/Loads/SwitchLegsView/LoadResources.xaml";


        public List<string> GetResources()
        {
            // Each call returns a fresh list of eleven entries. Here the scaling dictionary comes
            // fourth, ahead of the converter and control dictionaries, unlike in DarkBlackTheme.
            return new List<string>
            {
                brushResourceDictionaryName, 
                textResourceDictionaryName, 
                iconResourceDictionaryName, 
                scalingResourceDictionaryName,
                converterResourceDictionaryName, 
                controlResourceDictionaryName, 
                projectsettingResourceDictionaryName, 
                reportResourceDictionaryName, 
                assignableObjecttreeviewResourceDictionaryName , 
                presetResourceDictionaryName, 
                switchlegResourceDictionaryName
            };
        }
    }
}
