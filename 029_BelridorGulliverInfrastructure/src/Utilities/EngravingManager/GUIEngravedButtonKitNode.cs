/*
 * A button kit whose engraving details are its engraved positions. DeviceNode calls
 * WriteEngravingDetails for its first kit when AddButtonKitNode is false. The method adds an
 * EngravingDetails element and writes every EngravingPositions entry inside it.
 */
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    public class GUIEngravedButtonKitNode : ButtonKitNode
    {
        public static GUIEngravedButtonKitNode Create(DeviceNode device, string gangNumber, string modelNumber, bool creditRedeemed, bool isEngravable, bool isOrdered)
        {
            return new GUIEngravedButtonKitNode(device, gangNumber,modelNumber,creditRedeemed,isEngravable, isOrdered);
        }

        private GUIEngravedButtonKitNode(DeviceNode device, string gangNumber, string modelNumber, bool creditRedeemed, bool isEngravable, bool isOrdered)
            : base(device, gangNumber, modelNumber, creditRedeemed, isEngravable, isOrdered)
        {
        }

        internal override void WriteEngravingDetails(XmlNode parentNode)
        {
            // A kit that is not engravable writes nothing at all, not even an empty
            // EngravingDetails element.
            if (this.IsEngravable)
            {
                XmlNode engravingDetailsNode = parentNode.OwnerDocument.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.EngravingDetails));
                engravingDetailsNode.InnerText = string.Empty;
                parentNode.AppendChild(engravingDetailsNode);
                // Repointing the parent makes each Position element a child of EngravingDetails.
                parentNode = engravingDetailsNode;
                this.EngravingPositions.WriteToExport(parentNode);
            }
        }
    }
}
