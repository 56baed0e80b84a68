/*
 * Holds an optional personalisation ID and writes it as a PersonalizationID element.
 * PStoreEngravedButtonKitNode creates one for each kit and writes it inside its Personalization
 * element.
 */
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    public class PersonlizationNode : BaseObjectNode
    {

        private System.Guid? Personalization_ID { get; set; }

        public static PersonlizationNode Create(System.Guid? personalization_ID)
        {
            return new PersonlizationNode(personalization_ID);
        }

        private PersonlizationNode(System.Guid? personalization_ID)
        {
            this.Initialize(personalization_ID);
        }

        private void Initialize(System.Guid? personalization_ID)
        {
            this.Personalization_ID = personalization_ID;
        }

        public override void WriteToExport(XmlNode parentNode)
        {
            if (parentNode != null)
            {
                XmlNode node = parentNode.OwnerDocument.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.PersonalizationID));
                // A null ID gives an element with no text. Otherwise the GUID is written in its
                // hyphenated 36-character form in upper case.
                node.InnerText = this.Personalization_ID.ToString().ToUpper();
                parentNode.AppendChild(node);
            }
        }
    }
}
