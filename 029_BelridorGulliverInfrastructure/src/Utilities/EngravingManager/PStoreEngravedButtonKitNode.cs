/*
 * A button kit whose engraving details are a reference to a stored personalisation rather than
 * engraved positions. The constructor wraps the given ID in a PersonlizationNode.
 * WriteEngravingDetails, called by DeviceNode for the first kit when AddButtonKitNode is false,
 * writes a Personalization element with the PersonalizationID inside it.
 */
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    public class PStoreEngravedButtonKitNode : ButtonKitNode
    {
        public static PStoreEngravedButtonKitNode Create(DeviceNode device, string gangNumber, string modelNumber, bool creditRedeemed, bool isEngravable, bool isOrdered, System.Guid? personalizationId)
        {
            return new PStoreEngravedButtonKitNode(device, gangNumber,modelNumber,creditRedeemed, isEngravable, isOrdered, personalizationId);
        }

        private PStoreEngravedButtonKitNode(DeviceNode device, string gangNumber, string modelNumber, bool creditRedeemed, bool isEngravable, bool isOrdered, System.Guid? personalizationId)
            : base(device, gangNumber, modelNumber, creditRedeemed, isEngravable, isOrdered)
        {
            // Created for every kit, even when personalizationId is null, so WriteEngravingDetails
            // always has a node to write.
            this.PersonlizationNode = Belridor.Gulliver.Infrastructure.Utilities.EngravingManager.PersonlizationNode.Create(personalizationId);
        }

        private PersonlizationNode PersonlizationNode { get; set; }

        /// <summary>
        /// Unlike the engraved-kit variant, this does not check IsEngravable, so the
        /// Personalization element is always written.
        /// </summary>
        internal override void WriteEngravingDetails(XmlNode parentNode)
        {
            XmlNode engravingDetailsNode = parentNode.OwnerDocument.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Personalization));
            engravingDetailsNode.InnerText = string.Empty;
            parentNode.AppendChild(engravingDetailsNode);
            parentNode = engravingDetailsNode;
            this.PersonlizationNode.WriteToExport(parentNode);
        }
    }
}
