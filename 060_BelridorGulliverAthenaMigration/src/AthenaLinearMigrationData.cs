/*
 * Gathers what one enclosure needs to be migrated: its name and type, a cloned drawing and floor,
 * its emergency flag, its first link, and fixture and zone data from its first switch leg. The
 * fixture name is checked against a shared list of fixtures migrated so far. An earlier entry with
 * the same original name and matching wattage (and quantity, where quantity counts) lends its
 * migrated name. A same-named entry that differs leads to a numbered name, and otherwise the
 * original name stays. Each construction appends to that list and may advance the shared counter,
 * so the order in which enclosures are processed decides which ones get suffixed names.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.AthenaMigration
{
    internal struct AthenaLinearMigrationData
    {
        internal AthenaLinearMigrationData(Enclosure oblaniaEnclosure, List<MigratedFixtureDetails> migratedFixtureDetails, List<string> allFixtureNames , ref int counter)
        {
            // Starts from all-default values, so any property not set below (no graphic, no switch
            // leg, no fixture, no zone) stays null or zero.
            this = default(AthenaLinearMigrationData);
            DeviceName = oblaniaEnclosure.Name;
            EnclosureType = oblaniaEnclosure.ModelInfo.EnclosureInfo.EnclosureType;
            // Drawing data and floor are filled only when a graphical enclosure is assigned.
            var oblaniaDevice = oblaniaEnclosure.GetAssignedGraphicalObject() as GraphicalEnclosure;
            if (oblaniaDevice != null)
            {
                DrawingData = oblaniaDevice.DrawingData.Clone();
                GraphicalSheet = oblaniaDevice.DefaultParentFloor;
            }

            IsEmergency = oblaniaEnclosure.IsEmergency;
            // Only the first link and the first switch leg are used; any others are ignored.
            Link = oblaniaEnclosure.GetLinksAssignedTo().FirstOrDefault();
            SwitchLeg switchLeg = DeviceHelper.GetAssignedSwitchLegs(oblaniaEnclosure).FirstOrDefault();
            if (switchLeg != null)
            {
                foreach (var item in switchLeg.GetFixtureAssignments())
                {
                    // Depends on EnclosureType, which is set above. With assignments of 3×10 W and
                    // 2×5 W, this gives 40 for types that skip lamp quantity and 15 for the rest.
                    FixtureWattage += DoesNotRequireLampQuantityCalculation ? item.NumberOfFixtures * item.AssignedFixture.FixtureWattage : item.AssignedFixture.FixtureWattage;
                }
                // Falls back to the first assignment when no default assignment is set.
                var defaultFA = switchLeg.GetDefaultFixtureAssignment();
                if (defaultFA == null)
                {
                    defaultFA = switchLeg.GetFixtureAssignments().FirstOrDefault();
                }
                if (defaultFA != null)
                {
                    string newFixtureName = string.Empty;
                    // Copied into locals because the lambdas below cannot capture this inside a
                    // struct.
                    uint wattage = FixtureWattage;
                    uint qty = defaultFA.NumberOfFixtures;
                    bool isLampQuantityCalculationNotRequired = DoesNotRequireLampQuantityCalculation;

                    var matchedFixtureDetails = migratedFixtureDetails.FirstOrDefault(details =>
                                                        details.OriginalName == defaultFA.AssignedFixture.Name
                                                        && IsFixtureMatch(details, wattage, qty, isLampQuantityCalculationNotRequired));

                    if (matchedFixtureDetails != null)
                    {
                        newFixtureName = matchedFixtureDetails.MigratedFixtureName;
                    }
                    // If namesakes are present (i.e, same name but differs in other property), create unique name + _ + counter
                    else if (migratedFixtureDetails.Any(details =>
                        details.OriginalName == defaultFA.AssignedFixture.Name
                        && !IsFixtureMatch(details, wattage, qty, isLampQuantityCalculationNotRequired)))
                    {
                        // Reached only when the name is already used with a different wattage or
                        // quantity.
                        newFixtureName = GetValidUniqueFixtureName(defaultFA.AssignedFixture.Name, allFixtureNames, ref counter);
                    }
                    else
                    {
                        newFixtureName = defaultFA.AssignedFixture.Name;
                    }

                    // Appended even when an existing name is reused, so the list can hold
                    // duplicates; lookups take the first match.
                    migratedFixtureDetails.Add(new MigratedFixtureDetails
                    {
                        OriginalName = defaultFA.AssignedFixture.Name,
                        MigratedFixtureName = newFixtureName,
                        Wattage = wattage,
                        FixtureQuantity = qty
                    });

                    FixtureName = newFixtureName;
                    FixtureDescription = defaultFA.AssignedFixture.FixtureDescription;
                    FixtureNotes = defaultFA.AssignedFixture.Notes;
                    FixtureVoltage = defaultFA.AssignedFixture.Voltage;

                    // Types that skip lamp quantity report zero, because their quantity is already
                    // folded into FixtureWattage.
                    FixtureQty = (uint)(DoesNotRequireLampQuantityCalculation ? 0 : defaultFA.NumberOfFixtures);
                }

                if (switchLeg.AssociatedZone != null)
                {
                    ZoneName = switchLeg.AssociatedZone.Name;
                    ZoneDescription = switchLeg.AssociatedZone.ZoneDescription;
                    ZoneColorInfoId = switchLeg.AssociatedZone.ZoneColor.Id;
                    ZoneNumber = switchLeg.AssociatedZone.ZoneNumber;
                }
            }
        }

        internal EnclosureType EnclosureType { get; private set; }

        internal string DeviceName { get; private set; }

        internal string FixtureName { get; private set; }

        internal string FixtureDescription { get; private set; }

        internal string FixtureNotes { get; private set; }

        internal VoltageTypes FixtureVoltage { get; private set; }

        internal uint FixtureWattage { get; private set; }

        internal uint FixtureQty { get; private set; }

        internal string ZoneName { get; private set; }

        internal string ZoneDescription { get; private set; }

        internal uint ZoneColorInfoId { get; private set; }

        internal uint ZoneNumber { get; private set; }

        internal GraphicalSheet GraphicalSheet { get; private set; }

        internal IDrawingData DrawingData { get; private set; }

        internal bool IsEmergency { get; private set; }

        internal Link Link { get; private set; }

        /// <summary>
        /// These types count whole fixture assignments by wattage instead of per-lamp quantity.
        /// </summary>
        internal bool DoesNotRequireLampQuantityCalculation => EnclosureType.IsKitKatPowerSupply() || EnclosureType == EnclosureType.LuminaLed24VDCDriver;

        /// <summary>
        /// Retries with the original name plus "_" and the counter until the result is not in
        /// allFixtureNames. The base is trimmed so the result is 15 characters long. For example,
        /// "LinearCoveLight" (15 characters) with counter 3 gives 15+1+1-15 = 2 characters removed,
        /// so the name becomes "LinearCoveLig_3". The counter ends one past the suffix it returned.
        /// The list is only read here.
        /// </summary>
        private string GetValidUniqueFixtureName(string fixtureName, List<string> allFixtureNames, ref int counter)
        {
            string newFixtureName = fixtureName;
            while (allFixtureNames.Contains(newFixtureName))
            {
                int charRemoveIndex = fixtureName.Length + counter.ToString().Length + 1 - 15;
                newFixtureName = (charRemoveIndex > 0) ? fixtureName.Remove(fixtureName.Length - (charRemoveIndex), charRemoveIndex) + "_" + counter : fixtureName + "_" + counter;
                counter++;
            }
            return newFixtureName;
        }

        /// <summary>
        /// When lamp quantity is skipped, only wattage must agree; otherwise wattage and quantity
        /// must both be equal.
        /// </summary>
        private static bool IsFixtureMatch(MigratedFixtureDetails details, uint wattage, uint fixtureQty, bool isLampQuantityCalculationNotRequired)
        {
            if (isLampQuantityCalculationNotRequired)
            {
                return details.Wattage == wattage;
            }
            return (details.Wattage == wattage && details.FixtureQuantity == fixtureQty);
        }
    }
}
