/*
 * Hands the same HoldTimeMappings instance, created with the resolver, to every caller. The field
 * is never replaced, so all consumers of one resolver share the same hold-time tables.
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal class SingletonHoldTimeMappingsResolver : IHoldTimeMappingsResolver
    {
        // We used to create a new instance of the HoldTimeMappings singleton for each consumer,
        // based on the idea that each consumer could provide its own HoldTimeMappingsResolver.
        // PCD however always uses the SingletonHoldTimeMappingsResolver and does not provide
        // its own HoldTimeMappingsResolver, so there should be no harm in removing that
        // creational logic.
        private readonly HoldTimeMappings holdTimeMappings = new HoldTimeMappings();

        public IHoldTimeMappings ResolveHoldTimeMappings()
        {
            // The same object is returned on every call, so a change one caller makes to the
            // tables is seen by all.
            return holdTimeMappings;
        }
    }
}
