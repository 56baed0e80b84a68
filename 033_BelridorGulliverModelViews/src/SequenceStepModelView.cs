/*
 * Wraps one sequence step. It converts the stored next-step time between quarter-second units and
 * milliseconds, keeps the move-on-time flag tied to the step's next action type, and writes one
 * node into the where-programmed tree. The step's preset container view is created on first use
 * and reused, and StepPreset is looked up through ModelViewCache. When NextStepActionType changes
 * on the domain object, MoveToNextStepBasedOnTime is re-raised so bindings follow edits made
 * anywhere. Tree traversal treats the first where-programmed child as the step's preset.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// A view representing a <see cref="SequenceStep"/> domain object.
    /// </summary>
    public class SequenceStepModelView : DomainObjectModelViewBase,
        IParentModelViewType<SequenceModelView, Sequence>
    {
        #region Fields
            //Note: In QS Area Lighting systems, the 'SequenceSteps' (occupancy or vacancy timeouts) refer to 1/4 of a second intervals.
            //      In QS Other systems, the 'SequenceSteps' refer to milliseconds.
            //In addition, the 'SequenceStep's are represented in the VisualModelDataLayer with the same interval
            //as represented by the underlying Codelibrary.
        private const int QuarterSecondFactor = 4;

        /// <summary>
        /// Created on the first read of StepPresetContainer and reused afterwards.
        /// </summary>
        private PresetContainerModelView stepPresetContainerModelView;
        #endregion

        #region Properties
        internal SequenceStep SequenceStep
        {
            get
            {
                return (SequenceStep)DomainObject;
            }
        }

        /// <summary>
        /// Gets or sets the preset container model view.
        /// </summary>
        /// <value>The preset container model view.</value>
        public PresetContainerModelView StepPresetContainer
        {
            get
            {
                if (this.stepPresetContainerModelView == null)
                {
                    this.stepPresetContainerModelView = new PresetContainerModelView(this.SequenceStep.StepPresetContainer, this, PresetType.StepPreset);
                }

                return this.stepPresetContainerModelView;
            }
        }

        /// <summary>
        /// Sets the next step time.
        /// </summary>
        /// <value>The next step time.</value>
        public uint NextStepTime
        {
            get
            {
                // Worked example: a stored 240 reads as 240000/4 = 60000 ms. Integer division
                // truncates, so a stored 1 reads as 250.
                return (SequenceStep.NextStepTime * 1000) / QuarterSecondFactor;
            }
            set
            {
                // Worked example: 60000 ms stores 240. Any value below 250 ms stores 0, and
                // products beyond the uint range wrap in the default unchecked context.
                SequenceStep.NextStepTime = (value * QuarterSecondFactor) / 1000;
            }
        }

        /// <summary>
        /// Sets the step number.
        /// </summary>
        /// <value>The step number.</value>
        public ushort StepNumber
        {
            get
            {
                return SequenceStep.StepNumber;
            }
        }

        /// <summary>
        /// Gets or sets the state of the LED on <see cref="SiteVIEW"/>.
        /// </summary>
        /// <value>The state of the LED.</value>
        public LedState LedState
        {
            get
            {
                return SequenceStep.LedState;
            }
            set
            {
                SequenceStep.LedState = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [move to next step based on time].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [move to next step based on time]; otherwise, <c>false</c>.
        /// </value>
        public bool MoveToNextStepBasedOnTime
        {
            get
            {
                return SequenceStep.MoveToNextStepBasedOnTime;
            }
            set
            {
                // The action type is set before the time. True selects PressAndTime, and false selects
                // PressOnly.
                SequenceStep.NextStepActionType = value ? SequenceStepNextActionType.PressAndTime : SequenceStepNextActionType.PressOnly;
                if (value)
                {
                    // 60000 ms is stored as 240 quarter seconds, which is one minute.
                    this.NextStepTime = 60000;
                }
                else
                {
                    // A press-only step carries no timeout, so the time is cleared.
                    this.NextStepTime = 0;
                }
                OnPropertyChanged("MoveToNextStepBasedOnTime");
            }
        }

        /// <summary>
        /// Gets the first preset assignment (there can only be one).
        /// </summary>
        public PresetModelView StepPreset
        {
            get
            {
                PresetModelView modelview = null;
                if (SequenceStep.StepPreset != null)
                {
                    modelview = ModelViewCache.GetModelView<PresetModelView>(SequenceStep.StepPreset);
                }
                return modelview;
            }
        }
        #endregion

        /// <summary>
        /// Handles the PropertyChanged event of the DomainObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);
            if (e.PropertyName == "NextStepActionType")
            {
                // MoveToNextStepBasedOnTime is derived from NextStepActionType, so it is re-raised
                // whenever that changes.
                this.OnPropertyChanged("MoveToNextStepBasedOnTime");
            }
        }

        /// <summary>
        /// Pastes Sequence Step
        /// </summary>
        /// <param name="source">source sequence step</param>
        public void PasteSequenceStep(SequenceStepModelView source)
        {
            source.SequenceStep.PasteObjectIn(this.DomainObject);
        }

        /// <summary>
        /// Traverses through the programming assigned through the where programmed feature.
        /// </summary>
        /// <param name="treeNode">The tree node.</param>
        /// <param name="displayObjectType">Type of the display object.</param>
        public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // A node is always added here, with no support check of the kind the sequence makes.
            treeNode = treeNode.AddChildNode();

            // Requires at least one where-programmed child, which is taken as the step's preset,
            // and only its first preset assignment is checked for chroma.
            PresetAssignmentModelView presetAssignmentChromaProgramming = ChildItemsForWhereProgrammed[0].ChildItemsForWhereProgrammed.OfType<PresetAssignmentModelView>().FirstOrDefault();
            bool isChromaProgrammed = presetAssignmentChromaProgramming != null && presetAssignmentChromaProgramming.IsChromaZoneProgrammedForColor;
            if (isChromaProgrammed)
            {
                treeNode.ModelViewItems.Insert(0, presetAssignmentChromaProgramming);
                treeNode.EndDisplayText = presetAssignmentChromaProgramming.ChromaZoneDisplayString + ")";
            }
            // For example, this gives the step name followed by an opening parenthesis and the
            // preset's display string, with the closing text chosen by the chroma check.
            treeNode.DisplayText = string.Format("{0} ({1}{2}", Name, ChildItemsForWhereProgrammed[0].WhereProgrammedDisplayString(), ProgrammingModelView.GetClosingStringOfNode(isChromaProgrammed));
        }
    }
}
