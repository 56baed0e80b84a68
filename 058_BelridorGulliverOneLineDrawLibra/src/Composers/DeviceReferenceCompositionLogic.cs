/*
 * Picks the hub-reference block by page size: D-size pages use ReferenceToHubDSize and every other
 * page size uses ReferenceToHub.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class DeviceReferenceCompositionLogic : CompositionLogic
    {
        private const string DSizeReference = "ReferenceToHubDSize";
        private const string LSizeReference = "ReferenceToHub";
        /// <summary>
        /// Set once in the constructor and read only by GetBaseComponentName.
        /// </summary>
        private PageSizeType pageSize;

        public DeviceReferenceCompositionLogic(IOneLineItem oneLineItem,PageSizeType pageSize) : base(oneLineItem)
        {
            this.pageSize = pageSize;
        }

        protected override string GetBaseComponentName()
        {
            if (pageSize != PageSizeType.D)
                return LSizeReference;
           return DSizeReference;           
        }
    }
}
