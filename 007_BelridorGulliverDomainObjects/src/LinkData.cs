/*
 * Holds one link's identity record: ID, link type and template reference are fixed at
 * construction, while subnet and RF channel can be changed later.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class LinkData
    {
        #region ATTRIBUTES

        private uint linkID;
        /// <summary>
        /// Subnet, RF channel and template reference are nullable, so a link can exist without
        /// them.
        /// </summary>
        private ushort? subnet;
        private byte? rfChannel;
        private LinkType linkType;
        private uint? templateReferenceID;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Stores every value exactly as passed, nulls included, with no checks.
        /// </summary>
        public LinkData(uint linkID, ushort? subnet, byte? rfChannel, LinkType linkType, uint? templateReferenceID)
        {
            this.linkID = linkID;
            this.subnet = subnet;
            this.rfChannel = rfChannel;
            this.linkType = linkType;
            this.templateReferenceID = templateReferenceID;
        }

        #endregion

        #region PROPERTIES

        public uint LinkID
        {
            get
            {
                return linkID;
            }
        }

        public ushort? Subnet
        {
            get
            {
                return subnet;
            }
            set
            {
                subnet = value;
            }
        }

        public byte? RFChannel
        {
            get
            {
                return rfChannel;
            }
            set
            {
                rfChannel = value;
            }
        }

        public LinkType LinkType
        {
            get
            {
                return linkType;
            }
        }

        public uint? TemplateReferenceID
        {
            get
            {
                return templateReferenceID;
            }
        }

        #endregion
    }
}
