/*
 * Returns the same AreaItemsValidator instance on every call, created once when the resolver is
 * constructed, so all callers of one resolver share its state.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public class SingletonAreaItemsValidatorResolver : IAreaItemsValidatorResolver
    {
        private readonly AreaItemsValidator areaItemsValidator = new AreaItemsValidator();

        public IAreaItemsValidator ResolveAreaItemsValidator()
        {
            return areaItemsValidator;
        }
    }
}
