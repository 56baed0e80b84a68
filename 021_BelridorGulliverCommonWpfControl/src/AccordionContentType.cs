namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Marks a part of an AccordionItem's visual tree: a double-click on Content toggles the item.
    /// </summary>
    public enum AccordionContentType
    {
        Content,
        Header,
    }
}
