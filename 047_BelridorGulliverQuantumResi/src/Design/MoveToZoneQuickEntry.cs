/*
 * Moves a load, or its whole toggle group, to the zone in the load's area that has the number the
 * user typed. If no zone has that number, a zone holding only this load is simply renumbered.
 * Otherwise a new zone of the same object type is created and numbered. Validation errors raised
 * during the move are shown as an error message, and a destination zone left with no loads is
 * deleted afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class MoveToZoneQuickEntry : IQuickEntry
    {
        /// <summary>
        /// MaxValue exposes this as the upper limit for a zone number.
        /// </summary>
        private const uint MAX_ZONE_NUMBER = 998;
        public MoveToZoneQuickEntry(IZonableModelView zonable)
        {
            this.Zonable = zonable;
        }

        public QuickActionType QuickActionType { get { return QuickActionType.MoveLoadToZone; } }

        public uint MaxValue => MAX_ZONE_NUMBER;

        public string Message
        {
            get
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MovedToZoneMessage, this.Zonable.Zonable.ZonableName);
            }
        }

        public IZonableModelView Zonable
        {
            set;
            get;
        }

        public void ExecuteAction(string value)
        {
            // Empty input returns without changing anything.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            ZoneModelView destinationZone = null;

            try
            {
                var area = ((IDomainObjectModelView)this.Zonable).GetAncestorObject(ObjectType.Area) as AreaModelView;
                // The text is parsed using the current culture.
                uint zoneNumber = Convert.ToUInt32(value, CultureInfo.CurrentCulture);

                // If the user types the load's current zone number, nothing changes.
                if (this.Zonable.AssociatedZone.ZoneNumber != zoneNumber)
                {
                    destinationZone = area.GetZoneByZoneNumber(zoneNumber);

                    if (destinationZone == null)
                    {
                        // Example: the load is the only member of zone 3, and the user types 5
                        // when the area has no zone 5. Zone 3 is renumbered to 5 and the method
                        // returns without assigning anything.
                        if (this.Zonable.AssociatedZone.AssociatedZonableModelViewCollection.Count == 1)
                        {
                            // rename the zone
                            this.Zonable.AssociatedZone.ZoneNumber = zoneNumber;
                            return;
                        }
                        else
                        {
                            destinationZone = area.AddNewZoneModelView(this.Zonable.AssociatedZone.ObjectType);
                        }

                        destinationZone.ZoneNumber = zoneNumber;
                    }

                    // Each load gathered here is assigned to the destination, whether that is an
                    // existing zone or the new one.
                    var associatedZonables = GetAssociatedZonables(this.Zonable);
                    foreach (var zonable in associatedZonables)
                    {
                        destinationZone.AssignZonable(zonable);
                    }
                }
            }
            catch (PreValidationException exception)
            {
                ServiceLocator.Instance.GetMessageDialogService().ShowError(exception.Message);
            }
            finally
            {
                // This check runs on every path, including after a PreValidationException. A
                // destination that received no loads is removed rather than left empty. After a
                // rename, destinationZone is still null, so nothing is deleted.
                if (destinationZone != null && !destinationZone.AssociatedZonableModelViewCollection.Any())
                {
                    destinationZone.Delete();
                }
            }
        }

        private IEnumerable<IZonableModelView> GetAssociatedZonables(IZonableModelView zonable)
        {
            // Switch legs of a toggle group are always moved to the zone together

            if (zonable is SwitchLegModelView swlmv && !swlmv.FixtureAssignmentModelView.AssignedFixtureModelView.IsWhiteTunableFixture
               && swlmv.AssociatedSwitchLegGroupModelViews.Any())
            {
                // Members are collected from every associated switch-leg group. White tunable
                // fixtures, and legs with no group, fall through to the single-item list.
                return swlmv.AssociatedSwitchLegGroupModelViews.SelectMany(swlg => swlg.AssociatedSwitchLegModelViews);
            }
            else
            {
                return new List<IZonableModelView> { zonable };
            }
        }

        /// <summary>
        /// Only emptiness is checked. Any non-empty text returns null, which counts as valid.
        /// </summary>
        public string ValidateValue(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return null;
            }
            else
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CannotBeEmpty, System.Globalization.CultureInfo.CurrentCulture);
            }
        }
    }
}
