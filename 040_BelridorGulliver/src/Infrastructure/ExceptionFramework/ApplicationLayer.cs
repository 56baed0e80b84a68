/*
 * Names the layer of the application that an exception is tied to. Unknown is 0, and Database,
 * BackEnd, UI and ExceptionHandler follow as 1 to 4, then Infrastructure, BusinessTransaction and
 * FrameworksProgramming, the layers that 029's callers name, as 5 to 7.
 */
namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public enum ApplicationLayer
    {
        /// <summary>
        /// No particular application layer was designated.  If a method does not have this overridden, it will represent
        /// the behavior of the current layer.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// This relates to the layer of I0, but not the layer of BackEnd, Front End, or Process Framework.
        /// In particular, it relates to SQL exceptions.
        /// </summary>
        Database,
        BackEnd,
        UI,
        ExceptionHandler,
        Infrastructure,
        BusinessTransaction,
        FrameworksProgramming
    }
}
