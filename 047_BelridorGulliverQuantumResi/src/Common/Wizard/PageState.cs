/*
 * Wizard page visit state; NotVisited is 0 and the other states count up from it.
 */
namespace Belridor.Gulliver.QuantumResi.Common.Wizard
{
    public enum PageState
    {
        NotVisited = 0,
        Visiting,
        Visited
    }
}
