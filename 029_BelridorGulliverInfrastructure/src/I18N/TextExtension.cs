/*
 * Written from its caller (declared nowhere in the first commit): 047's My Projects import summary writes
 * {i18n:Text {x:Static I18NStringKeys.Name}} in its xaml, its i18n prefix naming this namespace and assembly
 * (the first commit's prefix named the xml namespace http://belridor.com/gulliver/infrastructure/i18n, which nothing
 * maps; an assembly attribute mapping it would name WPF's System.Xaml, which does not load where 029 runs without
 * WPF). The value is the localized text of the key, as I18NResourceManager gives it.
 */
using System.Windows.Markup;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>The reader's text for the key, as I18NResourceManager gives it, under the name the xaml writes.</summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class TextExtension : I18NResourceManager
    {
        public TextExtension(string key)
        {
            Key = key;
        }
    }
}
