/*
 * Represents a virtual keypad with numbered buttons, each paired with an LED. The number ranges
 * depend on whether the model is the standard or the HWI variant. Adding a button always creates
 * its LED first, then a button bound to that LED. The processor linked over Ethernet is held in a
 * lazy reference, which is loaded from the ProcessorAssignedViaEthernet column, given to the
 * association framework as callbacks and written back on save. CompileProcessorsToTransferTo reads
 * that link, or the ancestor link, to record which processors receive the keypad's data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// PhantomKeypad class.
    /// </summary>
    public class PhantomKeypad : ControlStationDevice, IAssociationObject<PhantomKeypad, Processor>
    {
        /// <summary>
        /// With these values the LED ranges (2001 to 4000 standard, 81 to 104 HWI) lie above the
        /// button ranges (1 to 2000 and 1 to 24), so a button and an LED on one keypad never share
        /// a number.
        /// </summary>
        public const int StartButtonComponentNumber = 1;
        public const int MaxButtonOrLedComponents = 2000;
        public const int StartLedComponentNumber = 2001;
        public const int MaxButtonOrLedComponentsForHWI = 24;
        public const int StartLedComponentNumberForHWI = 81;

        #region Lazy loaded properties
        /// <summary>
        /// The processor assigned to PhantomKeypad
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Processor> processorAssignedTo;
        #endregion

        /// <summary>
        /// Gets the max button or LED component numbers
        /// </summary>
        /// <value>Max number of button or LED components.</value>
        public ushort MaxComponentNumber
        {
            // The limit is chosen from the model's device type: 2000 for a standard keypad, 24 for
            // HWI, and 0 for any other type.
            get
            {
                ushort maxComponentNumber = 0;
                switch (ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType)
                {
                    case ControlStationDeviceType.PhantomKeypad:
                        {
                            maxComponentNumber = MaxButtonOrLedComponents;
                            break;
                        }
                    case ControlStationDeviceType.PhantomKeypadForHWI:
                        {
                            maxComponentNumber = MaxButtonOrLedComponentsForHWI;
                            break;
                        }
                }
                return maxComponentNumber;
            }
        }

        /// <summary>
        /// Gets Start LED component number
        /// </summary>
        /// <value>LED component number.</value>
        public ushort StartLEDComponentNumber
        {
            // Uses the same type switch as MaxComponentNumber and gives 2001 for a standard
            // keypad, 81 for HWI and 0 otherwise. AddNewPhantomLed and
            // PhantomLed.CalculateComponentNumber both offset from this value.
            get
            {
                ushort startLedComponentNumber = 0;
                switch (ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType)
                {
                    case ControlStationDeviceType.PhantomKeypad:
                        {
                            startLedComponentNumber = StartLedComponentNumber;
                            break;
                        }
                    case ControlStationDeviceType.PhantomKeypadForHWI:
                        {
                            startLedComponentNumber = StartLedComponentNumberForHWI;
                            break;
                        }
                }
                return startLedComponentNumber;
            }
        }

        #region BusinessRules
        /// <summary>
        /// Runs once before the type is first used. It registers the rules for pasting, for adding
        /// buttons past the limit and for Ethernet assignment, each with the message shown when the
        /// rule fails.
        /// </summary>
        static PhantomKeypad()
        {
            PastePhantomKeypadToPhantomKeyPadRule.Create(typeof(Commands.PasteCommand), typeof(PhantomKeypad), I18NStringKey.PasteInvalidErrorMessage);
            MaximumAllowedButtonsOnKeypadsRule.Create(typeof(Commands.AddNewChildCommand), typeof(PhantomKeypad), I18NStringKey.MaxPhantomKPButtonErorMessageString);
            // This rule is keyed to Processor as the target type, so it applies to assign commands
            // aimed at a processor rather than at this keypad.
            MaxNumberOfEthernetDevicesCanBeAssignedOnEthernetLink.Create(typeof(Commands.AssignItemCommand), typeof(Processor), I18NStringKey.MaximumPhantomKeypadAssignedViaEthernetToLinkMessage);
        }
        #endregion

        #region constructor

        /// <summary>
        /// For Fixup to work
        /// </summary>
        internal PhantomKeypad() : base()
        {
        }

        /// <summary>
        /// Every keypad built this way gets one phantom button group at once, and
        /// PhantomKeypadButton.ButtonGroupAssignedTo returns the first entry of ChildButtonGroups.
        /// The parameterless constructor adds no group.
        /// </summary>
        private PhantomKeypad(string name,
            ModelInfo modelInfo,
            ControlStation belridorParent) : base(name, modelInfo, belridorParent)
        {
            ChildButtonGroups.AddNewPhantomButtonGroup();
        }
        #endregion

        #region Factory method
        /// <summary>
        /// This is the only path to a keypad that starts with its button group.
        /// </summary>
        internal static PhantomKeypad Create(string name,
            ModelInfo modelInfo,
            ControlStation belridorParent)
        {
            return new PhantomKeypad(name, modelInfo, belridorParent);
        }

        #endregion

        /// <summary>
        /// Adds new child to the object
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <returns>New child object created.</returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            // An empty name reaches AddNewPhantomKeypadButton, which tests for null or empty and
            // then lets ChildButtons use its unnamed overload.
            return AddNewChildInternal(childObjectType, string.Empty);
        }

        /// <summary>
        /// Adds new child to the object
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="name">Name of the child to be added</param>
        /// <returns>New child object created.</returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            DomainObjectBase newChild;
            // Buttons take the phantom path, which creates the paired LED and picks the next free
            // button number. Every other child type goes to the base class.
            if (childObjectType == ObjectType.Button)
            {
                newChild = AddNewPhantomKeypadButton(name);
            }
            else
            {
                newChild = base.AddNewChildInternal(childObjectType, name);
            }

            return newChild;
        }

        /// <summary>
        /// Adds new child to the object using component number provided
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="name">Name of the child to be added</param>
        /// <param name="buttonComponentNumber">The button component number</param>
        /// <returns>New child object created.</returns>
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name, ushort buttonComponentNumber)
        {
            DomainObjectBase newChild;
            // Used when the button number must be kept, as when a button is cloned into another
            // keypad. For any other child type the number is ignored.
            if (childObjectType == ObjectType.Button)
            {
                newChild = AddNewPhantomKeypadButton(name, buttonComponentNumber);
            }
            else
            {
                newChild = base.AddNewChildInternal(childObjectType, name);
            }

            return newChild;
        }

        /// <summary>Compiles the processors to transfer to.</summary>
        /// <seealso cref="ControlStationDevice.CompileProcessorsToTransferTo()"/>
        public override void CompileProcessorsToTransferTo()
        {
            // If assigned through TCP, add the Master Processor's Id & all the assigned Processors Id together for fast lookup.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                // In the Quantum or MyRoom branch, the processor system comes from the processor
                // linked over Ethernet, and that processor's Id is the reference Id. If there is
                // no link, or the linked processor has no system, only the keypad Id is recorded.
                ProcessorSystem processorSystem = null;
                uint ethernetKeypadReferenceId = 0;
                if (ProcessorAssignedTo != null)
                {
                    processorSystem = ProcessorAssignedTo.ProcessorSystemAssignedTo;
                    ethernetKeypadReferenceId = ProcessorAssignedTo.Id;
                }

                if (processorSystem != null)
                {
                    // Every processor assigned to the system receives the keypad. For example, a
                    // system with processors 7 and 9, linked through processor 7, maps the keypad
                    // to [7, 9] with reference 7.
                    List<uint> ethernetProcessorIds = processorSystem.ObservableAssignedProcessors.Select(p => p.Id).ToList();
                    ObjectToProcessorMap.Add(this, ethernetProcessorIds, ethernetKeypadReferenceId);
                }
                else
                {
                    ObjectToProcessorMap.Add(Id);
                }
            }
            else
            {
                // Other products take the processor system from the Link ancestor. The cast throws
                // if that ancestor is not a ProcessorSystem, and null means there is no such
                // ancestor.
                ProcessorSystem processorSystem = (ProcessorSystem)GetAncestorObject(ObjectType.Link);
                if (processorSystem != null && processorSystem.GetAssignedProcessors().Count > 0)
                {
                    // Here the first assigned processor supplies the reference Id instead of a
                    // stored link. A system with no assigned processors falls through to the entry
                    // holding only the keypad Id.
                    Processor assignedProcessor = processorSystem.GetAssignedProcessors()[0];             
                    List<uint> ethernetProcessorIds = processorSystem.ObservableAssignedProcessors.Select(p => p.Id).ToList();
                    ObjectToProcessorMap.Add(this, ethernetProcessorIds, assignedProcessor.Id);      
                }
                else
                {
                    ObjectToProcessorMap.Add(Id);
                }
            }
        }

        #region public properties
        /// <summary>
        /// Gets Processor assigned to Phantomkeypad
        /// </summary>
        public Processor ProcessorAssignedTo
        {
            get
            {
                return LazyLoadedProcessorAssignedTo;
            }
        }
        #endregion

        #region private properties
        /// <summary>
        /// Wraps the lazy reference. The getter reads null when no reference exists. The setter
        /// reuses an existing reference or creates a new one, so assigning null on a fresh keypad
        /// still creates a reference that holds null.
        /// </summary>
        private Processor LazyLoadedProcessorAssignedTo
        {
            get
            {
                if (processorAssignedTo != null)
                {
                    return processorAssignedTo.Value;
                }

                return null;
            }

            set
            {
                if (processorAssignedTo != null)
                {
                    processorAssignedTo.Value = value;
                }
                else
                {
                    processorAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Processor>(value);
                }
            }
        }
        #endregion

        #region Helper Methods

        private PhantomKeypadButton AddNewPhantomKeypadButton(string name)
        {
            // The free number is sought among the existing button numbers, between 1 and
            // MaxComponentNumber.
            ushort newButtonComponentNumber = CollectionUtilities.GetNextAvailableNumber(ObservableButtons.Select(p => p.ComponentNumber).ToArray().ToArray(), StartButtonComponentNumber, MaxComponentNumber);
            return AddNewPhantomKeypadButton(name, newButtonComponentNumber);
        }

        private PhantomKeypadButton AddNewPhantomKeypadButton(string name, ushort buttonComponentNumber)
        {
            // The LED is created before the button so the button can be built bound to it. Each
            // new button therefore has its own LED, whose number is picked separately from the
            // button's.
            var newLed = AddNewPhantomLed();
            if (!string.IsNullOrEmpty(name))
            {
                return ChildButtons.AddNewPhantomKeypadButton(name, buttonComponentNumber, newLed);
            }
            else
            {
                return ChildButtons.AddNewPhantomKeypadButton(buttonComponentNumber, newLed);
            }
        }

        /// <summary>
        /// Add new Phantom LED.
        /// </summary>
        /// <returns></returns>
        private PhantomLed AddNewPhantomLed()
        {
            // LED numbers are searched from StartLEDComponentNumber up to MaxComponentNumber +
            // StartLEDComponentNumber - 1, which is 2001 to 4000 on a standard keypad and 81 to
            // 104 on HWI.
            ushort newLedComponentNumber = CollectionUtilities.GetNextAvailableNumber(ChildLeds.Select(p => p.ComponentNumber).ToArray().ToArray(), StartLEDComponentNumber, (ushort)(MaxComponentNumber + StartLEDComponentNumber - 1));
            return ChildLeds.AddNewPhantomLed(newLedComponentNumber);
        }

        /// <summary>
        /// Validates the range of a component number.
        /// </summary>
        /// <param name="componentNumber">The component number to validate</param>
        /// <returns>boolean which determines if the componentNumber is valid or not</returns>
        public bool ValidateRangeOfComponentNumber(int componentNumber)
        {
            return componentNumber >= StartButtonComponentNumber && componentNumber <= (MaxComponentNumber + StartLEDComponentNumber - 1);
        }

        #endregion

        #region Association methods
        /// <summary>
        /// Get, set and load are the three delegates handed to the association framework in
        /// SetAssociationCallback.
        /// </summary>
        private Processor GetAssociatedProcessor()
        {
            return LazyLoadedProcessorAssignedTo;
        }

        /// <summary>
        /// Raises the change and marks the keypad dirty only when the processor actually differs,
        /// so reassigning the same processor creates no unsaved change.
        /// </summary>
        private void SetAssociatedProcessor(Processor newProcessor)
        {
            if (LazyLoadedProcessorAssignedTo != newProcessor)
            {
                LazyLoadedProcessorAssignedTo = newProcessor;
                RaisePropertyChangeAndMarkDirty("ProcessorAssignedTo");
            }
        }

        /// <summary>
        /// Works like SetAssociatedProcessor but raises no change event and sets no dirty flag, so
        /// filling in the link creates no unsaved change.
        /// </summary>
        private void LoadAssociatedProcessor(Processor newProcessor)
        {
            if (LazyLoadedProcessorAssignedTo != newProcessor)
            {
                LazyLoadedProcessorAssignedTo = newProcessor;
            }
        }
        #endregion

        #region Association specific - Interface
        /// <summary>
        /// Sets the association callback.
        /// </summary>
        /// <param name="callbackMethods">The callback methods.</param>
        /// <seealso cref="IAssociationObject{PhantomKeypad,Processor}.SetAssociationCallback"/>
        public void SetAssociationCallback(AssociationCallbackMethods<PhantomKeypad, Processor> callbackMethods)
        {
            // The unassign delegate is fixed at the time of this call: the current processor's
            // UnassignItemInternal, or NullUnassignDelegate when no processor is linked.
            callbackMethods.SetCallbackMethods(GetAssociatedProcessor,
                SetAssociatedProcessor,
                LazyLoadedProcessorAssignedTo == null ? callbackMethods.NullUnassignDelegate : LazyLoadedProcessorAssignedTo.UnassignItemInternal,
                LoadAssociatedProcessor);
        }
        #endregion

        #region override
        /// <summary>
        /// Initializes a new instance of the <see cref="PhantomKeypad"/> class from Database.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <seealso cref="ControlStationDevice.InitializeFromDatabase"/>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Base columns are read first. Events stay suppressed while the Ethernet link is
            // restored, so loading raises no property changes.
            base.InitializeFromDatabase(reader);
            SuppressEvent = true;
            // A null column leaves the reference unset, so ProcessorAssignedTo reads null.
            // Otherwise only the Id is kept, and Processor.FetchProcessor resolves it on first
            // access.
            if (reader.GetUInt32("ProcessorAssignedViaEthernet") != null)
            {
                processorAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Processor>(
                       reader.GetUInt32("ProcessorAssignedViaEthernet"),
                       Processor.FetchProcessor);
            }
            // MarkOld runs while events are still suppressed.
            MarkOld();
            SuppressEvent = false;
        }

        /// <summary>
        /// Writes the CSD specific properties.
        /// </summary>
        /// <param name="writer">The writer.</param>
        protected override void WriteCSDSpecificProperties(IWriter writer)
        {
            // Writes null to the slider and receptacle columns, then writes this keypad's
            // processor Id, or null when it has no link.
            SliderControlStationDevice.WriteNullProperties(writer);
            ReceptacleControlStationDevice.WriteNullProperties(writer);
            if (ProcessorAssignedTo != null)
            {
                writer.Write("ProcessorAssignedViaEthernet", ProcessorAssignedTo.Id);
            }
            else
            {
                writer.Write("ProcessorAssignedViaEthernet", null as uint?);
            }
        }

        /// <summary>
        /// Writes the null properties specific to the object_PhantomKeypad
        /// </summary>
        /// <param name="writer">The writer.</param>
        internal static void WriteNullProperties(IWriter writer)
        {
            // Writes null to this keypad's column, so writers of other device types can blank it,
            // in the same way this class blanks the slider and receptacle columns.
            writer.Write("ProcessorAssignedViaEthernet", null as uint?);
        }
        #endregion
    }
}
