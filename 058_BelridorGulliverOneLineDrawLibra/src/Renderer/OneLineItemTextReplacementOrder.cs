/*
 * OneLineItemTextReplacementOrder: the group of a connection line's text replacements that LetterSizeConnectionHelper
 * fills by name. Declared nowhere in the first commit; the reference group ("{P}" and "{Text}") is group 1, the key the
 * other reference callers pass and the one PageComposer inserts as the reference-number block.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    internal enum OneLineItemTextReplacementOrder
    {
        Reference = 1
    }
}
