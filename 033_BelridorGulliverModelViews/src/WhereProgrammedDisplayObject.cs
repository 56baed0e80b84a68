/*
 * Builds the nodes of a where-programmed tree. A header node takes its text from a
 * WhereProgrammedDisplayObjectType, and each child node made by AddChildNode holds the model views
 * it stands for. Callers fill in the children's texts and may then call
 * UpdateDisplayStringAndAdjustChildNodes, which folds a single child into its parent so a one-item
 * branch shows as one line.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    public class WhereProgrammedDisplayObject
    {
        public const string DefaultConcatenationStringForSingleChild = "- {0}";
        /// <summary>
        /// True only when the configured product type passes IsQuantumResiOrRadioRa3 and at least
        /// one attached model view has ObjectType WatermarkFilter. An empty ModelViewItems list
        /// gives false.
        /// </summary>
        public bool ShowViewCalendarHyperlink
        {
            get
            {
                return
                    (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    &&
                    (ModelViewItems.Any(x => x.ObjectType == ObjectType.WatermarkFilter));
            }
        }

        public string DisplayText { get; set; }
        public string EndDisplayText { get; set; }
       
        public bool IsHeader { get; private set; }

        public List<WhereProgrammedDisplayObject> ChildDisplayObjects { get; set; }
        public List<DomainObjectModelViewBase> ModelViewItems { get; private set; }

        /// <summary>
        /// Only AddChildNode uses this, so child nodes start with IsHeader false and null texts.
        /// </summary>
        private WhereProgrammedDisplayObject()
        {
            ChildDisplayObjects = new List<WhereProgrammedDisplayObject>();
            ModelViewItems = new List<DomainObjectModelViewBase>();
        }

        public WhereProgrammedDisplayObject(WhereProgrammedDisplayObjectType type)
            : this()
        {
            DisplayText = type.GetValueString();
            IsHeader = true;
        }

        public WhereProgrammedDisplayObject AddChildNode()
        {
            var childObj = new WhereProgrammedDisplayObject();
            ChildDisplayObjects.Add(childObj);
            return childObj;
        }

        /// <summary>
        /// A null model view still adds the child node, but with nothing in its ModelViewItems.
        /// </summary>
        public WhereProgrammedDisplayObject AddChildNode(DomainObjectModelViewBase modelViewItem)
        {
            WhereProgrammedDisplayObject childObj = AddChildNode();
            if (modelViewItem != null)
            {
                childObj.ModelViewItems.Add(modelViewItem);
            }
            
            return childObj;
        }

        /// <summary>
        /// Acts only when there is exactly one child; zero or several children leave the node
        /// unchanged. Example: "Kitchen" with a child "Keypad 1" and the format "- {0}" gives
        /// "Kitchen- Keypad 1". The parent takes the child's list object itself, and the child is
        /// dropped along with any children it had.
        /// </summary>
        public void UpdateDisplayStringAndAdjustChildNodes(string concatenationString)
        {
            if (ChildDisplayObjects.Count == 1)
            {
                DisplayText += string.Format(concatenationString, ChildDisplayObjects[0].DisplayText);
                EndDisplayText += ChildDisplayObjects[0].EndDisplayText;
                ModelViewItems = ChildDisplayObjects[0].ModelViewItems;
                ChildDisplayObjects.Clear();
            }
        }        
    }
}
