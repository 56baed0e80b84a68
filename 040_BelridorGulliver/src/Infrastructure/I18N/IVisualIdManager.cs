/*
 * Declares a lookup of localized strings by key, with an optional culture and token replacement
 * values, plus access to the underlying reader instance; a resolver interface supplies the
 * manager.
 */
using System.Collections.Concurrent;
using System.Globalization;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    public interface IVisualIdManager
    {
        IBelridorI18NReaderInstance GetI18NManager();
        string GetString(I18NStringKey stringKey, CultureInfo locale, params object[] tokenReplacementValues);
        string GetString(I18NStringKey stringKey, params object[] tokenReplacementValues);
    }

    public interface IVisualIdManagerResolver
    {
        IVisualIdManager ResolveVisualIdManager();
    }
}
