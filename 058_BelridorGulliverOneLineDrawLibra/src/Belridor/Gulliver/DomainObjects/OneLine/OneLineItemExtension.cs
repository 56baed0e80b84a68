/*
 * Resolves an item to a requested type: returns the item itself if it matches, otherwise searches
 * the chain of wrapped items under a decorator, and yields null when nothing matches.
 */
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public static class OneLineItemExtension
    {
        public static T GetObjectOfType<T>(this IOneLineItem obj) where T : class
        {
            T output = default(T);
            if (typeof(T).IsInstanceOfType(obj))
            {
                return obj as T;
            }
            else if (obj is OneLineItemDecorator)
            {
                return ((OneLineItemDecorator)obj).GetObjectToDecorateOfType<T>();
            }
            return output;
        }
    }
}
