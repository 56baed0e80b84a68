/*
 * Keeps partition wall names unique among the walls of one area, ignoring case. The property form
 * checks a rename of an existing wall against its siblings, skipping the wall itself by Id. The
 * command form checks the name given to a new wall in an add command against the walls already in
 * the target area. Both compare ignoring case under the invariant culture, so "Wall1" and "WALL1"
 * collide.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class PartitionWallNameUniqueAtSameAreaRule : PreValidationBusinessRuleBase
    {
        #region Constructors

        private PartitionWallNameUniqueAtSameAreaRule(Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// The base receives commandType before domainObjectType, which is the reverse of the
        /// parameter order here.
        /// </summary>
        private PartitionWallNameUniqueAtSameAreaRule(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #endregion

        #region Static Factory Methods
        public static PartitionWallNameUniqueAtSameAreaRule Create(Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new PartitionWallNameUniqueAtSameAreaRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static PartitionWallNameUniqueAtSameAreaRule Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new PartitionWallNameUniqueAtSameAreaRule(domainObjectType, commandType, errorMessageStringKey);
        }

        #endregion

        #region Overridden  Methods

        /// <summary>
        /// propertyValue is the proposed name; its ToString result is compared untrimmed, while the
        /// command form trims the name first.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            PartitionWall model = target as PartitionWall;
            foreach (PartitionWall siblingPartitionWall in (model.BelridorParent as Area).GetPartitionWalls())
            {
                // The Id test lets a wall keep its current name; matching the name of any other
                // sibling fails.
                if (model.Id != siblingPartitionWall.Id && String.Compare(siblingPartitionWall.Name, propertyValue.ToString(), true, I18N.I18NManager.InvariantCulture) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Any command other than adding a partition wall passes, because isNameValid starts as
        /// true.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            Area area = target as Area;
            bool isNameValid = true;

            AddNewChildCommand cmd = command as AddNewChildCommand;
            if (cmd != null && cmd.ChildObjectType == ObjectType.PartitionWall)
            {
                // Trims the requested name so that surrounding spaces cannot slip past the
                // comparison; for example, " Wall1 " matches an existing "Wall1".
                string trimmedName = Utilities.TrimString(cmd.ChildName);

                foreach (PartitionWall siblingPartitionWall in area.GetPartitionWalls())
                {
                    // Because of the null test on ChildName, a missing name is never treated as a
                    // clash; the loop stops at the first clash.
                    if (cmd.ChildName != null && String.Compare(trimmedName, siblingPartitionWall.Name, true, I18N.I18NManager.InvariantCulture) == 0)
                    {
                        isNameValid = false;
                        break;
                    }
                }
            }
            return isNameValid;
        }

        #endregion
    }
}
