/*
 * Written for the build (the first commit names it and lacks it): the outcome of a check, with the
 * message to show when it failed.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    public class ActionResult<T>
    {
        public ActionResult(T result, string message = null)
        {
            Result = result;
            Message = message;
        }

        public T Result { get; }

        public string Message { get; }
    }
}
