/*
 * Prompts for a copy count and duplicates whatever model view sits on the shared clipboard into
 * its area, keeping the copies in the original's zone. ExecuteAction reads the clipboard object
 * and picks a path by its ObjectType: zonables and switch legs, smart lamps, or shades. Each path
 * trims the count so the target zone stays within 99 members. Copies that a zone rejects with a
 * PreValidationException are moved into freshly created zones, and the first such exception is
 * rethrown after the clipboard is cleared. The caller then shows an error if fewer copies were
 * made than requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Represents DuplicateLoadQuickEntry.
    /// </summary>
    public class DuplicateLoadQuickEntry : IQuickEntry
    {
		/// <summary>
		/// This constant holds the Maximum number of Zonables supported by Athena
		/// </summary>
		private const uint MAX_ZONABLES = 99;
		/// <summary>
		/// The language manager
		/// </summary>
		private readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();

		/// <summary>
		/// Initializes a new instance of the <see cref="DuplicateLoadQuickEntry" /> class.
		/// </summary>
		/// <param name="duplicateObjectType">Type of the duplicate object.</param>
		public DuplicateLoadQuickEntry(PasteTypes duplicateObjectType)
        {
            // The paste type only chooses the prompt text in Message; ExecuteAction branches on
            // the clipboard object's ObjectType instead.
            DuplicateObjectType = duplicateObjectType;
        }

        /// <summary>
        /// The QuickActionType for this QuickEntry.
        /// </summary>
        public QuickActionType QuickActionType
        {
            get { return QuickActionType.DuplicateLoad; }
        }

        /// <summary>
        /// Maximum value this quick entry control allows.
        /// </summary>
        public uint MaxValue
        {
            // Caps the number the user can enter at the same 99 used for clamping against zone
            // sizes.
            get { return MAX_ZONABLES; }
        }

        /// <summary>
        /// Type of the DomainObject which will be duplicated.
        /// </summary>
        public PasteTypes DuplicateObjectType { get; set; }

        /// <summary>
        /// Message to be displayed in the quick entry control.
        /// </summary>
        public string Message
        {
            get
            {
                // Paste types not listed below leave the prompt as this empty string.
                var message = string.Empty;
				switch (DuplicateObjectType)
				{
					case PasteTypes.Zonable:
						message = languageManager.GetString(I18NStringKey.QUICKACTION_DUPLICATE_FIXTURES_QUICK_ENTRY_MSG);
						break;
					case PasteTypes.Zone:
					case PasteTypes.TaskLightGroup:
					case PasteTypes.TaskColor:
						message = languageManager.GetString(I18NStringKey.QUICKACTION_DUPLICATE_ZONES_QUICK_ENTRY_MSG);
						break;
					case PasteTypes.SwitchLeg:
						message = languageManager.GetString(I18NStringKey.QUICKACTION_DUPLICATE_SWITCHLEGS_QUICK_ENTRY_MSG);
						break;
					case PasteTypes.SmartLamp:
						message = languageManager.GetString(I18NStringKey.QUICKACTION_DUPLICATE_SMART_LAMP_QUICK_ENTRY_MSG);
						break;
				}
				return message;
            }
        }

		/// <summary>
		/// Method performs the Action on the passed value
		/// </summary>
		/// <param name="value">the value for the action</param>
        public void ExecuteAction(string value)
        {
            try
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // The object to copy must already be on the clipboard before this runs;
                    // anything that is not a DomainObjectModelViewBase makes the whole action do
                    // nothing.
                    var domainObject = Singleton<Clipboard>.Instance.CurrentClipboardObject as DomainObjectModelViewBase;

                    if (domainObject != null)
                    {
                        var areaModelView = domainObject.GetAncestorObject(ObjectType.Area) as AreaModelView;
                        // Convert.ToInt32 throws FormatException for text that is not an integer;
                        // ValidateValue only checks that the text is not empty.
                        var numToDuplicate = Convert.ToInt32(value, System.Globalization.CultureInfo.CurrentCulture);
						var validationMessage = I18NStringKey.STRING_MSG_ATHENA_ERROR_PASTE_COUNT_MORE_THAN_99;
						// The zonable and smart lamp branches overwrite this; the shade branch
						// overwrites it only for a shade zone assigned to a shade group.
						var returnCount = numToDuplicate;
                        switch (domainObject.ObjectType)
                        {
                            case ObjectType.ZonableModelView:
                            case ObjectType.FlexibleZonableModelView:
                                returnCount = DuplicateZonable(areaModelView, domainObject as IZonableModelView, numToDuplicate);
                                break;
                            case ObjectType.SmartLamp:
                                returnCount = DuplicateSmartLamp(areaModelView, domainObject as SmartLampModelView, numToDuplicate);
                                break;
                            default:
                                {
                                    // Get the ShadeZoneModelView whose associated ShadeGroupModelView to be pasted count
                                    var shadeZoneModelView = domainObject as ShadeZoneModelView;

                                    // Validate if MRP or ENC device link is available only for onboarding and upgrade feature.
                                    if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                                    {
                                        // Validate if MRP or ENC device link is available for duplication.
                                        var shadeGroupModelView = domainObject as ShadeGroupModelView;
                                        // A single shade zone counts as one zone; a whole shade
                                        // group counts as all of its zones.
                                        var numOfZonesPresent = 1;
                                        if (shadeGroupModelView is not null)
                                        {
                                            numOfZonesPresent = shadeGroupModelView.AssociatedZoneModelViewCollection.Count;
                                        }
                                        else
                                        {
                                            shadeGroupModelView = shadeZoneModelView.ShadeGroupAssignedTo;
                                        }

                                        // The link check needs one link per pasted zone, so a
                                        // group of 3 zones copied 4 times checks room for 12.
                                        if (shadeGroupModelView is not null)
                                        {
                                            QuantumResiUtilities.ValidateLinkAvailabilityForShades(areaModelView, (numOfZonesPresent * numToDuplicate), shadeGroupModelView.ShadeType, shadeGroupModelView.ShadeCommunicationType);
                                        }
                                    }

                                    if (shadeZoneModelView is not null
                                        && shadeZoneModelView.ShadeGroupAssignedTo is not null)
                                    {
                                        // Clamped by the zone count of the shade's group: with 96
                                        // zones there and 5 copies requested, only 3 are made.
                                        numToDuplicate = GetExpectedCopiedCount(shadeZoneModelView.ShadeGroupAssignedTo.AssociatedZoneModelViewCollection.Count, numToDuplicate);
                                        validationMessage = I18NStringKey.STRING_MSG_ATHENA_ERROR_SHADE_ZONES_COUNT_MORE_THAN_99;
                                        returnCount = numToDuplicate;
                                    }

                                    areaModelView.DuplicateObjects(domainObject, numToDuplicate);
                                }

                                break;
                        }

                        // Cleared so the same object is not duplicated again by a later entry.
                        Singleton<Clipboard>.Instance.ClearClipboard();

						//Show a Message if the pasted count is less than the entered value.
						if (returnCount != Convert.ToInt32(value, System.Globalization.CultureInfo.CurrentCulture))
						{
							var message = VisualIdManager.GetManager().GetI18NManager().GetString(validationMessage, System.Globalization.CultureInfo.CurrentCulture);
							Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(message);
						}

                        // Raised after every completed duplication, including those that made
                        // fewer copies than asked.
                        QuantumResiUtilities.RaiseProcessorLinkUpdateEvent();
                    }
                }
            }
            catch (PreValidationException preValidationException)
            {
                // Show user a meaningful message only for product types which doesn't support Onboarding & Upgrade feature.
                if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                {
                    // Non-onboarding & non-upgrade use cases are expected to show an error message.
                    // For Onboarding & Upgrade, link availability error is shown to user on the project page tile level.
                    throw;
                }
                // Products without auto-assignment show the rejection message here; for the others
                // the exception was rethrown above.
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(preValidationException.Message);
            }
        }

		/// <summary>
		/// Duplicates the zonable.
		/// </summary>
		/// <param name="areaModelView">The area model view.</param>
		/// <param name="zonableToDuplicate">The zonable to duplicate.</param>
		/// <param name="copiedCount">The times to copy the zonable.</param>
		private int DuplicateZonable(AreaModelView areaModelView, IZonableModelView zonableToDuplicate, int copiedCount)
		{
			// Stays empty when a grouped switch leg is duplicated, so the zoning loop below then
			// has nothing to do.
			var zonablesForZoning = new List<IZonableModelView>();
			var zone = zonableToDuplicate.AssociatedZone;
			if (zone != null)
			{
				// Clamp against the zone's current size: 95 members and 10 requested gives 4.
				copiedCount = GetExpectedCopiedCount(zone.AssociatedZonableModelViewCollection.Count, copiedCount);
			}

			var switchLeg = zonableToDuplicate as SwitchLegModelView;
			if (switchLeg != null)
			{
				if (switchLeg.AssociatedSwitchLegGroupModelViews.Any())
				{
					// Switch legs in a group are copied and zoned as a whole group by
					// DuplicateSwitchLegGroup, which returns its own clamped count.
					copiedCount = DuplicateSwitchLegGroup(areaModelView, switchLeg, copiedCount);
				}
				else
				{
					zonablesForZoning = areaModelView.DuplicateObject(switchLeg, copiedCount).OfType<IZonableModelView>().ToList();
				}
			}
			else
			{
				zonablesForZoning = areaModelView.DuplicateObject(zonableToDuplicate as EmitterModelView, copiedCount).OfType<IZonableModelView>().ToList();
			}

			PreValidationException preValidationException = null;

			if (zone != null)
			{
				// Copies the duplication already placed in the original zone are skipped.
				foreach (var zonableForZoning in zonablesForZoning.Where(z => z.AssociatedZone != zone))
				{
					//after the first prevalidation exception, all the subsequent objects will be added to new zone.
					if (preValidationException != null)
					{
						if (zonableForZoning.AssociatedZone == null)
						{
							// After the first rejection, every unzoned copy gets its own new zone
							// rather than another try at the original.
							areaModelView.AddNewZoneModelView().AssignZonable(zonableForZoning);
						}

						continue;
					}

					preValidationException = AssignZonable(zone, zonableForZoning);
				}
			}

			// Cleared here as well so the clipboard is emptied even when the exception below skips
			// the clearing in ExecuteAction.
			Singleton<Clipboard>.Instance.ClearClipboard();

			if (preValidationException != null)
			{
				// Thrown only after all copies have been placed, so the area never keeps unzoned
				// copies because of one rejection.
				throw preValidationException;
			}

			return copiedCount;
		}

		private int DuplicateSmartLamp(AreaModelView areaModelView, SmartLampModelView smartLamp, int copiedCount)
		{
			var zone = smartLamp.EmitterModelView.AssociatedZone;
			// The clamped count is what is returned and what ExecuteAction compares with the
			// entered value; the lamp's emitter must have a zone, since it is dereferenced here.
			var returnResult = GetExpectedCopiedCount(zone.AssociatedZonableModelViewCollection.Count, copiedCount);
			// Each new lamp's emitter joins the original zone unless it is already there; a
			// rejection here is not caught and goes straight to ExecuteAction's catch.
			areaModelView.DuplicateObject(smartLamp, returnResult).Select(sl => sl.EmitterModelView).OfType<IZonableModelView>().Where(z => z.AssociatedZone != zone).ForEach(zonable => zone.AssignZonable(zonable));
			return returnResult;
		}

		/// <summary>
		/// Duplicates the switchleg.
		/// </summary>
		/// <param name="areaModelView">The area model view.</param>
		/// <param name="switchLeg">The switchleg.</param>
		/// <param name="copiedCount">The times to copy the switchleg.</param>
		/// <returns>indicates how many times the switchleg was successfully duplicated.</returns>
		/// <exception cref="PreValidationException">when the duplication is not successful or partially successful.</exception>
		private int DuplicateSwitchLegGroup(AreaModelView areaModelView, SwitchLegModelView switchLeg, int copiedCount)
		{
			const int MaxPasteCount = 99;
			var groupingFactor = 1;
			// The member count of the original leg's zone is the base for the 99 limit.
			var associatedZoneCount = switchLeg.AssociatedZone.AssociatedZonableModelViewCollection.Count;
			ZoneModelView complementaryZone = null;

			if (switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.IsWhiteTunableFixture)
			{
				// For white tunable fixtures, the other zone is the zone of the first other leg in
				// the leg's groups; First throws if the groups contain no other leg.
				complementaryZone = switchLeg.AssociatedSwitchLegGroupModelViews.SelectMany(swlg => swlg.AssociatedSwitchLegModelViews).Where(swl => !swl.Equals(switchLeg)).First().AssociatedZone;
				// The fuller of the two zones sets the limit, and the grouping factor stays 1.
				associatedZoneCount = Math.Max(associatedZoneCount, complementaryZone.AssociatedZonableModelViewCollection.Count);
			}
			else
			{
				// Otherwise each copy is counted once per fixture in the fixture group.
				groupingFactor = switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.AssociatedFixtureGroup.AssociatedFixtureModelViewCollection.Count;
			}

			var switchLegGroup = switchLeg.AssociatedSwitchLegGroupModelViews.First();

			if (MaxPasteCount - associatedZoneCount < (copiedCount * groupingFactor))
			{
				// Integer division rounds down: 90 members, a factor of 4 and 5 requested gives
				// (99 - 90) / 4 = 2.
				copiedCount = (MaxPasteCount - associatedZoneCount) / groupingFactor;
			}

			// These options live on the shared ClipboardContext and are not restored afterwards,
			// so later pastes see CopyFixtureWithLoad set and DuplicateSwitchLeg removed.
			ClipboardContext.Instance.Options.Remove(PasteTypes.DuplicateSwitchLeg);
			if (!ClipboardContext.Instance.Options.Keys.Contains(PasteTypes.CopyFixtureWithLoad))
			{
				ClipboardContext.Instance.Options.Add(PasteTypes.CopyFixtureWithLoad, true);
			}

			var switchLegModelViews = areaModelView.DuplicateObject(switchLegGroup, copiedCount).SelectMany(swlg => swlg.AssociatedSwitchLegModelViews);
			PreValidationException preValidationException = null;
			foreach (var switchLegModelView in switchLegModelViews)
			{
				try
				{
					// A white tunable copy whose load type differs from the original's belongs
					// with the other leg's zone; all other copies go to the original's zone.
					if (complementaryZone is not null && switchLeg.LoadType != switchLegModelView.LoadType)
					{
						complementaryZone.AssignSwitchLeg(switchLegModelView);
					}
					else
					{
						switchLeg.AssociatedZone.AssignSwitchLeg(switchLegModelView);
					}
				}
				catch (PreValidationException e)
				{
					if (preValidationException == null)
					{
						// Only the first rejection is kept to rethrow; later ones just move their
						// leg.
						preValidationException = e;
					}

					// A rejected leg gets a new zone of its own so that it is not left unzoned.
					areaModelView.AddNewZoneModelView().AssignSwitchLeg(switchLegModelView);
				}
			}

			Singleton<Clipboard>.Instance.ClearClipboard();
			if (preValidationException != null)
			{
				throw preValidationException;
			}

			return copiedCount;
		}

		/// <summary>
		/// Assigns the zonable.
		/// </summary>
		/// <param name="zone">The zone.</param>
		/// <param name="zonable">The zonable.</param>
		/// <returns>the exception.</returns>
		private PreValidationException AssignZonable(ZoneModelView zone, IZonableModelView zonable)
		{
			try
			{
				zone.AssignZonable(zonable);
			}
			catch (PreValidationException ex)
			{
				// A zonable that the failed assignment left without a zone gets a new zone of its
				// own; the exception is returned rather than thrown so the caller can decide how
				// to continue.
				if (zonable.AssociatedZone == null)
				{
					zone.AreaModelView.AddNewZoneModelView().AssignZonable(zonable);
				}

				return ex;
			}

			return null;
		}

		/// <summary>
		/// Gets the expected copied count.
		/// </summary>
		/// <param name="existingCount">The existing count.</param>
		/// <param name="newCount">The new count.</param>
		/// <returns>The actual count.</returns>
		private int GetExpectedCopiedCount(int existingCount, int newCount)
		{
			// The uint constant and the int count are compared as long values, so 99 minus 95
			// existing gives room for 4, and a request above that is cut to 4.
			if ((MAX_ZONABLES - existingCount) < newCount)
			{
				newCount = (int)MAX_ZONABLES - existingCount;
			}

			return newCount;
		}

        /// <summary>
        /// Method performs the validation on the passed value
        /// </summary>
        /// <param name="value">string passed to ValidateValue</param>
        /// <returns>string to be validated</returns>
        public string ValidateValue(string value)
        {
            // A null return means the value is accepted; empty input returns the localized "number
            // required" message.
            return string.IsNullOrEmpty(value) ? languageManager.GetString(I18NStringKey.STRING_MSG_ATHENA_MANDATORY_NUMBER, System.Globalization.CultureInfo.CurrentCulture) : null;
        }
    }
}
