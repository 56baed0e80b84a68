/*
 * Describes one button position on a button kit or a wallplate, together with the text and icon
 * lists engraved there. Create registers the node in its owner's EngravingPositions. WriteToExport
 * emits a Position element holding the number and the spans, followed by every text element and
 * then every icon element for that position.
 */
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    public class EngravingPosingNode : BaseObjectNode
    {
        private EngravingPosingNode(BaseObjectNode parent, int buttonPosition, int horizontalSpan, int verticalSpan, NodeObjectCollection<EngravingTextInformationNode> engravingTextInformationList, NodeObjectCollection<EngravingIconInformationNode> engravingIconInformationList)
        {
            this.Initialize(parent, buttonPosition, horizontalSpan, verticalSpan, engravingTextInformationList, engravingIconInformationList);
        }

        public static EngravingPosingNode Create(BaseObjectNode parent, int buttonPosition, int horizontalSpan, int verticalSpan, NodeObjectCollection<EngravingTextInformationNode> engravingTextInformationList, NodeObjectCollection<EngravingIconInformationNode> engravingIconInformationList)
        {
            return new EngravingPosingNode(parent, buttonPosition, horizontalSpan, verticalSpan, engravingTextInformationList, engravingIconInformationList);
        }

        private void Initialize(BaseObjectNode parent, int buttonPosition, int horizontalSpan, int verticalSpan, NodeObjectCollection<EngravingTextInformationNode> engravingTextInformationList, NodeObjectCollection<EngravingIconInformationNode> engravingIconInformationList)
        {
            // Id and Position both take the button number. The key is therefore the number as
            // text, and ObjectName reads, for example, "BUTTON 3".
            this.Id = buttonPosition;
            this.ObjectName = "BUTTON " + buttonPosition.ToString();
            this.Position = buttonPosition;
            this.ParentNode = parent;
            // Spans are stored as decimal text and written unchanged, so 2 becomes "2".
            this.HorizontalSpan = horizontalSpan.ToString();
            this.VerticalSpan = verticalSpan.ToString();
            this.TextInformationList = engravingTextInformationList;
            this.IconInformationList = engravingIconInformationList;

            // A null parent leaves the node unregistered. Any parent that is not a ButtonKitNode
            // is cast to WallplateNode, so any other owner type throws InvalidCastException.
            if (this.ParentNode != null)
            {
                if (this.ParentNode is ButtonKitNode)
                {
                    ((ButtonKitNode)this.ParentNode).EngravingPositions.Add(this);
                }
                else
                {
                    ((WallplateNode)this.ParentNode).EngravingPositions.Add(this);
                }
            }
            
        }

        public override string Key
        {
            get
            {
                return this.Id.ToString();
            }
        }

        private string HorizontalSpan { get; set; }

        private string VerticalSpan { get; set; }

        private int Position { get; set; }

        /// <summary>
        /// The owning kit or wallplate. It is separate from the XmlNode parameter named parentNode
        /// in WriteToExport.
        /// </summary>
        private BaseObjectNode ParentNode { get; set; }

        public NodeObjectCollection<EngravingTextInformationNode> TextInformationList { get; private set; }

        public NodeObjectCollection<EngravingIconInformationNode> IconInformationList { get; private set; }

        #region INodeObject Members

        /// <summary>
        /// Requires ParentNode to be set, because the method reads its runtime type.
        /// </summary>
        public override void WriteToExport(XmlNode parentNode)
        {
            if (parentNode != null)
            {
                XmlDocument mdoc = parentNode.OwnerDocument;
                XmlNode node;

                node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Position));
                parentNode.AppendChild(node);
                parentNode = node;

                node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Number));
                node.InnerText = this.Position.ToString();
                parentNode.AppendChild(node);
                // This is an exact type comparison. HorizontalSpan is written only when the
                // owner's runtime type is WallplateNode itself, so button kits and any
                // WallplateNode subclass export VerticalSpan alone.
                if (ParentNode.GetType() == typeof(WallplateNode))
                {
                    node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.HorizontalSpan));
                    node.InnerText = this.HorizontalSpan;
                    parentNode.AppendChild(node);
                }
                node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.VerticalSpan));
                node.InnerText = this.VerticalSpan;
                parentNode.AppendChild(node);

                XmlNode tempParentNode = parentNode;
                // Texts are written before icons, and both become children of the Position
                // element.
                this.TextInformationList.WriteToExport(parentNode);

                parentNode = tempParentNode;
                this.IconInformationList.WriteToExport(parentNode);
                node = null;
                mdoc = null;

                parentNode = null;
            }
        }

        #endregion
    }
}
