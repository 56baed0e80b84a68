/*
 * Three evaluation choices; All is declared first, so it is the zero default.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum CrossSystemEvaluationType
    {
        All,
        Warning,
        Error,
        // members named by 047, written here; numbers not in the first commit
        Device = 3,
        MoreThanMaxProcessors = 4
    }
}
