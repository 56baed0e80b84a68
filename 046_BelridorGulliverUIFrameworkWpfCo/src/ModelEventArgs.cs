/*
 * Written for the build (the first commit names it and lacks it): the base of the change events that
 * the UI event messenger hands on, carrying the object that raised the change and its own event
 * arguments (Value).
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class ModelEventArgs<T> : EventArgs
    {
        public ModelEventArgs(object sender, T value)
        {
            Sender = sender;
            Value = value;
        }

        public object Sender { get; }

        public T Value { get; }
    }
}
