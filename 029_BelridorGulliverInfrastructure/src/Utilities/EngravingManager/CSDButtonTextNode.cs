/*
 * Holds the text of one engraved button, its horizontal and vertical alignment, and a list of
 * engraving text information nodes. The horizontal alignment comes from an integer code given at
 * creation, and the vertical alignment is always centered. On export only the text information
 * list is written, directly under the given parent. Text and the alignment values therefore do not
 * appear in the XML from this node.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    /// <summary>Class containing button text information</summary>
    [Serializable]
    public class CSDButtonTextNode : BaseObjectNode
    {
        /// <summary>Space between images constant</summary>
        private const int C_SPACEBTWIMAGES = 20;

        /// <summary>Text member</summary>
        private string _text;

        /// <summary>Constructor</summary>
        /// <param name="engravingTextInformationList">Collection of engraving text nodes associated with this csd button text node</param>
        /// <param name="horizontalAlignment">Horizontal align attribute</param>
        public CSDButtonTextNode(NodeObjectCollection<EngravingTextInformationNode> engravingTextInformationList, int horizontalAlignment)
        {
            Initialize(engravingTextInformationList, horizontalAlignment);
        }

        /// <summary>To create csd button text node</summary>
        /// <param name="engravingTextInformationList">Collection of engraving text nodes associated with this csd button text node</param>
        /// <param name="horizontalAlignment">Horizontal align attribute</param>
        /// <returns>A newly created instance of CSDButtonTextNode</returns>
        public static CSDButtonTextNode Create(NodeObjectCollection<EngravingTextInformationNode> engravingTextInformationList, int horizontalAlignment)
        {
            return new CSDButtonTextNode(engravingTextInformationList, horizontalAlignment);
        }

        //Object Initializer
        /// <summary>To Initialize CSDButtonText attributes with the specified arguments</summary>
        /// <param name="engravingTextInformationList">Collection of engraving text nodes associated with this csd button text node</param>
        /// <param name="horizontalAlignment">Horizontal align attribute</param>
        private void Initialize(NodeObjectCollection<EngravingTextInformationNode> engravingTextInformationList, int horizontalAlignment)
        {
            TextInformationList = engravingTextInformationList;
            SetAlignment(horizontalAlignment);
        }

        //Method to set alignment
        /// <summary>Set alignment attributes</summary>
        /// <param name="horizontalAlignment">Horizontal alignment attribute</param>
        private void SetAlignment(int horizontalAlignment)
        {
            // Codes 0 and 1 both mean Left, 2 means Center and 4 means Right. Any other code, such
            // as 3, leaves HorizontalAlignment at its current value, which on a new node is the
            // enum default, Left.
            switch (horizontalAlignment)
            {
                case 0:
                case 1:
                    HorizontalAlignment = HorizontalAlignment.Left;
                    break;

                case 2:
                    HorizontalAlignment = HorizontalAlignment.Center;
                    break;

                case 4:
                    HorizontalAlignment = HorizontalAlignment.Right;
                    break;
            }

            // Vertical alignment is fixed at Center whatever the horizontal code is.
            VerticalAlignment = System.Windows.Forms.VisualStyles.VerticalAlignment.Center;
        }

        /// <summary>Text of the engraved button</summary>
        public string Text
        {
            get { return _text; }

            set
            {
                // A null value is stored as an empty string, but only when it differs from the
                // current text. Before any assignment Text reads null, so assigning null at that
                // point changes nothing.
                if (Text != value)
                {
                    if (ReferenceEquals(value, null))
                    {
                        value = string.Empty;
                    }

                    _text = value;
                }
            }
        }

        /// <summary>Horizontal alignment attribute</summary>
        public HorizontalAlignment HorizontalAlignment { get; set; }

        /// <summary>Vertical alignment attribute</summary>
        public System.Windows.Forms.VisualStyles.VerticalAlignment VerticalAlignment { get; set; }

        /// <summary>Collection of engraving text nodes associated with the csd button text node</summary>
        public NodeObjectCollection<EngravingTextInformationNode> TextInformationList { get; private set; }

        /// <summary>To write csd button text node to export</summary>
        /// <param name="parentNode">Parent node to which should be written to export</param>
        public override void WriteToExport(XmlNode parentNode)
        {
            if (!ReferenceEquals(parentNode, null))
            {
                // No element is created for the button text itself; each text information node
                // adds its own content straight under parentNode.
                TextInformationList.WriteToExport(parentNode);
            }
        }
    }
}
