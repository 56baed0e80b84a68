/*
 * Declared nowhere in the first commit; written from their caller, AreaModelView's lists
 * (AreaModelView.17.cs), which test an area's control stations and zones for these kinds. No part
 * holds these domain classes, and 007's ControlStation and Zone cannot be derived from outside
 * (their constructors are private), so the kinds are marker interfaces. Nothing in the program
 * creates such an object, so the lists that filter for them are empty.
 */
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>A control station that is a microcontroller.</summary>
    public interface Microcontroller
    {
    }

    /// <summary>A microcontroller of the sawbuck kind.</summary>
    public interface SawbuckController : Microcontroller
    {
    }

    /// <summary>A zone driven by a 0-10V module.</summary>
    public interface DimmableFixtureModule
    {
    }

    /// <summary>A zone driven by a 1-10V module.</summary>
    public interface FluorescentDimmingModule
    {
    }
}
