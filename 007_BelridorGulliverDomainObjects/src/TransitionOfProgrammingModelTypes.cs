/*
 * Holds a fixed, directed table of which programming model type may be turned into which other,
 * built once and exposed as a list of source and destination pairs. Each pair is a
 * SourceDestinationProgrammingModelType: Source is the type a button has now, and Destination is a
 * type it may become. A pair that is absent from the list is simply not in the table. The runtime
 * runs the static constructor before the class is first used, so ProgrammingModelTypes is always
 * read after all 66 entries are in place. Nothing here changes the table after that.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Static-only holder for the table. Its instances carry no state, and every reader shares the
    /// one list built below.
    /// </summary>
    public class TransitionOfProgrammingModelTypes
    {
        /// <summary>
        /// The single shared list behind ProgrammingModelTypes. It is assigned only in the static
        /// constructor, and its order is the order of the Add calls below.
        /// </summary>
        private static List<SourceDestinationProgrammingModelType> transtionProgrammingModelTypes;

        /// <summary>
        /// Runs once, before the first use of ProgrammingModelTypes, so readers never see a partly
        /// filled list. The entries fall into seven groups. First, seven common types go to the two
        /// master types. Next, SimpleConditional goes out to nine types. Then eleven types go into
        /// SimpleConditional. Last, the seven common types plus SimpleConditional go into each of
        /// the four jog types.
        /// </summary>
        static TransitionOfProgrammingModelTypes()
        {
            // Pairs are added one by one, so a new rule needs just one more Add line. Nothing
            // removes duplicates, so adding an existing pair again would leave two entries with
            // the same Source and Destination.
            transtionProgrammingModelTypes = new List<SourceDestinationProgrammingModelType>();
            // Group one has fourteen entries. SimpleDualAction, DualAction, SingleAction, Toggle,
            // SingleSceneRaise, SingleSceneLower and AdvancedToggle may each go to MasterLower and
            // to MasterRaise. Neither master type ever appears as a Source, so Toggle to
            // MasterRaise is in the table but MasterRaise to Toggle is not.
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleDualActionProgrammingModel, ProgrammingModelType.MasterLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleDualActionProgrammingModel, ProgrammingModelType.MasterRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.DualActionProgrammingModel, ProgrammingModelType.MasterLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.DualActionProgrammingModel, ProgrammingModelType.MasterRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleActionProgrammingModel, ProgrammingModelType.MasterLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleActionProgrammingModel, ProgrammingModelType.MasterRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.ToggleProgrammingModel, ProgrammingModelType.MasterLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.ToggleProgrammingModel, ProgrammingModelType.MasterRaiseProgrammingModel));
            // The two single-scene types list MasterRaise before MasterLower, the reverse of the
            // rows above. Only the list order differs; the set of allowed targets is the same.
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleSceneRaiseProgrammingModel, ProgrammingModelType.MasterRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleSceneRaiseProgrammingModel, ProgrammingModelType.MasterLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleSceneLowerProgrammingModel, ProgrammingModelType.MasterRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleSceneLowerProgrammingModel, ProgrammingModelType.MasterLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.AdvancedToggleProgrammingModel, ProgrammingModelType.MasterLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.AdvancedToggleProgrammingModel, ProgrammingModelType.MasterRaiseProgrammingModel));
            // Group two has nine entries: SimpleConditional may go to each of the seven common
            // types and to both master types. Counting its later jog rows, it has thirteen
            // destinations, the most of any source. Each of the seven common types has seven: two
            // master, SimpleConditional and four jog.
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleConditionalProgrammingModel, ProgrammingModelType.SimpleDualActionProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleConditionalProgrammingModel, ProgrammingModelType.DualActionProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleConditionalProgrammingModel, ProgrammingModelType.SingleActionProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleConditionalProgrammingModel, ProgrammingModelType.ToggleProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleConditionalProgrammingModel, ProgrammingModelType.SingleSceneRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleConditionalProgrammingModel, ProgrammingModelType.SingleSceneLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleConditionalProgrammingModel, ProgrammingModelType.AdvancedToggleProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleConditionalProgrammingModel, ProgrammingModelType.MasterLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleConditionalProgrammingModel, ProgrammingModelType.MasterRaiseProgrammingModel));
            // Group three has eleven entries in the reverse direction: the seven common types and
            // the four jog types may all become SimpleConditional. Pairs are directed, so a
            // conversion that works both ways needs two entries, as SimpleConditional and
            // SimpleDualAction have here and in group two.
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleDualActionProgrammingModel, ProgrammingModelType.SimpleConditionalProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.DualActionProgrammingModel, ProgrammingModelType.SimpleConditionalProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleActionProgrammingModel, ProgrammingModelType.SimpleConditionalProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.ToggleProgrammingModel, ProgrammingModelType.SimpleConditionalProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleSceneRaiseProgrammingModel, ProgrammingModelType.SimpleConditionalProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleSceneLowerProgrammingModel, ProgrammingModelType.SimpleConditionalProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.AdvancedToggleProgrammingModel, ProgrammingModelType.SimpleConditionalProgrammingModel));
            // The jog types appear as a Source only in these four rows, so SimpleConditional is
            // the one type any jog type may be turned into.
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.JogRaiseProgrammingModel, ProgrammingModelType.SimpleConditionalProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.JogLowerProgrammingModel, ProgrammingModelType.SimpleConditionalProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.JogToLatchRaiseProgrammingModel, ProgrammingModelType.SimpleConditionalProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.JogToLatchLowerProgrammingModel, ProgrammingModelType.SimpleConditionalProgrammingModel));
            // Groups four to seven have eight entries each. They share the same sources in the
            // same order, the seven common types and then SimpleConditional. They differ only in
            // the jog destination: JogLower here, then JogRaise, JogToLatchLower and
            // JogToLatchRaise. No jog type is ever a destination for a jog type.
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleDualActionProgrammingModel, ProgrammingModelType.JogLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.DualActionProgrammingModel, ProgrammingModelType.JogLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleActionProgrammingModel, ProgrammingModelType.JogLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.ToggleProgrammingModel, ProgrammingModelType.JogLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleSceneRaiseProgrammingModel, ProgrammingModelType.JogLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleSceneLowerProgrammingModel, ProgrammingModelType.JogLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.AdvancedToggleProgrammingModel, ProgrammingModelType.JogLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleConditionalProgrammingModel, ProgrammingModelType.JogLowerProgrammingModel));
            // JogRaise block, with the same eight sources as the JogLower block.
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleDualActionProgrammingModel, ProgrammingModelType.JogRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.DualActionProgrammingModel, ProgrammingModelType.JogRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleActionProgrammingModel, ProgrammingModelType.JogRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.ToggleProgrammingModel, ProgrammingModelType.JogRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleSceneRaiseProgrammingModel, ProgrammingModelType.JogRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleSceneLowerProgrammingModel, ProgrammingModelType.JogRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.AdvancedToggleProgrammingModel, ProgrammingModelType.JogRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleConditionalProgrammingModel, ProgrammingModelType.JogRaiseProgrammingModel));
            // JogToLatchLower block, with the same eight sources again.
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleDualActionProgrammingModel, ProgrammingModelType.JogToLatchLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.DualActionProgrammingModel, ProgrammingModelType.JogToLatchLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleActionProgrammingModel, ProgrammingModelType.JogToLatchLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.ToggleProgrammingModel, ProgrammingModelType.JogToLatchLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleSceneRaiseProgrammingModel, ProgrammingModelType.JogToLatchLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleSceneLowerProgrammingModel, ProgrammingModelType.JogToLatchLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.AdvancedToggleProgrammingModel, ProgrammingModelType.JogToLatchLowerProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleConditionalProgrammingModel, ProgrammingModelType.JogToLatchLowerProgrammingModel));
            // JogToLatchRaise block, the last one. With it the table holds 66 pairs: 14 + 9 + 11 +
            // 4 × 8.
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleDualActionProgrammingModel, ProgrammingModelType.JogToLatchRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.DualActionProgrammingModel, ProgrammingModelType.JogToLatchRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleActionProgrammingModel, ProgrammingModelType.JogToLatchRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.ToggleProgrammingModel, ProgrammingModelType.JogToLatchRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleSceneRaiseProgrammingModel, ProgrammingModelType.JogToLatchRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SingleSceneLowerProgrammingModel, ProgrammingModelType.JogToLatchRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.AdvancedToggleProgrammingModel, ProgrammingModelType.JogToLatchRaiseProgrammingModel));
            transtionProgrammingModelTypes.Add(new SourceDestinationProgrammingModelType(ProgrammingModelType.SimpleConditionalProgrammingModel, ProgrammingModelType.JogToLatchRaiseProgrammingModel));
        }

        /// <summary>
        /// Returns the list object itself, not a copy. A caller that adds or removes pairs changes
        /// the table for every later reader. Callers that only read see the pairs in Add order.
        /// </summary>
        public static List<SourceDestinationProgrammingModelType> ProgrammingModelTypes
        {
            get { return transtionProgrammingModelTypes; }
        }
    }


    /// <summary>
    /// One directed rule from Source to Destination. The class does not override Equals, so two
    /// instances with the same pair are different objects. List.Contains with a newly built
    /// instance therefore finds nothing, and a lookup must compare the Source and Destination
    /// fields.
    /// </summary>
    public class SourceDestinationProgrammingModelType
    {
        /// <summary>
        /// Public, writable fields that the constructor sets. Table entries are shared objects, so
        /// changing a field alters the rule that all readers see.
        /// </summary>
        public ProgrammingModelType Source;
        public ProgrammingModelType Destination;

        /// <summary>
        /// Stores both types as given, with no check. Passing the same type twice makes a
        /// self-pair, which the table above never contains.
        /// </summary>
        public SourceDestinationProgrammingModelType(ProgrammingModelType source, ProgrammingModelType destination)
        {
            this.Source = source;
            this.Destination = destination;
        }

    }
}
