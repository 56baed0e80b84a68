using System.Reflection;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Main;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>Help → Shortcuts: the shipped list's descriptions are string keys the program names.</summary>
public class ShortcutTests
{
    [Fact]
    public void EveryShortcutIsDescribedByTheCaptionTheProgramGivesItsAction()
    {
        // The resource ShortcutViewModel copies to the app data folder, read as GetApplicationShortcut reads it (its view
        // model is a WPF object, which does not load here): each description goes through I18NStringKey.FromObject.
        using var stream = typeof(MenuItemTypes).Assembly.GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Main.Shortcut.ShortcutKeyInformation.json")!;
        JToken shortcuts = JToken.Parse(new StreamReader(stream).ReadToEnd());
        var namedKeys = typeof(I18NStringKey).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(field => field.FieldType == typeof(I18NStringKey)).Select(field => (I18NStringKey)field.GetValue(null)!).ToHashSet();

        Assert.NotEmpty(shortcuts);
        foreach (JToken shortcut in shortcuts)
        {
            I18NStringKey key = I18NStringKey.FromObject(shortcut["DescriptionStringId"]);
            string gesture = shortcut["Key"]!.ToString();
            // A key the code names as I18NStringKey.<Name> (a canvas context-menu caption), or the caption id of the
            // main menu's entry that shows the same gesture.
            bool menuCaption = Enum.GetValues<MenuItemTypes>().Any(item => InputGestureTextAttribute.GetValue(item) == gesture
                && typeof(MenuItemTypes).GetField(item.ToString())!.GetCustomAttributes<I18NInformationAttribute>().Any(caption => caption.StringKey == key));
            Assert.True(namedKeys.Contains(key) || menuCaption, $"{gesture}: {key}");
        }
    }
}
