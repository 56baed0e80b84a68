/*
 * Keeps enclosure names unique among the enclosures of one Area, comparing names without regard to
 * case under the invariant culture. The property overload of ValidateRule checks a new name for an
 * existing enclosure against its siblings, skipping the enclosure itself. The command overload
 * covers add commands, where the name and sometimes the area come from the command, and move
 * commands, where the name comes from the moved child. Both return false at the first clash. Each
 * factory pairs with the matching constructor, one registering the rule for a property and the
 * other for a command type.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This is the Class for the rule to check the enclosure names to be unique
    /// at same level for every Area object
    /// </summary>
    internal class EnclosureNameUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Constructor. Sets the data that is to be returned for the corresponding validation rule.
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        private EnclosureNameUniqueAtSameLevel( Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey )
            : base( domainObjectType, propertyName, errorMessageStringKey )
        {
        }

        /// <summary>
        /// Constructor. Sets the data that is to be returned for the corresponding validation rule.
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="commandType"></param>
        /// <param name="errorMessageStringKey"></param>
        private EnclosureNameUniqueAtSameLevel( Type domainObjectType, Type commandType,
        I18NStringKey errorMessageStringKey )
            : base( commandType, domainObjectType, errorMessageStringKey )
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Method that creates an object of this class.
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static EnclosureNameUniqueAtSameLevel Create( Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey )
        {
            // Factory for the property-based registration, where propertyValue is the proposed
            // enclosure name.
            EnclosureNameUniqueAtSameLevel enclosureNameUniqueAtSameLevel = new( domainObjectType, propertyName, errorMessageStringKey );
            return enclosureNameUniqueAtSameLevel;
        }

        /// <summary>
        /// Method that creates an object of this class.
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="commandType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static EnclosureNameUniqueAtSameLevel Create( Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey )
        {
            // Factory for registering the rule against a command type; the arguments reach the
            // base in command-then-domain order.
            EnclosureNameUniqueAtSameLevel enclosureNameUniqueAtSameLevel = new( domainObjectType, commandType, errorMessageStringKey );
            return enclosureNameUniqueAtSameLevel;
        }

        /// <summary>
        /// This is the validation rule for adding or copy and paste operations on Enclosures.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        protected override bool ValidateRule( IDomainObject target, object propertyValue )
        {
            // Direct casts: the target must be an Enclosure whose parent is an Area, otherwise an
            // InvalidCastException is thrown.
            Enclosure currentEnclosure = ( Enclosure )target;
            Area parentArea = ( Area )currentEnclosure.BelridorParent;
            IReadOnlyCollection<Enclosure> observableEnclosures = parentArea.GetEnclosures();
            foreach ( Enclosure enclosure in observableEnclosures )
            {
                // The enclosure itself is skipped, so renaming "Lobby" to "lobby" passes, while
                // taking the name of a sibling called "lobby" fails; the new value is compared as
                // given, without trimming.
                if ( !currentEnclosure.Equals( enclosure ) && string.Compare( propertyValue.ToString(),
                        enclosure.Name, true, global::Belridor.Gulliver.Infrastructure.I18N.I18NManager.InvariantCulture ) == 0 )
                {

                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// This is the validation rule for remaining commands that is Move and Duplicate operations.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule( ICommand command, IDomainObject target )
        {
            // For AddNewAreaChildCommand the target is the Area; the graphical add command
            // replaces it below with the command's ParentObject.
            Area parentArea = target as Area;

            bool status = true;

            string childName = string.Empty;
            // Placeholder type that only the add commands replace; the move branch reads the type
            // from the child instead.
            ObjectType childType = ( ObjectType )UInt16.MaxValue;
            string nameFromCommand = string.Empty;
            // Picks the branch below: only the two add command types set it, and every other
            // command is handled as a move.
            bool isAddOperation = false;
            if ( command is AddNewAreaChildCommand )
            {
                AddNewAreaChildCommand newAreaChildCommand = command as AddNewAreaChildCommand;
                childType = newAreaChildCommand.ChildObjectType;
                nameFromCommand = newAreaChildCommand.ChildName;
                isAddOperation = true;
            }
            else if ( command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand )
            {
                AddNewGraphicalObjectAndAssociatedDomainObjectCommand newAreaChildCommand =
                    command as AddNewGraphicalObjectAndAssociatedDomainObjectCommand;
                childType = newAreaChildCommand.ChildObjectType;
                nameFromCommand = newAreaChildCommand.ChildName;
                parentArea = newAreaChildCommand.ParentObject as Area;
                isAddOperation = true;
            }

            if ( isAddOperation )
            {
                if ( childType == ObjectType.Enclosure )
                {
                    // The proposed name is trimmed, so "Lobby " clashes with an existing "Lobby";
                    // existing names are compared untrimmed.
                    childName = Utilities.TrimString( nameFromCommand );
                    IReadOnlyCollection<Enclosure> observableEnclosures = parentArea.GetEnclosures();
                    foreach ( Enclosure enclosure in observableEnclosures )
                    {
                        // No self-check is needed because the new enclosure is not yet a child of
                        // the area; a null name never clashes.
                        if ( childName != null && string.Compare( childName,
                                enclosure.Name, true, global::Belridor.Gulliver.Infrastructure.I18N.I18NManager.InvariantCulture ) == 0 )
                        {
                            status = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                // Only MoveChildCommand and MoveGraphicalShapeCommand supply the child being
                // moved.
                DomainObjectBase childObject = null;
                if ( command is MoveChildCommand )
                {
                    childObject = ( ( MoveChildCommand )command ).Child;
                }
                else if ( command is MoveGraphicalShapeCommand )
                {
                    childObject = ( ( MoveGraphicalShapeCommand )command ).Child;
                }

                // Moving anything other than an enclosure passes.
                if ( childObject.ObjectType == ObjectType.Enclosure )
                {
                    childName = Utilities.TrimString( childObject.Name );
                    IReadOnlyCollection<Enclosure> observableEnclosures = parentArea.GetEnclosures();
                    foreach ( Enclosure enclosure in observableEnclosures )
                    {
                        // The moved enclosure is skipped so that it never clashes with itself when
                        // it is already a child of this area.
                        if ( !childObject.Equals( enclosure ) && string.Compare( childName,
                                enclosure.Name, true, global::Belridor.Gulliver.Infrastructure.I18N.I18NManager.InvariantCulture ) == 0 )
                        {
                            status = false;
                            break;
                        }
                    }
                }
            }
            // True unless some enclosure in the area already has the name.
            return status;

        }

        #endregion
    }
}
