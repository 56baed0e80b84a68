/*
 * Turns a one-line item into drawing blocks by querying an embedded XML composition configuration.
 * The configuration is loaded once, when the type is first used, into a static document that every
 * instance shares, and each query is filtered by the item's OneLineItemType. A base component is
 * found in two hops: a BaseComponent element gives a Key, and the Component carrying that Key
 * names the catalog and import block that are handed to the DXF draw utility. Derived classes pick
 * the base by overriding GetBaseComponentName and add extra blocks by overriding GetSubComponents,
 * building each entry through AddComponent.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Xml;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    using Point = System.Windows.Point;

    /// <summary>
    ///     Component composition logic impl. class of <see cref="IComponentCompositionLogic"/>
    /// </summary>
    internal class CompositionLogic : IComponentCompositionLogic
    {
        /// <summary>
        /// Only the static constructor fills this document, so every instance and every query reads
        /// the same configuration.
        /// </summary>
        protected static readonly XmlDocument ComponentCompositionDocument = new();
        protected static readonly IDxfDraw DxfDrawutility = DxfDrawFactory.GetInstance();
        /// <summary>
        /// The item's OneLineItemType selects the configuration entries, and if the item is a
        /// decorator, its text replacement context is passed on when blocks are created.
        /// </summary>
        protected IOneLineItem oneLineItem;

        static CompositionLogic()
        {
            // Read the component composition configuration information.
            var Assembly = typeof(CompositionLogic).Assembly;
            // The resource name is this class's namespace plus ComponentCompositionInfo.xml, so
            // moving the class to another namespace changes the name that is looked up.
            ComponentCompositionDocument.Load(Assembly.GetManifestResourceStream(NameSpace + ".ComponentCompositionInfo.xml"));
        }

        /// <summary>
        ///     Gets the name space in which this class exists, so that we can use to read component composition information file that is bundled using 
        ///     VS tool.
        /// </summary>
        private static string NameSpace => typeof(CompositionLogic).Namespace;

        /// <summary>
        ///     Constructor that takes <see cref="IOneLineItem"/> to caclulcate composition based on its properties!.
        /// </summary>
        /// <param name="oneLineItem"> The oneline item object that determines number of sub components that need to be rendered. </param>
        public CompositionLogic(IOneLineItem oneLineItem)
        {
            this.oneLineItem = oneLineItem;
        }

        #region IComponentCompositionLogic Methods

        /// <summary>
        ///     Gets the child components of the given parent component
        /// </summary>
        /// <param name="model"> Dxf model that represents the drawing </param>
        /// <returns></returns>
        public virtual ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            // The base returns an empty collection, so a component with no sub-components draws
            // only its base block.
            return new List<ComponentLocation>().AsReadOnly();
        }

        /// <summary>
        ///     Gets the base dxf component, that can be the base component in case of the component that has sub components that are placed around 
        ///     the base component or it can be the baes component itself that cannot have sub component.
        /// </summary>
        /// <param name="baseName"></param>
        /// <returns></returns>
        public virtual IDxfPageComponent GetBaseComponent(IDxfPageModel model, string baseName)
        {
            XmlNode baseComponentElement = this.GetBaseComponentElement(baseName);
            // No BaseComponent matched the item type, or the name when one is given, so the caller
            // gets null instead of a block.
            if (baseComponentElement == null) { return null; }
         
            // The Key attribute links this entry to the Component element that holds the block
            // details; for example, Key="A" leads to the Component whose Key attribute is "A".
            var componentKey = baseComponentElement.Attributes[Keys.Key.ToString()].Value;
            return this.GetComponentBlockFromKey(componentKey,model);
        }

        /// <summary>
        ///     Gets the base dxf component, that can be the base component in case of the component that has sub components that are placed around 
        ///     the base component or it can be the baes component itself that cannot have sub component.
        /// </summary>
        /// <returns></returns>
        public virtual IDxfPageComponent GetBaseComponent(IDxfPageModel model)
        {
            // With the default empty name, the lookup takes the first BaseComponent listed for the
            // item's type.
            var baseName = GetBaseComponentName();
            return GetBaseComponent(model, baseName);
        }

        #endregion IComponentCompositionLogic Methods

        #region IComponentCompositionLogic private methods

        /// <summary>
        ///     For child component/component that has no children, override this method that provides the base component name. In case of component,
        ///     null/empty string will also provide a valid base component information.
        /// </summary>
        /// <returns> null/Empty string (for no base component name), base component name. </returns>
        protected virtual string GetBaseComponentName()
        {
            // Assuming that the derived component classes will not have any name, so that falling back to this will
            // return the default base component information.
            return string.Empty;
        }

        /// <summary>
        ///     Method that takes a base component name and return the composition info assoicated w. baseComponent element.
        /// </summary>
        /// <param name="baseName"></param>
        /// <returns></returns>
        private XmlNode GetBaseComponentElement(string baseName)
        {
            // Now i am ready to compose.. !
            // Extract the component and component information based on the composition information.
            var XPathQuery = "//ComponentsCompositionInfo/Components/Component" + "[@OneLineItemType='" + this.oneLineItem.OneLineItemType.ToString() + "']" + "/BaseComponent";
            // A null or empty name adds no Name filter, so SelectSingleNode returns the first
            // matching BaseComponent in document order.
            if (!string.IsNullOrEmpty(baseName))
            {
                XPathQuery += "[@Name='" + baseName + "']";
            }
            return ComponentCompositionDocument.DocumentElement.SelectSingleNode(XPathQuery);
        }

        /// <summary>
        ///     Method that takes childName and returns the child component that impl. this child
        /// </summary>
        /// <param name="childName"></param>
        /// <returns></returns>
        protected IDxfPageComponent GetChildComponentBlockFromChildName(string childName, IDxfPageModel model)
        {
            // Now i am ready to compose.. !
            // Extract the component and component information based on the composition information.
            var XPathQuery = "//Component/SubComponents/ComponentRef" + "[@Name='" + childName + "']";
            // The query starts with //, so it is evaluated from the document root and not beneath
            // the base element; the first ComponentRef with this name anywhere in the
            // configuration is used. The base element here is always looked up with an empty name,
            // so any overridden base name plays no part.
            XmlNode childElement = GetBaseComponentElement(string.Empty).SelectSingleNode(XPathQuery);
            // The ComponentRef's Key is resolved the same way as a base component's Key, through
            // GetComponentBlockFromKey.
            return this.GetComponentBlockFromKey(childElement.Attributes[Keys.Key.ToString()].Value, model);
        }

        /// <summary>
        ///     Take a component key and return the component block instance.
        /// </summary>
        /// <param name="componentKey"></param>
        /// <returns></returns>
        protected IDxfPageComponent GetComponentBlockFromKey(string componentKey, IDxfPageModel model)
        {
            // Now i am ready to compose.. !
            // Extract the component and component information based on the composition information.
            var XPathQuery = "//ComponentsCompositionInfo/Components/Component" + "[@" + Keys.Key.ToString() + "='" + componentKey + "']";
            XmlNode compositionNode = ComponentCompositionDocument.DocumentElement.SelectSingleNode(XPathQuery);
            // This stays null when the matched Component has no ImportBlockName attribute, so such
            // entries give no block.
            IDxfPageComponent compositionInfo = null;
            if (compositionNode.Attributes[Keys.ImportBlockName.ToString()] != null)
            {
                // Only a decorated item supplies text replacement placeholders; any other item
                // gets an empty list, so no replacements are passed.
                IList<OneLineTextReplacementPlaceHolder> textReplacements = this.oneLineItem is OneLineItemDecorator ? (this.oneLineItem as OneLineItemDecorator).TextReplacementContext : new List<OneLineTextReplacementPlaceHolder>();
                // CatalogKey selects the catalog and ImportBlockName selects the block within it;
                // the last two arguments are passed as null.
                compositionInfo = DxfDrawutility.GetDxfBlock(compositionNode.Attributes[Keys.CatalogKey.ToString()].Value, compositionNode.Attributes[Keys.ImportBlockName.ToString()].Value, model, textReplacements, null, null);
            }
            return compositionInfo;
        }

        /// <summary>
        ///     Gets teh component location for a given component
        /// </summary>
        /// <param name="childComponentName"> The component name of interest </param>
        /// <param name="model"> Dxf model that represents the drawing </param>
        /// <param name="location"> Location at which the component is placed </param>
        protected ComponentLocation AddComponent(IDxfPageModel model, string childComponentName, Point location)
        {
            // Change component block instance per child category
            IDxfPageComponent CompoentDxfBlock = GetChildComponentBlockFromChildName(childComponentName, model);

            // This pairs the child's block with the location the caller supplies; the block is
            // null if its configured Component has no ImportBlockName.
            return new ComponentLocation()
            {
                OneLineItemDxfBlockComponent = CompoentDxfBlock,
                Location = location
            };
        }

        #endregion IComponentCompositionLogic private methods
    }
}
