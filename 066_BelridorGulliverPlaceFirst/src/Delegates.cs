/*
 * Delegate types for notification callbacks taking one or two arguments.
 */
namespace Belridor.Gulliver.PlaceFirst
{
    public delegate void NotifyAthenaMigration(object obj, string str);
    public delegate void Notify(object commandArgs);
}
