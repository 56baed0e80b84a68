/*
 * Holds one engraved text entry for a position. Create copies the text settings and the alignment
 * settings into read-only properties, and WriteToExport renders them as one EngravingText element
 * with child elements in a fixed order. It mirrors EngravingIconInformationNode, except that it
 * takes its Id from the arguments, has no IconPosition and writes its text under TextString.
 */
using System.Drawing;
using System.Windows;
using System.Xml;
using FontStyle = System.Drawing.FontStyle;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{

    [System.Serializable]

    public class EngravingTextInformationNode : BaseObjectNode
    {
        private EngravingTextInformationNode(EngravingTextInfoArgs engravingTextArgs, EngravingAlignmentArgs engravingAlignmentArgs)
        {
            // The Id comes from the arguments, so each text node gets its own key when added to a
            // NodeObjectCollection. Two nodes with the same ID in one collection trigger that
            // collection's duplicate-key handling.
            Id = engravingTextArgs.EngravingTextNodeID;
            // Enum.Parse is case-sensitive and throws ArgumentException for an unknown name.
            // args.FontStyle must be a System.Drawing.FontStyle member name or a combination such
            // as "Bold, Italic".
            FontStyle fontStyle = (FontStyle)System.Enum.Parse(typeof(FontStyle), engravingTextArgs.FontStyle);
            ObjectName = engravingTextArgs.Text;
            FontName = engravingTextArgs.FontName;
            FontSize = engravingTextArgs.FontSize; 
            FontStyle = fontStyle;
            Text = engravingTextArgs.Text;
            Color = engravingTextArgs.Color;
            FontVariant = engravingTextArgs.FontVariant;
            HorizontalAlignment = engravingAlignmentArgs.HorizontalAlignment;
            VerticalAlignment = engravingAlignmentArgs.VerticalAlignment;
            Orientation = engravingAlignmentArgs.Orientation;
            // Rotation is kept as text and exported exactly as produced here.
            Rotation = engravingAlignmentArgs.Rotation.ToString(); //convert to string
            Mirror = engravingAlignmentArgs.Mirror;
        }

        public static EngravingTextInformationNode Create(EngravingTextInfoArgs engravingTextArgs, EngravingAlignmentArgs engravingAlignmentArgs)
        {
            return new EngravingTextInformationNode(engravingTextArgs, engravingAlignmentArgs);
        }

        public override string Key
        {
            get
            {
                return this.Id.ToString();
            }
        }
      
        /// <summary>
        /// This is the WPF System.Windows enum, exported by its member name, for example "Left".
        /// </summary>
        public HorizontalAlignment HorizontalAlignment { get; }
        public PhysicalEngravingVerticalAlignment VerticalAlignment { get; }
        public string Color { get; }
        public string FontVariant { get; }
        public string Orientation { get; }
        public string Rotation { get; }
        public string Mirror { get; }
        public string FontName { get; }
        public float FontSize { get; }
        /// <summary>
        /// This is the System.Drawing flags enum, so a combined style is exported as "Bold,
        /// Italic".
        /// </summary>
        public FontStyle FontStyle { get; }
        public string Text { get; }

        /// <summary>
        /// Writes nothing when the parent is null. The child order is fixed: Color, FontName,
        /// FontStyle, FontVariant, FontSize, HorizontalAlignment, VerticalAlignment, Orientation,
        /// Rotation, Mirror, TextString.
        /// </summary>
        public override void WriteToExport(XmlNode parentNode)
        {
            if (parentNode == null)
            {
                return;
            }
            XmlDocument mdoc = parentNode.OwnerDocument;
            XmlNode node;
            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.EngravingText));
            parentNode.AppendChild(node);
            // Every following child is appended inside the EngravingText element.
            parentNode = node;

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Color));
            node.InnerText = this.Color;
            parentNode.AppendChild(node);

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.FontName));
            node.InnerText = this.FontName;
            parentNode.AppendChild(node);

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.FontStyle));
            node.InnerText = this.FontStyle.ToString();
            parentNode.AppendChild(node);

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.FontVariant));
            node.InnerText = this.FontVariant.ToString();
            parentNode.AppendChild(node);
            
            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.FontSize));
            // Formatted with the invariant culture, so 12.5 is always written as "12.5".
            node.InnerText = this.FontSize.ToString(System.Globalization.CultureInfo.InvariantCulture);
            parentNode.AppendChild(node);

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.HorizontalAlignment));
            node.InnerText = this.HorizontalAlignment.ToString();
            parentNode.AppendChild(node);

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.VerticalAlignment));
            node.InnerText = this.VerticalAlignment.ToString();
            parentNode.AppendChild(node);

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Orientation));
            node.InnerText = this.Orientation.ToString();
            parentNode.AppendChild(node);

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Rotation));
            node.InnerText = this.Rotation.ToString();
            parentNode.AppendChild(node);

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Mirror));
            node.InnerText = this.Mirror.ToString();
            parentNode.AppendChild(node);

            // The text goes under TextString, whereas icons use the String element.
            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.TextString));
            node.InnerText = this.Text;
            parentNode.AppendChild(node);

            parentNode = null;
        }
    }
}
