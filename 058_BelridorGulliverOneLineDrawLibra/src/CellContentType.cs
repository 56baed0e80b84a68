/*
 * Marks whether a table cell holds text or a block, which chooses the text path or the block path
 * when table rows are built.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary;

    /// <summary>
    /// Enumaration to indicate content type 
    /// </summary>
public enum CellContentType
{
    String = 0,
    Block = 1
}
