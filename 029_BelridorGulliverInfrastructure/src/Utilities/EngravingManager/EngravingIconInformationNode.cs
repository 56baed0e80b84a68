/*
 * Holds one icon placed on an engraved position. Create copies the icon settings and the alignment
 * settings into read-only properties, and WriteToExport renders them as a single EngravingIcon
 * element with child elements in a fixed order. Icons are grouped in a NodeObjectCollection and
 * written by EngravingPosingNode after that position's text elements.
 */
using System.Drawing;
using System.Globalization;
using System.Windows;
using System.Xml;
using FontStyle = System.Drawing.FontStyle;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    public class EngravingIconInformationNode : BaseObjectNode
    {
        private EngravingIconInformationNode(EngravingIconInfoArgs engravingIconInfoArgs, EngravingAlignmentArgs engravingAlignmentArgs)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for an unknown name.
            // args.FontStyle must therefore be a System.Drawing.FontStyle member name or a
            // comma-separated combination such as "Bold, Italic". Parsing runs first, so a bad
            // name fails before any property is set.
            FontStyle fontStyle = (FontStyle)System.Enum.Parse(typeof(FontStyle), engravingIconInfoArgs.FontStyle);
            // The icon text is used both as the node name and as the String value that is
            // exported.
            ObjectName = engravingIconInfoArgs.Text;
            String = engravingIconInfoArgs.Text;
            FontName = engravingIconInfoArgs.FontName;
            FontStyle = fontStyle;
            Color = engravingIconInfoArgs.Color;
            HorizontalAlignment = engravingAlignmentArgs.HorizontalAlignment;
            VerticalAlignment = engravingAlignmentArgs.VerticalAlignment;
            Orientation = engravingAlignmentArgs.Orientation;
            // Rotation is stored as the text produced by the argument's ToString, and that text is
            // exported unchanged.
            Rotation = engravingAlignmentArgs.Rotation.ToString();
            Mirror = engravingAlignmentArgs.Mirror;
            IconPosition = engravingIconInfoArgs.IconPosition;
            FontVariant = engravingIconInfoArgs.FontVariant;
            FontSize = engravingIconInfoArgs.FontSize;
        }

        public static EngravingIconInformationNode Create(EngravingIconInfoArgs engravingIconInfoArgs, EngravingAlignmentArgs engravingAlignmentArgs)
        {
            return new EngravingIconInformationNode(engravingIconInfoArgs, engravingAlignmentArgs);
        }

        /// <summary>
        /// The Id as text, which NodeObjectCollection uses for its key index. This constructor does
        /// not assign Id itself.
        /// </summary>
        public override string Key
        {
            get
            {
                return this.Id.ToString();
            }
        }

        /// <summary>
        /// This is the WPF System.Windows enum, exported by its member name, for example "Center".
        /// </summary>
        public HorizontalAlignment HorizontalAlignment { get; }
        public PhysicalEngravingVerticalAlignment VerticalAlignment { get; }
        public string Color { get; }
        public string Orientation { get; }
        public string Rotation { get; }
        public string IconPosition { get; }
        public string Mirror { get; }
        public string FontName { get; }
        /// <summary>
        /// This is the System.Drawing flags enum, so a combined style is exported as "Bold,
        /// Italic".
        /// </summary>
        public FontStyle FontStyle { get; }
        public string String { get; }
        public string FontVariant { get; }
        public float FontSize { get; }

        /// <summary>
        /// Writes nothing when the parent is null. The child order is fixed: Color, FontName,
        /// IconPosition, FontStyle, FontVariant, FontSize, HorizontalAlignment, VerticalAlignment,
        /// Orientation, Rotation, Mirror, String. Any reader that depends on position relies on
        /// this order.
        /// </summary>
        public override void WriteToExport(XmlNode parentNode)
        {
            if (parentNode == null)
            {
                return;
            }
            XmlDocument mdoc = parentNode.OwnerDocument;
            XmlNode node;

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.EngravingIcon));
            parentNode.AppendChild(node);
            // Repointing parentNode makes every following child land inside the EngravingIcon
            // element.
            parentNode = node;

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Color));
            node.InnerText = this.Color;
            parentNode.AppendChild(node);

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.FontName));
            node.InnerText = this.FontName;
            parentNode.AppendChild(node);

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.IconPosition));
            node.InnerText = this.IconPosition.ToString();
            parentNode.AppendChild(node);

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.FontStyle));
            node.InnerText = this.FontStyle.ToString();
            parentNode.AppendChild(node);

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.FontVariant));
            node.InnerText = this.FontVariant.ToString();
            parentNode.AppendChild(node);

            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.FontSize));
            // float.ToString uses the invariant culture here, so 10.5 is written as "10.5" on
            // every machine.
            node.InnerText = this.FontSize.ToString(CultureInfo.InvariantCulture);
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

            // The element name comes from InformationType.String, whereas the text node uses
            // TextString for its text.
            node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.String));
            node.InnerText = this.String;
            parentNode.AppendChild(node);

            parentNode = null;
        }
    }
}
