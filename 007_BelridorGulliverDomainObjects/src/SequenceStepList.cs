/*
 * Holds the ordered steps of a sequence or security mode. Fetch loads the steps from the project
 * database through a stored procedure. The AddNew and InsertNew overloads create a step of the
 * kind that matches the owner's object type and place it at the end or at a given index. A new
 * step gets either a name from the caller or one generated from the localized default base name
 * set in the constructor. Loading replaces OwnerOfTheList while it runs, so Fetch restores the
 * owner afterwards.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Data.Common;
using System.Data;
using System.Text;


namespace Belridor.Gulliver.DomainObjects
{
    internal class SequenceStepList : DomainObjectListBase<SequenceStep, Sequence>
    {
        public SequenceStepList(Sequence parent, string listName)
            : base(parent, listName)
        {
            // The localized text for a new sequence step becomes the base name that the AddNew and
            // InsertNew overloads without a name argument pass to GetNextObjectName.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.New_sequence_step, null);
        }


        /// <summary>
        /// Fetches the owning sequence by id before loading, because FetchSequenceStepList replaces
        /// OwnerOfTheList with another fetch; assigning the captured instance at the end leaves the
        /// list pointing at the sequence obtained first.
        /// </summary>
        public override void Fetch()
        {
            uint seqId = OwnerOfTheList.Id;
            Sequence capturedSequence = Sequence.Fetch(seqId);
            FetchSequenceStepList(seqId);
            OwnerOfTheList = capturedSequence;
        }

        /// <summary>
        ///     Fetch the list of sequence steps for the given sequence
        /// </summary>
        /// <param name="parentSequenceId"></param>
        private void FetchSequenceStepList(uint parentSequenceId)
        {
            // A sequence that is still new has no rows to read, so no query runs and the list is
            // left as it is.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_SequenceStepsInSequence"))
                {
                    dbProvider.Add("@SequenceID", new uint?(parentSequenceId));
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    this.OwnerOfTheList = Sequence.Fetch(parentSequenceId);
                    // List-changed events on the owner are switched off while rows are added one
                    // by one and switched back on after the last row.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Each row yields either a cached step or a new one built from the
                        // reader's current row.
                        SequenceStep sequenceStep = SequenceStep.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(sequenceStep);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public override SequenceStep AddNew()
        {
            // The name comes from GetNextObjectName, while the overloads that take a name use the
            // caller's text unchanged.
            SequenceStep newSequenceStep = CreateSequenceStep(this.GetNextObjectName(3));

            this.Add(newSequenceStep);

            return newSequenceStep;
        }

        public override SequenceStep InsertNew(int index)
        {
            SequenceStep newSequenceStep = CreateSequenceStep(this.GetNextObjectName(3));

            this.Insert(index, newSequenceStep);

            return newSequenceStep;
        }

        public override SequenceStep AddNew(string name)
        {
            SequenceStep newSequenceStep = CreateSequenceStep(name);

            this.Add(newSequenceStep);

            return newSequenceStep;
        }

        public override SequenceStep InsertNew(int index, string name)
        {
            SequenceStep newSequenceStep = CreateSequenceStep(name);

            this.Insert(index, newSequenceStep);

            return newSequenceStep;
        }

        protected override void InsertItem(int index, SequenceStep item)
        {
            base.InsertItem(index, item);
        }

        private PresetAssignment AddStepPresetPresetAssignment(PresetAssignment presetAssignment, SequenceStep sequenceStep)
        {
            PresetAssignment clonedPresetAssignment;
            // FCU devices and the four Shadeline recall-position groups get a full assignment that
            // carries the source's command type; every other assignment is recreated on the step
            // preset as unaffected and keeps only its command group.
            if (presetAssignment.AssignableObject.ControlType == ControlType.FCU || presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.ShadelineRecallPositionOpen 
		|| presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.ShadelineRecalllPositionClose 
		|| presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.ShadelineRecallPositionPreset1 
		|| presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.ShadelineRecallPositionPreset2)
            {
                clonedPresetAssignment = sequenceStep.StepPreset.AddNewPresetAssignment(
                    presetAssignment.AssignableObject,
                    presetAssignment.AssignmentCommandType);
            }
            else
            {
                clonedPresetAssignment = sequenceStep.StepPreset.AddNewUnaffectedPresetAssignment(
                    presetAssignment.AssignableObject,
                    presetAssignment.AssignmentCommandGroup);
            }

            return clonedPresetAssignment;
        }

        /// <summary>
        /// Create sequence or security mode step based on the owner of the list.
        /// </summary>
        /// <param name="name">name of the step</param>
        /// <returns>created sequence/ security mode step</returns>
        /// <exception cref="BelridorInvalidArgumentException"></exception>
        private SequenceStep CreateSequenceStep(string name)
        {
            SequenceStep sequenceStep;

            switch (this.OwnerOfTheList.ObjectType)
            {
                case ObjectType.Sequence:
                    sequenceStep = SequenceStep.Create(name, this.OwnerOfTheList);
                    break;

                case ObjectType.SecurityMode:
                    sequenceStep = SecurityModeSequenceStep.Create(name, this.OwnerOfTheList);
                    break;

                default:
                    // Only Sequence and SecurityMode owners can hold steps; any other object type
                    // raises an exception that names that type.
                    throw new BelridorInvalidArgumentException(I18NStringKey.Unimplemented_case_exception0, this.OwnerOfTheList.ObjectType);
            }

            return sequenceStep;
        }
    }
}
