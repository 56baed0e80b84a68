/*
 * Captures a snapshot of a switch leg group, fixture assignment or switch leg before it is
 * replaced. The snapshot records the replaced object, what it is assigned to, how many fixtures it
 * counts for and which zones it feeds. It also records the drawing data, sheet and emergency flag
 * of each graphical stamp on the drawing sheets. Each of the three Create overloads builds the
 * snapshot from one source type. The fixture assignment and switch leg paths share
 * AddGraphicalFixtureAssignmentStamping, which appends to the FixtureGraphicalInfos list that the
 * constructor allocates. ReplaceableGroupObjectInfo stores these snapshots keyed by
 * ReplacingObject and compares their ZoneList and AssignedObject.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.CoreInfrastructure;
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.DomainObjects.FloorPlan;

    internal class ReplacingObjectInfo
    {
        /// <summary>
        /// Zones fed by the replaced object, keyed by position. For a switch leg group the key is
        /// the leg's index among its associated switch legs; for the other sources there is a
        /// single entry under key 0. Only the Create overloads set it.
        /// </summary>
        internal Dictionary<int, Zone> ZoneList { get; set; }

        /// <summary>
        /// Number of fixtures the replaced object accounts for: 1 for a switch leg group,
        /// NumberOfFixtures for a fixture assignment, and for a switch leg its total fixture
        /// quantity minus its number of associated switch leg groups.
        /// </summary>
        internal uint TotalQuantity { get; set; }

        /// <summary>
        /// The object being replaced; ReplaceableGroupObjectInfo also uses it as the key for this
        /// snapshot.
        /// </summary>
        internal DomainObjectBase ReplacingObject { get; private set; }

        /// <summary>
        /// What the replaced object currently points at: the associated fixture group, the assigned
        /// fixture, or a switch leg's only assigned fixture (null when the leg has more than one).
        /// </summary>
        internal DomainObjectBase AssignedObject { get; set; }

        /// <summary>
        /// Holds the list of Fixture stamping graphical info.
        /// </summary>
        internal List<Zone.FixtureGraphicalInfo> FixtureGraphicalInfos { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReplacingObjectInfo"/> class.
        /// </summary>
        /// <param name="replacingObject">The replacing object.</param>
        internal ReplacingObjectInfo(DomainObjectBase replacingObject)
        {
            ReplacingObject = replacingObject;
            // Allocated here so the stamping helpers can append to it without a null check.
            FixtureGraphicalInfos = new List<Zone.FixtureGraphicalInfo>();
        }

        internal static ReplacingObjectInfo Create(SwitchLegGroup switchLegGroup)
        {
            var switchLegGroupInfo = new ReplacingObjectInfo(switchLegGroup);
            switchLegGroupInfo.AssignedObject = switchLegGroup.AssociatedFixtureGroup;
            switchLegGroupInfo.TotalQuantity = 1;
            // Each switch leg becomes one entry keyed by its IndexOf position in the list, so legs
            // [A, B] give {0: A's zone, 1: B's zone}.
            switchLegGroupInfo.ZoneList = switchLegGroup.GetAssociatedSwitchLegs().ToDictionary(swl => switchLegGroup.GetAssociatedSwitchLegs().IndexOf(swl), swl => swl.AssociatedZone);
            // Adds one graphical info per graphical object assigned to the group. The emergency
            // flag is read from whichever of the two graphical types the object is, and keeps its
            // default for any other type.
            switchLegGroup.AssignedGraphicalObjects.ForEach(gswlg =>
            {
                var fixtureGraphicalInfo = new Zone.FixtureGraphicalInfo
                {
                    DrawingData = gswlg.GetDrawingData(),
                    GraphicalSheet = (GraphicalSheet)gswlg.BelridorParent
                };
                if (gswlg is GraphicalSwitchLegGroup)
                {
                    fixtureGraphicalInfo.IsSetAsEmergency = ((GraphicalSwitchLegGroup)gswlg).IsSetAsEmergency;
                }
                else if (gswlg is GraphicalFixtureAssignment)
                {
                    fixtureGraphicalInfo.IsSetAsEmergency = ((GraphicalFixtureAssignment)gswlg).IsSetAsEmergency;
                }
                switchLegGroupInfo.FixtureGraphicalInfos.Add(fixtureGraphicalInfo);
            });

            return switchLegGroupInfo;
        }

        internal static ReplacingObjectInfo Create(FixtureAssignment fixtureAssignment)
        {
            var fixtureAssignmentInfo = new ReplacingObjectInfo(fixtureAssignment)
                                            {
                                                TotalQuantity = fixtureAssignment.NumberOfFixtures,
                                                AssignedObject = fixtureAssignment.AssignedFixture
                                            };

            // The assignment's parent is cast to SwitchLeg, and that leg's zone is the only entry.
            fixtureAssignmentInfo.ZoneList = new Dictionary<int, Zone> { { 0, ((SwitchLeg)fixtureAssignment.BelridorParent).AssociatedZone } };

            fixtureAssignmentInfo.AddGraphicalFixtureAssignmentStamping(fixtureAssignment);

            return fixtureAssignmentInfo;
        }

        internal static ReplacingObjectInfo Create(SwitchLeg switchLeg)
        {
            var switchLegInfo = new ReplacingObjectInfo(switchLeg)
                                    {
                                        TotalQuantity = switchLeg.TotalFixtureQuantity - (uint)switchLeg.GetAssociatedSwitchLegGroups().Count
                                    };
            // More than one assigned fixture, or none, leaves AssignedObject null; otherwise the
            // first fixture is used.
            switchLegInfo.AssignedObject = switchLeg.AssignedFixture.Count > 1 ? null : switchLeg.AssignedFixture.FirstOrDefault();
            switchLegInfo.ZoneList = new Dictionary<int, Zone> { { 0, switchLeg.AssociatedZone } };

            switchLegInfo.CreateGraphicalFixtureStampingForSwitchleg(switchLeg);

            return switchLegInfo;
        }

        /// <summary>
        /// Creates the Switchleg graphical fixture stamping information.
        /// </summary>
        /// <param name="switchLeg">The switchleg.</param>
        private void CreateGraphicalFixtureStampingForSwitchleg(SwitchLeg switchLeg)
        {
            // Stamps are appended in the order of ObservableFixtureAssignments, one assignment at
            // a time.
            foreach (var fixtureAssignment in switchLeg.ObservableFixtureAssignments)
            {
                AddGraphicalFixtureAssignmentStamping(fixtureAssignment);
            }
        }

        /// <summary>
        /// Adds the graphical fixture assignment stamping.
        /// </summary>
        /// <param name="fixtureAssignment">The fixture assignment.</param>
        private void AddGraphicalFixtureAssignmentStamping(FixtureAssignment fixtureAssignment)
        {
            // Only an assignment whose graphical object is a GraphicalFixtureAssignment produces
            // stamps; any other assignment adds nothing.
            if (fixtureAssignment.GetAssignedGraphicalObject() is GraphicalFixtureAssignment ga)
            {
                // A new-style assignment has one graphical object per stamp, and each is copied as
                // it is. The older style has a single graphical object that is repeated
                // NumberOfFixtures times.
                if (ga.IsNewStyleAssignment)
                {
                    foreach (var graphicalObject in fixtureAssignment.AssignedGraphicalObjectReadOnlyCollection)
                    {
                        var fixtureAssignmentInfo = new Zone.FixtureGraphicalInfo
                        {
                            DrawingData = graphicalObject.GetDrawingData(),
                            GraphicalSheet = (GraphicalSheet)graphicalObject.BelridorParent
                        };
                        if (graphicalObject is GraphicalFixtureAssignment)
                        {
                            fixtureAssignmentInfo.IsSetAsEmergency = ((GraphicalFixtureAssignment)graphicalObject).IsSetAsEmergency;
                        }
                        else if (graphicalObject is GraphicalSwitchLegGroup)
                        {
                            fixtureAssignmentInfo.IsSetAsEmergency = ((GraphicalSwitchLegGroup)graphicalObject).IsSetAsEmergency;
                        }

                        FixtureGraphicalInfos.Add(fixtureAssignmentInfo);
                    }
                }
                else
                {
                    // Example: NumberOfFixtures 3 adds three infos on the same sheet, each with
                    // its own clone of the one drawing data.
                    for (int index = 0; index < fixtureAssignment.NumberOfFixtures; index++)
                    {
                        var fixtureAssignmentInfo = new Zone.FixtureGraphicalInfo
                        {
                            DrawingData = ga.DrawingData.Clone(),
                            GraphicalSheet = (GraphicalSheet)ga.BelridorParent,
                            IsSetAsEmergency = ((SwitchLeg)fixtureAssignment.BelridorParent).EmergencyModeType.IsEmergencyModeType()
                        };

                        FixtureGraphicalInfos.Add(fixtureAssignmentInfo);
                    }
                }
            }
        }
    }
}
