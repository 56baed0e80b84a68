/*
 * The kinds of action the advanced conditional programming view adds to a trigger (AddAction): a nested condition,
 * a delay, or a scene; SelectionTypes offers them all.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    public enum ActionType
    {
        Condition,
        Delay,
        Scene
    }
}
