/*
 * Static access point for string lookup. GetManager asks a replaceable resolver for a manager, and
 * the default resolver always returns the same implementation, which forwards every call to the
 * shared I18N reader instance.
 */
using System.Text;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class VisualIdManager
    {
        /// <summary>
        /// Replacing the resolver changes which manager later GetManager calls return, while
        /// references already handed out keep their old manager.
        /// </summary>
        public static IVisualIdManagerResolver VisualIdManagerResolver { get; set; } = new SingletonVisualIdManagerResolver();

        public static IVisualIdManager GetManager()
        {
            return VisualIdManagerResolver.ResolveVisualIdManager();
        }
    }

    public class SingletonVisualIdManagerResolver : IVisualIdManagerResolver
    {
        private readonly VisualIdManagerImplementation visualIdManagerImplementation = new VisualIdManagerImplementation();

        public IVisualIdManager ResolveVisualIdManager()
        {
            return visualIdManagerImplementation;
        }
    }

    public class VisualIdManagerImplementation : IVisualIdManager
    {
        public IBelridorI18NReaderInstance GetI18NManager()
        {
            // The reader instance is fetched on every call rather than stored, so a change of
            // reader instance is picked up.
            return BelridorI18NReader.GetReader().GetInstance();
        }

        public string GetString(I18NStringKey stringKey, System.Globalization.CultureInfo? locale, params object[] tokenReplacementValues)
        {
            return GetI18NManager().GetString(stringKey, locale, tokenReplacementValues);
        }

        /// <summary>
        /// Without a locale argument, the reader's own overload decides which culture to use.
        /// </summary>
        public string GetString(I18NStringKey stringKey, params object[] tokenReplacementValues)
        {
            return GetI18NManager().GetString(stringKey, tokenReplacementValues);
        }
    }
}
