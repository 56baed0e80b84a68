/*
 * Wraps a sequence for binding. It exposes the step collection, loop count, timing and termination
 * rules, forwards step edits to the domain object, and builds its branch of the where-programmed
 * tree. Time is stored in quarter-second units and scaled on every access, and security mode
 * sequences use milliseconds where other sequences use seconds. The two termination flags share
 * one SequenceTerminationCondition, so each setter reads the other flag before writing.
 * Initialization builds the step collection and, together with the property-change handler, keeps
 * the area's integration ID sequence count matched to HasIntegrationId.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// A view representing a <see cref="Sequence"/> domain object.
    /// </summary>
    public class SequenceModelView : AssignableObjectModelViewBase,
        IParentModelViewType<DomainModelView, Domain>,
        IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>,
        IParentModelViewType<AreaModelView, Area>
    {
        #region Fields

        /// <summary>
        /// The stored Time counts quarter seconds, so it is divided by 4 for seconds or multiplied
        /// by 1000/4 for milliseconds.
        /// </summary>
        private const int QuarterSecondFactor = 4;

        /// <summary>
        /// Passed through the Time setter for security sequences, so 600 is stored as 600*4/1000 =
        /// 2, which then reads back as 2*1000/4 = 500.
        /// </summary>
        private const int DefaultTimeout = 600;

        /// <summary>
        /// Created on the first read of TerminatePresetContainer and reused afterwards.
        /// </summary>
        private PresetContainerModelView terminatePresetContainer;

        #endregion

        #region Properties

        internal Sequence Sequence
        {
            get
            {
                return (Sequence)DomainObject;
            }
        }

        /// <summary>
        /// Gets the terminate preset.
        /// </summary>
        /// <value>The terminate preset.</value>
        public PresetContainerModelView TerminatePresetContainer
        {
            get
            {
                if (terminatePresetContainer == null)
                {
                    terminatePresetContainer = new PresetContainerModelView(Sequence.TerminatePresetContainer, this, PresetType.TerminatePreset);
                }
                return terminatePresetContainer;
            }
        }

        /// <summary>
        /// Gets or sets the sequence step model view collection.
        /// </summary>
        /// <value>The sequence step model view collection.</value>
        public SequenceStepModelViewCollection SequenceStepModelViewCollection
        {
            // Assigned only in InitializeMyself, and only when the sequence is non-null. Otherwise
            // it stays null and the step methods below throw.
            get;
            private set;
        }

        public byte NumberOfLoops
        {
            get
            {
                // The value is a byte, so the loop count ranges from 0 to 255.
                return Sequence.NumberOfLoops;
            }
            set
            {
                Sequence.NumberOfLoops = value;
            }
        }

        /// <summary>
        /// Gets or sets the time.
        /// </summary>
        /// <value>The time.</value>
        public uint Time
        {
            get
            {
                // Worked example: a stored value of 8 reads as 2000 ms for a security sequence and
                // 2 s otherwise. Integer division truncates, so a stored 3 reads as 750 ms or as 1
                // s.
                if (this.ObjectType == ObjectType.SecurityModeSequence)
                {
                    return ((Sequence.Time * 1000) / QuarterSecondFactor);
                }
                else
                {
                    return Sequence.Time / QuarterSecondFactor;
                }
            }
            set
            {
                if (this.ObjectType == ObjectType.SecurityModeSequence)
                {
                    // Worked example: 1000 ms stores 4000/1000 = 4. Any value below 250 ms stores
                    // 0. The uint product wraps in the default unchecked context when it
                    // overflows.
                    Sequence.Time = ((value * QuarterSecondFactor) / 1000);
                }
                else
                {
                    // Worked example: 5 s stores 20.
                    Sequence.Time = value * QuarterSecondFactor;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the System Type should apply the parent Scene's Auto-Tracking to this preset.
        /// </summary>
        public bool UseAutoTrackingForSequence
        {
            get
            {
                return Sequence.UseAutoTrackingForSequence;
            }
            set
            {
                Sequence.UseAutoTrackingForSequence = value;
            }
        }

        public PresetModelView TerminatePreset
        {
            get
            {
                PresetModelView modelview = null;
                if (Sequence.TerminatePreset != null)
                {
                    modelview = ModelViewCache.GetModelView<PresetModelView>(Sequence.TerminatePreset);
                }
                return modelview;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [terminate based on time].
        /// </summary>
        /// <value><c>true</c> if [terminate based on time]; otherwise, <c>false</c>.</value>
        public bool TerminateBasedOnTime
        {
            get
            {
                return Sequence.TerminateBasedOnTime;
            }
            set
            {
                // The runtime type decides whether a security default timeout is applied, not
                // ObjectType as in Time.
                bool isSecuritySequence = (this is SecurityModeSequenceModelView);
                if (value)
                {
                    // The loop-count half of the condition is kept. With loop count already on,
                    // turning time on gives BothTimeAndLoopCount, and otherwise it gives TimeOnly.
                    Sequence.TerminationCondition = this.TerminateBasedOnLoopCount ? SequenceTerminationCondition.LoopTimeAndCount : SequenceTerminationCondition.LoopTime;

                    if (isSecuritySequence)
                    {
                        // Goes through the Time setter, so the stored value ends up as 2.
                        this.Time = DefaultTimeout;
                    }

                    OnPropertyChanged("TerminateBasedOnTime");
                }
                else
                {
                    // With loop count on, turning time off leaves LoopCountOnly. For security
                    // sequences the time is cleared after the notification.
                    Sequence.TerminationCondition = this.TerminateBasedOnLoopCount ? SequenceTerminationCondition.LoopCount : SequenceTerminationCondition.LoopUntilStop;
                    OnPropertyChanged("TerminateBasedOnTime");

                    if (isSecuritySequence)
                    {
                        this.Time = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [terminate based on loop count].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [terminate based on loop count]; otherwise, <c>false</c>.
        /// </value>
        public bool TerminateBasedOnLoopCount
        {
            get
            {
                return Sequence.TerminateBasedOnLoopCount;
            }
            set
            {
                if (value)
                {
                    // Mirrors the time setter: the current time flag decides between the combined
                    // and single conditions.
                    Sequence.TerminationCondition = this.TerminateBasedOnTime ? SequenceTerminationCondition.LoopTimeAndCount : SequenceTerminationCondition.LoopCount;
                }
                else
                {
                    Sequence.TerminationCondition = this.TerminateBasedOnTime ? SequenceTerminationCondition.LoopTime : SequenceTerminationCondition.LoopUntilStop;
                }
                OnPropertyChanged("TerminateBasedOnLoopCount");
            }
        }

        /// <summary>
        /// Gets or sets the global sequence type.
        /// </summary>
        /// <value>The type of the global sequence.</value>
        public SequenceType SequenceType
        {
            get
            {
                return Sequence.SequenceType;
            }
            set
            {
                Sequence.SequenceType = value;
            }
        }

        #endregion

        /// <summary>
        /// Appends a new sequence step.
        /// </summary>
        /// <returns>The new Visual Model View.</returns>
        public virtual SequenceStepModelView AddNewSequenceStep()
        {
            // The domain object creates and appends the step, and the collection returns the view
            // for that new step.
            return this.SequenceStepModelViewCollection.GetModelView(this.Sequence.AddNewSequenceStep());
        }

        /// <summary>
        /// Inserts a new sequence step.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The new Visual Model View.</returns>
        public virtual SequenceStepModelView InsertNewSequenceStep(int index)
        {
            return this.SequenceStepModelViewCollection.GetModelView(this.Sequence.AddNewSequenceStep(index));
        }

        /// <summary>
        /// Moves sequence step to right.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>Sequence Step model view</returns>
        public SequenceStepModelView MoveSequenceStepToRight(int index)
        {
            // The step is taken from position index - 1, so index is one above its zero-based
            // position. It is handed to MoveSequenceStep with index as the target, one place
            // further on. For example, index 2 moves the step at position 1 to 2.
            var sequenceStepMoved = this.Sequence.GetChildSequenceSteps()[index - 1];
            this.Sequence.MoveSequenceStep(index, sequenceStepMoved);
            return this.SequenceStepModelViewCollection.GetModelView(sequenceStepMoved);
        }

        /// <summary>
        /// Moves the sequence step to left.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>Sequence Step model view</returns>
        public SequenceStepModelView MoveSequenceStepToLeft(int index)
        {
            var sequenceStepMoved = this.Sequence.GetChildSequenceSteps()[index - 1];
            // The target is index - 2, one place before the step's zero-based position. For
            // example, index 3 moves the step at position 2 to 1.
            this.Sequence.MoveSequenceStep(index - 2, sequenceStepMoved);
            return this.SequenceStepModelViewCollection.GetModelView(sequenceStepMoved);
        }

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
            if (this.Sequence != null)
            {
                // The collection is built over the observable step list, so it follows steps added
                // or removed on the domain object.
                this.SequenceStepModelViewCollection = new SequenceStepModelViewCollection(this.Sequence.ObservableSequenceSteps, this);
            }
            // The sequence counts once toward the area's integration ID total. The property-change
            // handler later adds or removes that one.
            if (this.HasIntegrationId && this.AreaModelView != null)
            {
                this.AreaModelView.UpdateIntegrationIDSequenceCount(1, this.Id);
            }
        }

        /// <summary>
        /// Pastes sequence step
        /// </summary>
        /// <param name="source">source sequence step</param>
        public void PasteSequenceStep(SequenceStepModelView source)
        {
            source.SequenceStep.PasteObjectIn(this.DomainObject);
        }

        /// <summary>
        /// To add new preset assignment to sequence step
        /// </summary>
        /// <param name="assignableObjectModelView">model view</param>
        /// <returns>Preset Assignment Model view</returns>
        public PresetAssignmentModelView AddNewPresetAssignmentToSequenceStepCommand(AssignableObjectModelViewBase assignableObjectModelView, VenetianBlindAffectedProperties venetianBlindAffectedProperties)
        {
            return (PresetAssignmentModelView)ModelViewCache.GetModelView(this.Sequence.AddNewPresetAssignmentToSequenceStepCommand(assignableObjectModelView.AssignableObject, venetianBlindAffectedProperties), typeof(PresetAssignmentModelView));
        }

        /// <summary>
        /// Handles the <see cref="E:PropertyChanged" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);
            Sequence sequence = sender as Sequence;

            // Only HasIntegrationId changes raised by a Sequence adjust the count. It adds 1 when
            // the ID is gained and removes 1 when it is lost, balancing the 1 added at
            // initialization.
            if (e.PropertyName == "HasIntegrationId" && sequence != null && this.AreaModelView != null)
            {
                this.AreaModelView.UpdateIntegrationIDSequenceCount(this.HasIntegrationId ? 1 : -1, this.Id);
            }
        }

        /// <summary>
        /// Traverses through the programming assigned through the where programmed feature.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        /// <param name="displayObjectType">Type of the display object.</param>
        public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // When the sequence itself is not supported in the tree, its steps and presets attach
            // directly to the node passed in.
            if (IsSupportedInWhereProgrammedTree())
            {
                treeNode = treeNode.AddChildNode();
                treeNode.DisplayText = this.WhereProgrammedDisplayString();
            }

            // Traverse the SequenceSteps 
            ChildItemsForWhereProgrammed.OfType<SequenceStepModelView>().OrderBy(i => (i.Index)).ToList().ForEach(
                childItem =>
                {
                    // Steps are visited in Index order, and each adds its own child under the
                    // sequence node.
                    childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType);
                });

            // Traverse the Presets 
            var sequenceNode = treeNode;
            ChildItemsForWhereProgrammed.OfType<PresetModelView>().OrderBy(i => (i.Index)).ToList().ForEach(
                preset =>
                {
                    // Each preset's node is added directly under the sequence node, so the presets
                    // sit side by side.
                    treeNode = sequenceNode.AddChildNode();
                    // Only the first preset assignment is checked for chroma color programming.
                    var presetAssignmentChromaProgramming = preset.ChildItemsForWhereProgrammed.OfType<PresetAssignmentModelView>().FirstOrDefault();
                    bool isChromaProgrammed = presetAssignmentChromaProgramming != null && presetAssignmentChromaProgramming.IsChromaZoneProgrammedForColor;
                    if (isChromaProgrammed)
                    {
                        // The chroma assignment goes first in the node's items, and its display
                        // string plus ")" closes the text after it.
                        treeNode.ModelViewItems.Insert(0, presetAssignmentChromaProgramming);
                        treeNode.EndDisplayText = presetAssignmentChromaProgramming.ChromaZoneDisplayString + ")";
                    }
                    // The text opens a parenthesis, and GetClosingStringOfNode supplies the ending
                    // according to whether chroma programming was found.
                    treeNode.DisplayText = string.Format("{0} ({1}{2}", VisualIdManager.GetManager().GetString(I18NStringKey.PresetModelViewElementName), preset.WhereProgrammedDisplayString(), ProgrammingModelView.GetClosingStringOfNode(isChromaProgrammed));
                });
        }

        /// <summary>
        /// Constructs a display string when the WhereProgrammed is invoked.
        /// </summary>
        /// <returns>
        /// A string.
        /// </returns>
        public override string WhereProgrammedDisplayString()
        {
            // Produces the name followed by the sequence type's display string in parentheses.
            return this.Name + " (" + BelridorEnum.GetValueString(SequenceType) + ")";
        }
    }
}
