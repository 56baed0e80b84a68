/*
 * Creates its reader once, together with the resolver, and returns that same object on every call,
 * so all callers share one cached instance.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public class SingletonBelridorI18NReaderResolver : IBelridorI18NReaderResolver
    {
        private readonly BelridorI18NReaderImplementation belridorI18NReaderImplementation = new BelridorI18NReaderImplementation();

        public IBelridorI18NReader ResolveBelridorI18NReader()
        {
            return belridorI18NReaderImplementation;
        }
    }
}
