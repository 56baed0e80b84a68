/*
 * Chooses which text block a one-line reference is drawn with and adds nothing around it. Unlike
 * the device composers it derives directly from CompositionLogic. The whole choice rests on
 * ReferenceType, and any type without its own case draws as the generic reference block.
 */
#region Imports

using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;

#endregion
namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    class ReferenceCompositionLogic : CompositionLogic
    {
        #region Private Fields

        /// <summary>
        /// The reference number
        /// </summary>
        private const string ReferenceNumberBlock = "Reference with text";

        /// <summary>
        /// The loadtype text block
        /// </summary>
        private const string LoadTypetextblock = "LoadType Text Block"; 
        
        /// <summary>
        /// The T series loadtype text block
        /// </summary>
        private const string TSeriesLoadTypeTextBlock = "TSeries LoadType Text Block";

        /// <summary>
        /// The Dali loadtype text block
        /// </summary>
        private const string DaliLoadTypeTextBlock = "Dali LoadType Text Block";

        /// <summary>
        /// The two line text block
        /// </summary>
        private const string TwoLineTextBlock = "Two line small text block";

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceCompositionLogic"/> class.
        /// </summary>
        /// <param name="oneLineItem">The graphics item.</param>
        public ReferenceCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        {
        }

        /// <summary>
        /// Gets the name of the base component.
        /// <remarks>For load types this is the matching load type text block, for hotel interface circuit boards the two line text block, otherwise "Reference with text".
        /// </remarks>
        /// </summary>
        /// <returns>The base component name.</returns>
        protected override string GetBaseComponentName()
        {
            // The reference is used without a null check, so the wrapped item must carry a
            // OneLineReference.
            OneLineReference reference = oneLineItem.GetObjectOfType<OneLineReference>();
            string compName = string.Empty;
            // Each case names exactly one block, and the default covers every other ReferenceType
            // value, so the returned name is never empty.
            switch (reference.ReferenceType)
            {
                case ReferenceType.LoadType:
                    compName = LoadTypetextblock;
                    break;
                case ReferenceType.TSeriesLoadType:
                    compName = TSeriesLoadTypeTextBlock;
                    break;
                case ReferenceType.DaliLoadType:
                    compName = DaliLoadTypeTextBlock;
                    break;
                case ReferenceType.HotelInterfaceCircuitBoard:
                    compName = TwoLineTextBlock;
                    break;
                default:
                    compName = ReferenceNumberBlock;
                    break;
            }
            return compName;
        }

        /// <summary>
        /// Gets the sub components.
        /// </summary>
        /// <param name="model">The model.</param>
        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            // A fresh empty list on every call, so callers never share or change a common
            // collection.
            var subs = new List<ComponentLocation>();
            return subs.AsReadOnly();
        }
    }
}
