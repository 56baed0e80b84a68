/*
 * Three evaluation choices; All is declared first, so it is the zero default.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum CrossSystemEvaluationType
    {
        All,
        Warning,
        Error
    }
}
