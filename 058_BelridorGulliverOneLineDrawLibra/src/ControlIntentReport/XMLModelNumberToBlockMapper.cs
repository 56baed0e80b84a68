/*
 * Resolves a control-intent device's model number to a block name and catalog name on a
 * ReportBlockInfo. One lazily created instance loads an embedded XML mapping document when it is
 * constructed. On first use, it reads a table from that document that maps model-number regex
 * patterns to placeholder block names. UpdateBlockNameAndCatalog tries four options in order: a
 * custom block uses its own name as the catalog, then a direct catalog lookup of the model number,
 * then the block name from the first matching pattern, and finally a fixed dummy block and catalog
 * so neither value is left empty.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Catalog;

namespace Belridor.Gulliver.OneLineDrawLibrary.ControlIntentReport
{
    public class XMLModelNumberToBlockMapper : IModelNumberToBlockNameMapper
    {
        private static XMLModelNumberToBlockMapper instance;
        private Dictionary<string, ReportBlockInfo> modelNumberToStringMapping;

        public static XMLModelNumberToBlockMapper Instance
        {
            get
            {
                // The single instance is created on first access of Instance.
                if (instance == null)
                {
                    instance = new XMLModelNumberToBlockMapper();
                }
                return instance;
            }
        }

        protected readonly XmlDocument ControlIntentComponentCompositionDocument = new XmlDocument();

        private XMLModelNumberToBlockMapper()
        {
            Assembly currentAssembly = typeof(XMLModelNumberToBlockMapper).Assembly;
            // The resource name is this class's namespace followed by the XML file name, read from
            // the assembly that defines this class.
            ControlIntentComponentCompositionDocument.Load(currentAssembly.GetManifestResourceStream(this.NameSpace + ".ControlIntentModelandBlockNameMapping.xml"));
        }

        private string NameSpace { get { return typeof(XMLModelNumberToBlockMapper).Namespace; } }

        /// <summary>
        /// Updates the block details based on model numbers
        /// </summary>
        /// <param name="blockInfo">block details</param>
        public void UpdateBlockNameAndCatalog(ReportBlockInfo blockInfo)
        {
            if (blockInfo != null)
            {
                // The pattern table is built only once, on the first call that passes a non-null
                // blockInfo.
                if (modelNumberToStringMapping == null)
                {
                    LoadMappingRegexData();
                }

                // The model number itself is tried first as the block name.
                blockInfo.BlockName = blockInfo.ModelNumberKey;

                if (blockInfo.IsCustomBlock)
                {
                    // Custom blocks skip all lookups, and the catalog name is set to the same
                    // value as the block name.
                    blockInfo.CatalogName = blockInfo.BlockName;
                    return;
                }

                if (TryToGetActualBlockNameAndCatalogName(blockInfo))
                {
                    return;
                }

                blockInfo.BlockName = string.Empty;

                ReportBlockInfo regexMatchedReportBlockInfo = null;

                foreach (var pair in modelNumberToStringMapping)
                {
                    // Regex.Match looks for a match anywhere in the model number unless the
                    // pattern has anchors. The loop stops at the first pattern that matches.
                    Match match = Regex.Match(blockInfo.ModelNumberKey, pair.Key, RegexOptions.Singleline);

                    if (match.Success)
                    {
                        regexMatchedReportBlockInfo = pair.Value;
                        break;
                    }
                }

                if (regexMatchedReportBlockInfo != null)
                {
                    string placeHolderBlockName = regexMatchedReportBlockInfo.BlockName;

                    // Only the matched entry's block name is copied. Its State and CatalogName are
                    // not applied to blockInfo.
                    blockInfo.BlockName = placeHolderBlockName;
                    if (this.TryToGetActualBlockNameAndCatalogName(blockInfo))
                    {
                        return;
                    }
                }
                //necessary to ensure Block name and Catalog name is not empty.
                blockInfo.BlockName = "PlaceholderBlockGangable";
                blockInfo.CatalogName = "ControlIntentDummySource";
            }
        }

        private void LoadMappingRegexData()
        {
            modelNumberToStringMapping = new Dictionary<string, ReportBlockInfo>();

            // Each child of this node is one mapping entry, and XML comments among the children
            // are skipped below.
            var modelNumberToBlockMapRootNode = ControlIntentComponentCompositionDocument.SelectSingleNode("//ComponentsCompositionInfo/ModelNumberToBlockNameMappingInfo");

            for (int index = 0; index < modelNumberToBlockMapRootNode.ChildNodes.Count; index++)
            {
                XmlNode node = modelNumberToBlockMapRootNode.ChildNodes[index];

                if (node.NodeType == XmlNodeType.Comment)
                {
                    continue;
                }

                ReportBlockInfo info = new ReportBlockInfo();
                // BlockModelNumberPattern and BlockName are read without null checks, while State
                // and CatalogKey are optional.
                info.ModelNumberKey = node.Attributes["BlockModelNumberPattern"].Value;
                info.BlockName = node.Attributes["BlockName"].Value;

                if (node.Attributes["State"] != null)
                {
                    info.State = node.Attributes["State"].Value;
                }

                if (node.Attributes["CatalogKey"] != null)
                {
                    info.CatalogName = node.Attributes["CatalogKey"].Value;
                }

                // If a pattern appears more than once, the first entry is kept and later
                // duplicates are ignored.
                if (!modelNumberToStringMapping.Keys.Contains(info.ModelNumberKey))
                {
                    modelNumberToStringMapping.Add(info.ModelNumberKey, info);
                }
            }
        }

        private bool TryToGetActualBlockNameAndCatalogName(ReportBlockInfo blockInfo)
        {
            // The lookup key is built by the draw factory from blockInfo and then resolved to a
            // catalog through the block-to-catalog manager.
            string lookupKey = DxfDrawFactory.GetInstance().GetCatalogLookupKey(blockInfo);
            string catalogName = Singleton<BlockNameToCatalogMappingManager>.Instance.GetCatalogName(lookupKey);
            if (!string.IsNullOrEmpty(catalogName))
            {
                // IsStateFound is true only when the full lookup key resolves.
                blockInfo.IsStateFound = true;
                blockInfo.CatalogName = catalogName;
                return true;
            }

            // The second lookup uses the bare block name and is tried only when a State is set. A
            // hit there marks IsStateFound as false.
            if (!string.IsNullOrEmpty(blockInfo.State))
            {
                catalogName = Singleton<BlockNameToCatalogMappingManager>.Instance.GetCatalogName(blockInfo.BlockName);
                if (!string.IsNullOrEmpty(catalogName))
                {
                    blockInfo.IsStateFound = false;
                    blockInfo.CatalogName = catalogName;
                    return true;
                }
            }

            return false;
        }
    }
}
