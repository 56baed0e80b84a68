namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// A shared web view that its host can reload by key.
    /// </summary>
    public interface IWebView
    {
        void ReloadView(string key);
    }
}
