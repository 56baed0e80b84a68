/*
 * Written for the build (the first commit names it and lacks it): the outcome of a check, with the
 * message to show when it failed; 007's import replaces both when it fails.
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

        public T Result { get; set; }

        public string Message { get; set; }
    }
}
