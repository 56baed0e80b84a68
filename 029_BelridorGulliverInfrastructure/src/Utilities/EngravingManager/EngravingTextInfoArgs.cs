/*
 * Carries one engraved text item from the engraving data to the preview frame. That item has its
 * text, font name, style, color, variant and size. The arguments also carry the identifier of the
 * engraving text node the item came from, so the preview can be tied back to that node.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    /// <summary>Class to share the Engraving details used in Preview frame</summary>
    public class EngravingTextInfoArgs : EngravingInformationArgs
    {
        /// <summary>Constructor for EngravingTextInfo frame</summary>
        /// <param name="text">String value</param>
        /// <param name="fontName">String value</param>
        /// <param name="fontStyle">String value</param>
        /// <param name="color">String value</param>
        /// <param name="fontVariant">String value</param>
        /// <param name="engravingTextNodeID">Long value</param>
        public EngravingTextInfoArgs(string text, string fontName, string fontStyle, string color, string fontVariant, float fontSize, Int64 engravingTextNodeID) : base(text, fontName, fontStyle, color, fontVariant, fontSize)
        {
            // Set only here because the property has no setter, so the node id stays fixed for the
            // life of these arguments.
            EngravingTextNodeID = engravingTextNodeID;
        }

        //Read-Only
        /// <summary>EngravingTextNode Id</summary>
        public Int64 EngravingTextNodeID { get; }
    }
}
