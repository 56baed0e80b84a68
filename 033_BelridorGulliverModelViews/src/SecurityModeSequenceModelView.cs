/*
 * Builds the where-programmed entries for a security-mode sequence from the children gathered for
 * it. Steps are visited first, in index order, and each adds its own nodes. Presets follow, in
 * index order, each shown as a programmed-to line.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    public class SecurityModeSequenceModelView : SequenceModelView
    {
        public SecurityModeSequence SecurityModeSequence
        {
            get { return (SecurityModeSequence)this.DomainObject; }
        }

        public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // The display type is ignored, and a child already in the list is not added again.
            if (!this.ChildItemsForWhereProgrammed.Contains(child))
            {
                this.ChildItemsForWhereProgrammed.Add(child);
            }
        }

        public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // Every step gets the same tree node, so step nodes are placed by each step's own
            // traversal.
            this.ChildItemsForWhereProgrammed.OfType<SequenceStepModelView>().OrderBy(i => i.Index).ToList().ForEach(childItem => childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType));

            this.ChildItemsForWhereProgrammed.OfType<PresetModelView>().OrderBy(i => i.Index).ToList().ForEach(preset =>
            {
                // Each preset's node is created directly under the sequence's tree node.
                var presetNode = treeNode.AddChildNode();
                presetNode.DisplayText = string.Format("{0} ({1})", VisualIdManager.GetManager().GetString(I18NStringKey.SequenceStepProgrammedTo), preset.WhereProgrammedDisplayString());
            });
        }

        public uint MinimumTime
        {
            // Always 30.
            get { return 30; }
        }
    }
}
