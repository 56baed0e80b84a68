/*
 * Supplies the values the splash window shows: a localized version label followed by the display
 * version, a window width that grows for the French culture, and the package channel name. The
 * string reader and the label are resolved once, when the class is first used.
 */
using System.Numerics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.QuantumResi.Common;
using Unity;
using Newtonsoft.Json;

namespace Belridor.Gulliver.QuantumResi;
public partial class SplashScreen : Window
{
    private static readonly IBelridorI18NReaderInstance languageManager = VisualIdManager.GetManager().GetI18NManager();
    private const int versionStringId = 8764;
    private static readonly string versionString = languageManager.GetString(versionStringId);
    public string AssemblyVersion
    {
        get
        {
            return versionString + " " + QuantumResiUtilities.GetAppDisplayVersion();
        }
    }
    private const string FrenchCultureInfoName = "fr-FR";

    public double SplashScreenWidth
    {
        get
        {
            double splashScreenWidth = 498;
            // Only the exact culture name matches, so other French cultures keep the default
            // width.
            if (I18NManager.CurrentCulture.Name == FrenchCultureInfoName)
                splashScreenWidth = 565;
            return splashScreenWidth;
        }
    }

    public string ChannelName
    {
        get
        {
            return QuantumResiUtilities.GetChannelNameForMSIXPackages();
        }
    }

    public SplashScreen()
    {
        InitializeComponent();
    }
}
