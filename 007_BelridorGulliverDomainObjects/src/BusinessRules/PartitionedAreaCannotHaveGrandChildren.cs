/*
 * Rejects edits that would put a third level of areas under a partitioned area. The property check
 * scans an area's children and fails if any child has children of its own. The command check first
 * works out, from the kind of command, the parent area that receives the item, the item's type
 * and, for moves and pastes, the child area itself. It then fails when an area would go under an
 * area whose own parent is partitioned, or when an area that has children would go under a
 * partitioned parent. Both constructors set the same error code, so either path reports the same
 * failure.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class PartitionedAreaCannotHaveGrandChildren : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Takes a property name, so this form of the rule is tied to a property rather than to a
        /// command.
        /// </summary>
        private PartitionedAreaCannotHaveGrandChildren(Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.PartitionedAreaCannotHaveGrandChildren;
        }

        /// <summary>
        /// The base receives commandType before domainObjectType, which is the reverse of this
        /// constructor's own parameter order.
        /// </summary>
        private PartitionedAreaCannotHaveGrandChildren(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.PartitionedAreaCannotHaveGrandChildren;
        }
        #endregion

        #region Static Factory Methods

        public static PartitionedAreaCannotHaveGrandChildren Create(Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new PartitionedAreaCannotHaveGrandChildren(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static PartitionedAreaCannotHaveGrandChildren Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new PartitionedAreaCannotHaveGrandChildren(domainObjectType, commandType, errorMessageStringKey);
        }
        #endregion

        #region Overridden  Methods

        /// <summary>
        /// Passes when there are no children; otherwise fails at the first child area that has
        /// children. propertyValue is never read, so the result depends only on the area's current
        /// tree. Example: area A with children B and C, where C holds D, returns false once C is
        /// reached.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            Area model = target as Area;
            if (model.GetAreas().Count == 0)
            {
                return true;
            }
            else
            {
                foreach (Area childArea in model.GetAreas())
                {
                    if (childArea.GetAreas().Count != 0)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Starts from a neutral state: if the command or target is not recognised,
            // childObjectType stays Unknown and the rule passes at the end.
            bool isPasteCommand = false;
            bool continuePasting = false;
            ObjectType childObjectType = ObjectType.Unknown;
            Area parent = null, child = null;
            if (target is Area)
            {
                parent = target as Area;
                // Regions are exempt from this rule.
                if (parent.IsRegion)
                {
                    return true;
                }

                // Each command kind supplies the child's type. Moves and pastes also supply the
                // child itself, and child is null when the moved object is not an area.
                if (command is AddNewChildCommand)
                {
                    childObjectType = (command as AddNewChildCommand).ChildObjectType;
                }
                if (command is MoveChildCommand)
                {
                    MoveChildCommand cmd = command as MoveChildCommand;
                    child = cmd.Child as Area;
                    childObjectType = cmd.Child.ObjectType;
                }
                if (command is MoveGraphicalShapeCommand)
                {
                    MoveGraphicalShapeCommand cmd = command as MoveGraphicalShapeCommand;
                    child = cmd.Child as Area;
                    childObjectType = cmd.Child.ObjectType;
                }
                if (command is PasteCommand)
                {
                    child = (command as PasteCommand).Source as Area;
                    childObjectType = (command as PasteCommand).Source.ObjectType;
                    isPasteCommand = true;
                    // A paste takes part in the parent-level check only when the clipboard's
                    // CreateNewArea option is present, is a PasteSpecialAreaOption and is
                    // selected. Otherwise continuePasting stays false and that check is skipped.
                    if (ClipboardContext.Instance.Options.ContainsKey(PasteSpecialAreaOptionType.CreateNewArea)
                        && ClipboardContext.Instance.Options[PasteSpecialAreaOptionType.CreateNewArea] is PasteSpecialAreaOption
                        && (ClipboardContext.Instance.Options[PasteSpecialAreaOptionType.CreateNewArea] as PasteSpecialOption).IsOptionSelected)
                    {
                        continuePasting = true;
                    }
                }
                if (command is MoveBeforeOrAfterChildCommand)
                {
                    child = (command as MoveBeforeOrAfterChildCommand).Child as Area;
                    childObjectType = (command as MoveBeforeOrAfterChildCommand).Child.ObjectType;
                }
            }
            else if (target is GraphicalSheet)
            {
                // On a graphical sheet, the parent is the area the sheet is bound to, and only the
                // add-graphical-object command yields a child type. child stays null, so only the
                // first check below can fail.
                parent = (target as GraphicalSheet).AssociatedDomainObject;
                if (command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand)
                {
                    childObjectType = (command as AddNewGraphicalObjectAndAssociatedDomainObjectCommand).ChildObjectType;
                }
            }

            // Only area children are restricted; walls and other object types always pass.
            if (childObjectType == ObjectType.Area)
            {
                // First check: the parent is itself a sub-area of a partitioned area, so the new
                // area would be a grandchild of the partitioned one. Example: root R holds
                // partitioned P, and P holds S; adding an area to S fails.
                if (!parent.IsRoot && (parent.BelridorParent as Area).IsPartitioned && (!isPasteCommand || continuePasting))
                {
                    return false;
                }

                // Second check: an area that has its own children, moved or pasted into a
                // partitioned area, would bring those children in as grandchildren.
                if (child != null && !child.IsLeaf && parent.IsPartitioned)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion
    }
}
