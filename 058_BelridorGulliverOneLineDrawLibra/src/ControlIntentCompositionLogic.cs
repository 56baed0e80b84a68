/*
 * Resolves and builds the DXF page component that draws a control-intent item. GetBaseComponent
 * resolves the block info once through the overridable GetBaseComponentName, caches it in the
 * blockInfo field and hands it to GetComponentBlock. That method then chooses between a custom
 * device block, a block reference and a full block with text replacements and layer info. The draw
 * utility is one static instance shared by all instances. The base versions of
 * GetBaseComponentName, CreateCustomDeviceBlock and GetSubComponents return null or nothing, so
 * subclasses supply the real block info and any custom block or sub components.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.OneLineDrawLibrary.Composers;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// ControlIntentCompositionLogic.
    /// </summary>    
    class ControlIntentCompositionLogic : IComponentCompositionLogic
    {
        /// <summary>
        /// The Dxf draw instance.
        /// </summary>
        protected static readonly IDxfDraw DxfDrawutility = DxfDrawFactory.GetInstance();

        /// <summary>
        /// The control intent item decorator instance.
        /// </summary>
        protected IControlIntentItemDecorator controlIntentItemDecorator;

        /// <summary>
        /// The block info.
        /// </summary>
        protected ReportBlockInfo blockInfo;

        /// <summary>
        /// DXF configuration.
        /// </summary>
        protected IDxfConfigurationProvider dxfConfiguration;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ControlIntentCompositionLogic(IControlIntentItemDecorator controlIntentItemDecorator)
            : this(controlIntentItemDecorator, null) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ControlIntentCompositionLogic(IControlIntentItemDecorator controlIntentItemDecorator,
            IDxfConfigurationProvider dxfConfiguration)
        {
            this.controlIntentItemDecorator = controlIntentItemDecorator;
            // This may be null when the one-argument constructor is used; it is passed unchanged
            // to every draw utility call.
            this.dxfConfiguration = dxfConfiguration;
        }

        /// <summary>
        /// This method will return all the sub components added in the respective component overlays.
        /// </summary>
        /// <param name="model">The page model.</param>
        /// <returns>The readonly collection of all the sub components added into the component overlays.</returns>
        public virtual ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            // Builds a new empty read-only list on each call, so callers get no sub components
            // from the base class and never receive null.
            return new List<ComponentLocation>().AsReadOnly();
        }

        /// <summary>
        /// To get the base component of the component.
        /// </summary>
        /// <returns>The base component including all the overlays.</returns>
        public virtual IDxfPageComponent GetBaseComponent(IDxfPageModel model)
        {
            // Block info is resolved only on the first call and reused afterwards. If
            // GetBaseComponentName returns null, the field stays null, resolution runs again on
            // the next call, and GetComponentBlock then reads properties of a null block info.
            if (blockInfo == null)
            {
                blockInfo = GetBaseComponentName();
            }
            // Passes the cached field, so later changes to what GetBaseComponentName would return
            // have no effect once the field is set.
            return GetBaseComponent(model, blockInfo);
        }

        /// <summary>
        /// To get the base component of the component.
        /// </summary>
        /// <param name="model">The Page model.</param>
        /// <param name="blockInfo">The Block info.</param>
        /// <returns>The base component including all the overlays.</returns>
        protected virtual IDxfPageComponent GetBaseComponent(IDxfPageModel model, ReportBlockInfo blockInfo)
        {
            // Null placeholders become an empty list further down; with no reference flag and no
            // layer info this draws a full block with default layer settings.
            IDxfPageComponent dxfPageComponent = GetComponentBlock(model, blockInfo, null);
            return dxfPageComponent;
        }

        /// <summary>
        /// To get the name of the base component of the component.
        /// </summary>
        /// <returns>The Block info.</returns>
        protected virtual ReportBlockInfo GetBaseComponentName()
        {
            // A subclass overrides this to say which catalog block represents its component.
            return null;
        }

        /// <summary>
        /// To get the base component of the component.
        /// </summary>
        /// <param name="model">The Page model.</param>
        /// <param name="blockInfo">The Block info.</param>
        /// <param name="textReplacementPlaceHolder">A list of text replacement place holders.</param>
        /// <param name="isReferenceBlock">Flag to specify if a block reference is to be created.</param>
        /// <returns>The base component including all the overlays.</returns>
        protected IDxfPageComponent GetComponentBlock(IDxfPageModel model, ReportBlockInfo blockInfo,
            IList<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder = null, bool isReferenceBlock = false)
        {
            // Forwards with no layer info, so even a full block drawn through this overload gets
            // no layer settings.
            return this.GetComponentBlock(model, blockInfo, textReplacementPlaceHolder, isReferenceBlock, null);
        }

        /// <summary>
        /// To get the base component of the component.
        /// </summary>
        /// <param name="model">The Page model.</param>
        /// <param name="blockInfo">The Block info.</param>
        /// <param name="textReplacementPlaceHolder">A list of text replacement place holders.</param>
        /// <param name="dxfLayerInfo">The DXF layer info.</param>
        /// <returns>The base component including all the overlays.</returns>
        protected IDxfPageComponent GetComponentBlock(IDxfPageModel model, ReportBlockInfo blockInfo, 
            IList<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder, DxfLayerInfo dxfLayerInfo)
        {
            // Always draws a full block and never a reference, because a reference takes no layer
            // info.
            return this.GetComponentBlock(model, blockInfo, textReplacementPlaceHolder, false, dxfLayerInfo);
        }

        /// <summary>
        /// To get the base component of the component.
        /// </summary>
        /// <param name="model">The Page model.</param>
        /// <param name="blockInfo">The Block info.</param>
        /// <param name="textReplacementPlaceHolder">A list of text replacement place holders.</param>
        /// <param name="isReferenceBlock">Flag to specify if a block reference is to be created.</param>
        /// <param name="dxfLayerInfo">The DXF layer info.</param>
        /// <returns>The base component including all the overlays.</returns>
        private IDxfPageComponent GetComponentBlock(IDxfPageModel model, ReportBlockInfo blockInfo,
            IList<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder, bool isReferenceBlock, DxfLayerInfo dxfLayerInfo)
        {
            // Ensures the full-block path never passes a null placeholder list to GetDxfBlock.
            if (textReplacementPlaceHolder == null)
            {
                textReplacementPlaceHolder = new List<OneLineTextReplacementPlaceHolder>();
            }
            IDxfPageComponent dxfPageComponent = null;
            // Both catalog and block name must be non-empty; for example, a block name with an
            // empty catalog name skips every branch and returns null, so callers must handle a
            // null component.
            if (!string.IsNullOrEmpty(blockInfo.CatalogName) && !string.IsNullOrEmpty(blockInfo.BlockName))
            {
                // The custom flag wins over isReferenceBlock. This path ignores the placeholders
                // and the layer info.
                if (blockInfo.IsCustomBlock)
                {
                    dxfPageComponent = CreateCustomDeviceBlock(model, blockInfo);
                }
                else if(isReferenceBlock)
                {
                    // The reference path also ignores the placeholders and the layer info; it
                    // passes null and true in their place.
                    dxfPageComponent = DxfDrawutility.GetDxfBlockReference(model, blockInfo, null ,true, this.dxfConfiguration);
                }
                else
                {
                    // Only this path uses the text replacements and the layer info.
                    dxfPageComponent = DxfDrawutility.GetDxfBlock(blockInfo, model, textReplacementPlaceHolder, dxfLayerInfo, this.dxfConfiguration);
                }
            }
            return dxfPageComponent;
        }
   
        /// <summary>
        /// To create custom device block.
        /// </summary>
        /// <param name="model">The Page model.</param>
        /// <param name="blockInfo">The Block info.</param>
        /// <returns>Creates and returns the custom device block.</returns>
        protected virtual IDxfPageComponent CreateCustomDeviceBlock(IDxfPageModel model, ReportBlockInfo blockInfo)
        {
            // A subclass whose block info can be marked custom overrides this; the base returns no
            // component.
            return null;
        }
    }
}
