/*
 * Wraps one integration command argument for the UI, exposing its type, the model view of its
 * associated third-party device and whether the parent command is a supported CELS command, and
 * supports pasting it. For the "where programmed" listing it tracks its own children and registers
 * itself with its associated device. The device then lists the argument, and clearing the
 * argument's list clears the device's list too.
 */
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This ModelView Class represents an Integration Command Argument
    /// </summary>
    public class IntegrationCommandArgumentModelView : ProgrammableItemModelViewBase, IParentModelViewType<IntegrationCommandModelView, DomainObjects.IntegrationCommand>
    {
        /// <summary>
        /// Gets the Integration Command Argument DO wrapped by the MV
        /// </summary>
        private DomainObjects.IntegrationCommandArgument IntegrationCommandArgument => (DomainObjects.IntegrationCommandArgument)DomainObject;

        /// <summary>
        /// Gets or sets the IntegrationCommandArgument's type
        /// </summary>
        public DomainObjects.IntegrationCommandArgumentType IntegrationCommandArgumentType
        {
            get
            {
                return IntegrationCommandArgument.IntegrationCommandArgumentType;
            }
            set
            {
                IntegrationCommandArgument.IntegrationCommandArgumentType = value;
            }
        }

        /// <summary>
        /// Gets the model view of the AssociatedThirdPartyDevice
        /// </summary>
        public ThirdPartyDeviceModelView AssociatedThirdPartyDevice
        {
            get
            {
                // Each read fetches the device's model view from the cache; with no associated
                // device the result is null.
                return IntegrationCommandArgument.AssociatedThirdPartyDevice != null ?
                    ModelViewCache.GetModelView<ThirdPartyDeviceModelView>(IntegrationCommandArgument.AssociatedThirdPartyDevice) : null;
            }
        }

        /// <summary>
        /// Returns true if the parent integration command is a supported CELS command
        /// </summary>
        public bool IsIntegrationCommandSupported => ((DomainObjects.IntegrationCommand) IntegrationCommandArgument.BelridorParent).IsSupportedCELSCommand();

        #region Common Methods
        /// <summary>
        /// Pastes this ProgrammableItemModelView in to a target location.
        /// </summary>
        /// <param name="targetProgrammableItem">The programmable item to paste this ProgrammableItemModelView into.</param>
        public override void PasteProgrammableItemIn(ProgrammableItemModelViewBase targetProgrammableItem)
        {
            // The domain object does the paste, into the domain object behind the target view.
            IntegrationCommandArgument.PasteObjectIn(targetProgrammableItem.DomainObject);
        }

        /// <summary>
        /// Adds the children to the list of items to be displayed
        /// </summary>
        /// <param name="child">Child object to be added</param>
        /// <param name="displayObjectType">The display object type</param>
        public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // A child that is already listed is skipped. On a first add, this argument also adds
            // itself to its associated device's list under its own display object type, so the
            // device shows where the argument is used.
            if (!ChildItemsForWhereProgrammed.Contains(child))
            {
                ChildItemsForWhereProgrammed.Add(child);
                if (AssociatedThirdPartyDevice != null)
                {
                    AssociatedThirdPartyDevice.AddChildToList(this, WhereProgrammedDisplayObjectTypeConversion.GetDisplayObjectFromObjectType(this)); 
                }
            }
        }
        /// <summary>
        /// Returns the string to display for "Where Used"
        /// </summary>
        /// <returns>A string to display int he "where used" dialog box</returns>
        public override string WhereProgrammedDisplayString()
        {
            System.Text.StringBuilder displayStringBuilder = new System.Text.StringBuilder();
            // The display text is only the name of the parent command.
            displayStringBuilder.Append(ParentModelView.Name);
            return displayStringBuilder.ToString();
        }

        /// <summary>
        /// Clears the list of objects to be displayed in the "Where Used" dialog box
        /// </summary>
        public override void ClearWhereProgrammedChildList()
        {
            ChildItemsForWhereProgrammed.Clear();
            // Clearing cascades to the associated device's list, matching the registration made in
            // AddChildToList.
            if (AssociatedThirdPartyDevice != null)
            {
                AssociatedThirdPartyDevice.ClearWhereProgrammedChildList();
            }
        }
        #endregion

    }
}
