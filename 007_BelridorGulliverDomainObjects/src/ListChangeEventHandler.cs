namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The list change event handlers.
    /// </summary>
    /// <param name="sender"> The sender. </param>
    /// <param name="isAdded"> True if added, false if removed. </param>
    public delegate void ListChangeEventHandler(IAssignableObject sender, bool isAdded);
}
