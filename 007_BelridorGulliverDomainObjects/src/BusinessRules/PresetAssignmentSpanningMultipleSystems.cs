/*
 * Raises a design-time warning when a preset assignment and the object it targets are sent to
 * processors in more than one processor system. ValidateRule picks one of three paths from where
 * the assignment sits and what it targets. The general path merges the processor IDs of the parent
 * and the target and compares their systems. The sequence path checks that every system the
 * assignment reaches is also reached by the sequence. The occupancy path uses
 * CheckForInvalidProcessorSystemsProgramming. Processor IDs become system IDs through the shared
 * Compiler.ProcessorToSystemMap instance. On a conflict, RaiseError or ThrowAppropriateError walks
 * the assignment's ancestors in a fixed order and builds a Warning-severity ValidationError; null
 * means no warning.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules {
    #region Using Directives

    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using System;
    #endregion

    /// <summary>
    /// This class implements the rules of preset assignments that are programmed between two or more processor systems.
    /// </summary>
    internal class PresetAssignmentSpanningMultipleSystems : PostValidationBusinessRuleBase {

         
        //US89494: Block Spanning Advanced Conditional preset assignments between systems.
        private const int i18nAreaReasonMessageStringId = 8883;                       // Space "{0}" has an invalid relationship with the selected preset.
        /// <summary>
        /// Each ID is a key into the localized string table, cast to I18NStringKey where it is
        /// used; most containers have an error text that names the object and a reason text that
        /// becomes the second argument of ValidationError.
        /// </summary>
        private const int i18nSceneErrorMessageStringId = 21779;                      // Scene "{0}" in Space "{1}" has an invalid relationship with assignments.
        private const int i18nShadeGroupReasonMessageStringId = 8997;                 // Shade group "{0}" has an invalid relationship with the selected preset.
        private const int i18nShadeGroupErrorMessageStringId = 8998;                  // Shade group "{0}" has an invalid relationship with assignments.
        private const int i18nPartitionWallReasonMessageStringId = 8999;              // Partition wall "{0}" has an invalid relationship with the selected preset.
        private const int i18nPartitionWallErrorMessageStringId = 9000;               // Partition wall "{0}" has an invalid relationship with assignments.
        private const int i18nOccupancyGroupErrorStringId = 21740;                    // Group "{0}" has an invalid relationship with assignments.
        private const int i18nOccupancyGroupReasonStringId = 21741;                   // Group "{0}" has an invalid relationship with the selected preset.
        private const int i18nButtonReasonMessageStringId = 8857;                     // Keypad button "{0}" has an invalid relationship with the selected preset.
        private const int i18nButtonErrorMessageStringId = 21689;                     // Keypad button "{0}" has an invalid relationship with assignments.
        private const int i18nInputClosureReasonMessageStringId = 9074;               // Contact closure input "{0}" has an invalid relationship with the selected preset.
        private const int i18nInputClosureErrorMessageStringId = 9073;                // Contact closure input "{0}" has an invalid relationship with assignments.
        /// <summary>
        /// The error and reason IDs for lighting objects hold the same value, so both parts of that
        /// warning show the same text.
        /// </summary>
        private const int i18nLightingObjectErrorMessageStringId = 10799;              // Some areas have invalid assignments to target loads or channels.
        private const int i18nLightingObjectReasonMessageStringId = 10799;              // Some areas have invalid assignments to target loads or channels.
        private const int i18nSharedSceneErrorMessageStringId = 29467;                // Shared scene "{0}" has an invalid relationship with area "{0}".
        private const int i18nSharedSceneReasonMessageStringId = 29468;               // Shared scene "{0}" has an invalid relationship with area "{0}".
        private const int i18nAreaSequenceErrorMessageStringId = 29496;                  // Area Sequence “{0}" has an invalid relationship with assignments.
        private const int i18nAreaSequenceReasonMessageStringId = 29495;                 // Area Sequence “{0}" has an invalid relationship with assignments.
        private const int i18nDefaultReasonMessageStringId = 8994;                    // An event has an invalid relationship with an assignment.
        private const int i18nSequenceErrorMessageStringId = 12294;                  // Global sequence "{0}" has an invalid relationship with assignments.
        private const int i18nSequenceCCIReasonMessageStringId = 12297;              // Global sequence "{0}" has an invalid relationship with assignments to contact closure input"{1}".
        private const int i18nSequenceButtonReasonMessageStringId = 12298;           // Global sequence "{0}" has an invalid relationship with assignments to keypad button "{1}".
        private const int i18nSequencePresentAssignmentReasonMessageStringId = 12299;// Global sequence "{0}" has a relationship with an assignment. Move the sequence and target loads to the same processor system.
        private const int i18nAdvancedConditionalReasonMessageStringId = 22733;      // Advanced Conditionals
        /// <summary>
        /// These three IDs are the trigger-specific texts used for advanced conditional containers;
        /// each is filled into the auditRuleContainerMessageStringId format together with the
        /// container path and the trigger name.
        /// </summary>
        private const int buttonErrorMessageStringId = 21937;                        // Keypad Button "{0}" in the Trigger '{1}' has an invalid relationship with the selected preset.
        private const int occupancyErrorMessageStringId = 21851;                     // Group "{0}" in the Trigger '{1}' has an invalid relationship with the selected preset.
        private const int cciSensorConnectionErrorMessageStringId = 21846;           // Contact closure input "{0}" in Trigger '{1}' has an invalid relationship with the selected preset
        private const int auditRuleContainerMessageStringId = 21811;                 // {0} {1} \n {2}
        private const int advancedConditionalSceneWithPresetAssignmentStringId = 22848; // Scene "{0}" in Preset Assignment "{1}".

        /// <summary>
        /// Set once by the static constructor and shared by every instance; all message building
        /// goes through it except the shared-scene branch of RaiseError, which fetches a reader
        /// again.
        /// </summary>
        private static IBelridorI18NReaderInstance i18nManager;

        /// <summary>
        /// Exposes as a typed key the same ID that RaiseError uses as the reason text for
        /// area-sequence warnings.
        /// </summary>
        public static I18NStringKey I18nAreaSequenceReasonMessageStringKey {
            get {
                return (I18NStringKey)i18nAreaSequenceReasonMessageStringId;
            }
        }

        /// <summary>
        /// Initializes the localized string reader used by the <see cref="PresetAssignmentSpanningMultipleSystems"/> class.
        /// </summary>
        static PresetAssignmentSpanningMultipleSystems() {
            // A static constructor runs before the first use of the type, so the reader exists
            // before Create or any validation call.
            i18nManager = BelridorI18NReader.GetReader().GetInstance();
        }

        /// <summary>
        /// Initializes an instance of this <see cref="PresetAssignmentSpanningMultipleSystems"/> class that implements the default rule.
        /// </summary>
        private PresetAssignmentSpanningMultipleSystems()
            : base(typeof(PresetAssignment), true, (I18NStringKey)i18nDefaultReasonMessageStringId, BusinessRuleSeverity.Warning)
        {

        }

        /// <summary>
        /// Returns an instance of this <see cref="PresetAssignmentSpanningMultipleSystems"/> class.
        /// </summary>
        public static PresetAssignmentSpanningMultipleSystems Create() {
            // The constructor is private, so this is the only way to get an instance; each one
            // passes the base the PresetAssignment type, true, the default reason key and Warning
            // severity.
            return new PresetAssignmentSpanningMultipleSystems();
        }

        /// <summary>
        /// Validates the tested <see cref="IDomainObject"/> objects.
        /// </summary>
        /// <param name="target">Type of the target as <see cref="IDomainObject"/>.</param>
        /// <returns>Returns the <see cref="ValidationError"/> object to be shown to the user.</returns>
        protected override ValidationError ValidateRule(IDomainObject target) {
            // Targets that are not preset assignments fall through to the final return null and
            // never produce a warning.
            if (target is PresetAssignment) {
                PresetAssignment presetAssignment = target as PresetAssignment;
                // The general path skips assignments under a timeclock, under a global sequence or
                // under an occupancy group, as well as targets that are area scenes, occupancy
                // groups, area shade groups, occupancy programs or sequences that
                // IsGlobalSequenceProgrammed accepts. Skipped sequence targets go to the next
                // branch, and occupancy cases go to the third. Anything else that is skipped gets
                // no warning.
                if (presetAssignment.GetAncestorObject(ObjectType.TimeClock) == null &&
                    presetAssignment.IsAncestorNotAGlobalSequence() &&
                    presetAssignment.GetAncestorObject(ObjectType.OccupancyGroup) == null &&
                    presetAssignment.AssignableObject.ObjectType != ObjectType.AreaScene &&
                    presetAssignment.AssignableObject.ObjectType != ObjectType.OccupancyGroup &&
                    presetAssignment.AssignableObject.ObjectType != ObjectType.AreaShadeGroup  && 
                    !IsGlobalSequenceProgrammed(presetAssignment) && 
                    presetAssignment.AssignableObject.ObjectType != ObjectType.OccupancyProgram) {
                    // A target sent to no processor at all counts as a conflict at once, before
                    // any system comparison.
                    if (!CheckAssignableObjectSentToAProcessor(presetAssignment)) {
                        return RaiseError(presetAssignment);
                    }
                    // Builds the union of the parent's and the target's processor IDs without
                    // duplicates. For example, parent {1,2} and target {2,5} give {1,2,5}.
                    List<uint> processorSystemToTransferToIds = new List<uint>(presetAssignment.BelridorParent.ProcessorsToTransferToIds);
                    foreach (uint item in presetAssignment.AssignableObject.ProcessorsToTransferToIds) {
                        if (!processorSystemToTransferToIds.Contains(item)) {
                            processorSystemToTransferToIds.Add(item);
                        }
                    }

                    // An empty union gives nothing to compare, so the method falls through to
                    // null.
                    if (processorSystemToTransferToIds.Count > 0) {
                        using (IEnumerator<uint> i = processorSystemToTransferToIds.GetEnumerator()) {
                                if (i.MoveNext()) {
                                    // The first processor's system becomes the reference. Unmapped
                                    // processors (null) are skipped, and the first mapped one
                                    // replaces a null reference. For example, systems null, 7, 7
                                    // give no warning, while 7, null, 9 warn on the 9.
                                    uint? systemId = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ProcessorToSystemMap.Instance.GetSystemIdForProcessor(i.Current);
                                    while (i.MoveNext()) {
                                        uint? otherSystemId = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ProcessorToSystemMap.Instance.GetSystemIdForProcessor(i.Current);
                                        if (otherSystemId != null) {
                                            if (systemId == null) {
                                                systemId = otherSystemId;
                                            } else if (systemId != otherSystemId) {
                                                return RaiseError(presetAssignment);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                   
                }
                else if (presetAssignment.AssignableObject.ObjectType == ObjectType.Sequence || presetAssignment.AssignableObject.ObjectType == ObjectType.GlobalSequence) {
                    // Keys are system IDs reached by the assignment itself; each value becomes
                    // true once the sequence also reaches that system.
                    Dictionary<uint?, bool> transferIdForSystemTransferCount = new Dictionary<uint?, bool>();
                    uint? systemId;
                    // This branch uses the assignment's own processor IDs, not its parent's as the
                    // general path does; unmapped processors add no key.
                    foreach (var item in presetAssignment.ProcessorsToTransferToIds) {
                        systemId = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ProcessorToSystemMap.Instance.GetSystemIdForProcessor(item);
                        if (systemId != null && !transferIdForSystemTransferCount.ContainsKey(systemId)) {
                            transferIdForSystemTransferCount.Add(systemId, false);
                        }
                    }
                    // Systems that only the sequence reaches are ignored, so a sequence sent more
                    // widely than the assignment is never a conflict on its own.
                    foreach (var item in presetAssignment.AssignableObject.ProcessorsToTransferToIds) {
                        systemId = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ProcessorToSystemMap.Instance.GetSystemIdForProcessor(item);
                        if (systemId != null && transferIdForSystemTransferCount.ContainsKey(systemId)) {
                            transferIdForSystemTransferCount[systemId] = true;
                        }
                    }
                    // Warns when any system of the assignment is missing from the sequence. For
                    // example, assignment {1,2} and sequence {1} warn, while assignment {1} and
                    // sequence {1,3} do not. An empty dictionary gives 0 == 0, so no warning.
                    if (transferIdForSystemTransferCount.Count(keyValuePair => keyValuePair.Value) != transferIdForSystemTransferCount.Count) { 
                        // The reason text depends on the container: a contact closure is checked
                        // first, then a keypad button, and otherwise the assignment's own path is
                        // named. All three use the same error key with the sequence name first.
                        var containerObject = presetAssignment.GetAncestorObject(ObjectType.ContactClosureInputSensorConnection);
                        if (containerObject != null) {                             
                            return new ValidationError(i18nManager.GetString((I18NStringKey)i18nSequenceErrorMessageStringId, presetAssignment.AssignableObject.Name), i18nManager.GetString((I18NStringKey)i18nSequenceCCIReasonMessageStringId, presetAssignment.AssignableObject.Name, ((ContactClosureInputSensorConnection)containerObject).Path.UserUnderstandablePath), BusinessRuleSeverity.Warning);
                        }
                        containerObject = presetAssignment.GetAncestorObject(ObjectType.Button);
                        if (containerObject != null) {
                            return new ValidationError(i18nManager.GetString((I18NStringKey)i18nSequenceErrorMessageStringId, presetAssignment.AssignableObject.Name), i18nManager.GetString((I18NStringKey)i18nSequenceButtonReasonMessageStringId, presetAssignment.AssignableObject.Name, ((KeypadButton)containerObject).Path.UserUnderstandablePath), BusinessRuleSeverity.Warning);
                        }
                        return new ValidationError(i18nManager.GetString((I18NStringKey)i18nSequenceErrorMessageStringId, presetAssignment.AssignableObject.Name, presetAssignment.Path.UserUnderstandablePath), i18nManager.GetString((I18NStringKey)i18nSequencePresentAssignmentReasonMessageStringId, null), BusinessRuleSeverity.Warning);
                    }
                }
                else if (presetAssignment.GetAncestorObject(ObjectType.OccupancyGroup)!=null || presetAssignment.AssignableObject.ObjectType == ObjectType.OccupancyGroup) {
                    if (CheckForInvalidProcessorSystemsProgramming(presetAssignment)) {
                        ValidationError validationError;                   
                        // ThrowAppropriateError leaves the out value null when no known container
                        // is found, and then this rule gives no warning.
                        ThrowAppropriateError(presetAssignment, out validationError);
                        if (validationError != null) {
                            return validationError;
                        }
                    }
                }
            }
            // Null tells the framework the assignment passed this rule.
            return null;
        }

        // check if the Object is under global sequence and it is programmed
        private bool IsGlobalSequenceProgrammed( PresetAssignment presetAssignment)
        {
            // Returns true when the sequence target is not owned directly by an area, which sends
            // it to the sequence path. A Sequence is tested through its parent, and a
            // GlobalSequence through its grandparent. Every other target type returns false.
            switch (presetAssignment.AssignableObject.ObjectType)
            {
                case ObjectType.Sequence:
                    return (((Sequence)(presetAssignment.AssignableObject)).BelridorParent.ObjectType != ObjectType.Area);
                case ObjectType.GlobalSequence:
                    return (((DomainObjectBase)(presetAssignment.AssignableObject)).BelridorParent.BelridorParent.ObjectType != ObjectType.Area);
              
                default:
                    return false;
            }
        }
       
        /// <summary>
        /// Reports a conflict when the assignment's own processors map to more than one system
        /// entry, or when a system they reach is not reached by the target.
        /// </summary>
        private static bool CheckForInvalidProcessorSystemsProgramming(PresetAssignment presetAssignment) {

            // The IDs come from the assignment itself, unlike the general path, which merges
            // parent and target.
            ReadOnlyCollection<uint> systemIdsSendToBubbles = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ProcessorToSystemMap.Instance.GetSystemIdsForProcessorIds(presetAssignment.ProcessorsToTransferToIds.ToList());
            // If the option  is not programmed between the systems but it is sent to multiple systems
            if (systemIdsSendToBubbles.Count > 1 || CheckForPresetAssignmentAndAssignableObjectSentToDifferentProcessorSystem(presetAssignment, systemIdsSendToBubbles))
        {
            return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true as soon as one of the given systems is absent from the target's systems.
        /// For example, {4} against target {4,6} is false, and {4} against {6} is true. An empty
        /// list, or a target that is not a ProjectDomainObjectBase, gives false.
        /// </summary>
        private static bool CheckForPresetAssignmentAndAssignableObjectSentToDifferentProcessorSystem(PresetAssignment presetAssignment, ReadOnlyCollection<uint> processorSystemToTransferToIds) {
            ProjectDomainObjectBase projectDomainObject = presetAssignment.AssignableObject as ProjectDomainObjectBase;
            if (projectDomainObject != null) {
                ReadOnlyCollection<uint> transferGroupToSystemIds = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ProcessorToSystemMap.Instance.GetSystemIdsForProcessorIds(projectDomainObject.ProcessorsToTransferToIds.ToList());
                foreach (uint systemId in processorSystemToTransferToIds) {
                    if (!transferGroupToSystemIds.Contains(systemId)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Never throws; it only sets the out value. Containers are checked in order: scene (a
        /// shade group inside it first), partition wall, contact closure, button, lighting object
        /// preset, occupancy group. The first match wins, and the value stays null if none matches.
        /// </summary>
        private void ThrowAppropriateError(PresetAssignment presetAssignment, out ValidationError validationError) {
            validationError = null;
            if (presetAssignment.GetAncestorObject(ObjectType.Scene) != null) {
                // A shade group inside a scene takes precedence, so its path is named instead of
                // the scene.
                if(presetAssignment.GetAncestorObject(ObjectType.ShadeGroup) != null)
                    {
                    validationError = new ValidationError(i18nManager.GetString((I18NStringKey)i18nShadeGroupErrorMessageStringId, ((ShadeGroup)(presetAssignment.GetAncestorObject(ObjectType.ShadeGroup))).Path.UserUnderstandablePath), i18nManager.GetString((I18NStringKey)i18nShadeGroupReasonMessageStringId), BusinessRuleSeverity.Warning);
                    return;
                    }
                var scene = presetAssignment.GetAncestorObject(ObjectType.Scene) as Scene;
                // The scene message is filled with the scene's name and the path of the area above
                // the assignment.
                validationError = new ValidationError(i18nManager.GetString((I18NStringKey)i18nSceneErrorMessageStringId, scene.Name, ((Area)(presetAssignment.GetAncestorObject(ObjectType.Area))).Path.UserUnderstandablePath), i18nManager.GetString((I18NStringKey)i18nAreaReasonMessageStringId), BusinessRuleSeverity.Warning);
                return;
            }
            if (presetAssignment.GetAncestorObject(ObjectType.PartitionWall) != null) {
                validationError = new ValidationError(i18nManager.GetString((I18NStringKey)i18nPartitionWallErrorMessageStringId, ((PartitionWall)(presetAssignment.GetAncestorObject(ObjectType.PartitionWall))).Path.UserUnderstandablePath), i18nManager.GetString((I18NStringKey)i18nPartitionWallReasonMessageStringId), BusinessRuleSeverity.Warning);
                return;
            }
            if (presetAssignment.GetAncestorObject(ObjectType.ContactClosureInputSensorConnection) != null) {
                // Names the contact closure input by its user-readable path.
                validationError = new ValidationError(i18nManager.GetString((I18NStringKey)i18nInputClosureErrorMessageStringId, ((ContactClosureInputSensorConnection)(presetAssignment.GetAncestorObject(ObjectType.ContactClosureInputSensorConnection))).Path.UserUnderstandablePath), i18nManager.GetString((I18NStringKey)i18nInputClosureReasonMessageStringId), BusinessRuleSeverity.Warning);
                return;
            }
            if (presetAssignment.GetAncestorObject(ObjectType.Button) != null) {
                var assignableObject = presetAssignment.AssignableObject as DomainObjectBase;
                // The button message gets the button path and the target's name as its two
                // arguments.
                validationError = new ValidationError(i18nManager.GetString((I18NStringKey)i18nButtonErrorMessageStringId, ((KeypadButton)(presetAssignment.GetAncestorObject(ObjectType.Button))).Path.UserUnderstandablePath, assignableObject.Name), i18nManager.GetString((I18NStringKey)i18nButtonReasonMessageStringId), BusinessRuleSeverity.Warning);
                return;
            }
            if (presetAssignment.GetAncestorObject(ObjectType.LightingObjectPreset) != null) {
                // The lighting object message has no placeholders, so no object is named.
                validationError = new ValidationError(i18nManager.GetString((I18NStringKey)i18nLightingObjectErrorMessageStringId), i18nManager.GetString((I18NStringKey)i18nLightingObjectReasonMessageStringId), BusinessRuleSeverity.Warning);
                return;
            }
            if (presetAssignment.GetAncestorObject(ObjectType.OccupancyGroup) != null) {
                var occupancyGroup = (OccupancyGroup)(presetAssignment.GetAncestorObject(ObjectType.OccupancyGroup));
                // The occupancy group is named by the path of its first associated area.
                validationError = new ValidationError(i18nManager.GetString((I18NStringKey)i18nOccupancyGroupErrorStringId, occupancyGroup.FirstAssociatedArea.Path.UserUnderstandablePath), i18nManager.GetString((I18NStringKey)i18nOccupancyGroupReasonStringId), BusinessRuleSeverity.Warning);
            }
       
        }

        /// <summary>
        /// Returns a trigger name for advanced conditional messages. With a Trigger ancestor, the
        /// name comes from the programming model for that trigger and the given container.
        /// Otherwise, if the parent is a preset created for ACPM, it formats the preset and target
        /// names. In every other case it returns an empty string.
        /// </summary>
        private static string GetNameForTriggerForAdvancedConditional(PresetAssignment presetAssignment, DomainObjectBase parentObject)
        {
            var name = string.Empty;
             //get name for trigger
            if(presetAssignment.GetAncestorObject(ObjectType.Trigger)is Trigger trigger)
            {
               name = AdvancedConditionalProgrammingModel.GetNameForTrigger(trigger, parentObject);
            }
            else if(presetAssignment.BelridorParent.ObjectType == ObjectType.Preset && ((Preset)presetAssignment.BelridorParent).IsPresetCreatedForACPM)
            {
               // case of ACPM with other trigger type. therefore it goes into else part               
                name = i18nManager.GetString((I18NStringKey)advancedConditionalSceneWithPresetAssignmentStringId, presetAssignment.BelridorParent.Name, presetAssignment.AssignableObject.Name);
            }                      

            return name;
        }

        /// <summary>
        /// Returns false only when the target has no processor IDs; the general path treats that as
        /// a conflict.
        /// </summary>
        private static bool CheckAssignableObjectSentToAProcessor(PresetAssignment presetAssignment)
        {
            if (presetAssignment.AssignableObject.ProcessorsToTransferToIds.Count == 0)
            {
                return false;
            }
            return true;
        }
       
        /// <summary>
        /// Uses the same container order as ThrowAppropriateError. The difference is that contact
        /// closures, buttons and occupancy groups under the advanced conditional model get a
        /// composite message that includes the trigger name. When no occupancy group is found, it
        /// also tries the shared-preset and area-sequence cases. Returns null when nothing matches.
        /// </summary>
        private static ValidationError RaiseError(PresetAssignment presetAssignment)
        {
            DomainObjectBase parentObject = null;            
            if (presetAssignment.GetAncestorObject(ObjectType.Scene) != null) {
                if(presetAssignment.GetAncestorObject(ObjectType.ShadeGroup) != null)
                    {                   
                    return new ValidationError(i18nManager.GetString((I18NStringKey)i18nShadeGroupErrorMessageStringId, ((ShadeGroup)(presetAssignment.GetAncestorObject(ObjectType.ShadeGroup))).Path.UserUnderstandablePath), i18nManager.GetString((I18NStringKey)i18nShadeGroupReasonMessageStringId), BusinessRuleSeverity.Warning);
                    }
                var scene = presetAssignment.GetAncestorObject(ObjectType.Scene) as Scene;
                return new ValidationError(i18nManager.GetString((I18NStringKey)i18nSceneErrorMessageStringId, scene.Name, ((Area)(presetAssignment.GetAncestorObject(ObjectType.Area))).Path.UserUnderstandablePath), i18nManager.GetString((I18NStringKey)i18nAreaReasonMessageStringId), BusinessRuleSeverity.Warning);
            }
            if (presetAssignment.GetAncestorObject(ObjectType.PartitionWall) != null) {
                return new ValidationError(i18nManager.GetString((I18NStringKey)i18nPartitionWallErrorMessageStringId, ((PartitionWall)(presetAssignment.GetAncestorObject(ObjectType.PartitionWall))).Path.UserUnderstandablePath), i18nManager.GetString((I18NStringKey)i18nPartitionWallReasonMessageStringId), BusinessRuleSeverity.Warning);
            }
            // TryGetAncestorObject stores the container in parentObject, so the cast below reuses
            // it instead of searching again.
            if (presetAssignment.TryGetAncestorObject(ObjectType.ContactClosureInputSensorConnection, out parentObject)) {
                var cciSensorConnection = parentObject as ContactClosureInputSensorConnection;
                if (cciSensorConnection.ProgrammingModel.ProgrammingModelType == ProgrammingModelType.AdvancedConditionalProgramModel)
                {
                    // Fills the container format with three parts: the localized trigger-specific
                    // text, the contact closure path and the trigger name. The reason is the
                    // advanced conditionals text.
                    return new ValidationError(i18nManager.GetString((I18NStringKey)auditRuleContainerMessageStringId,
                                                                i18nManager.GetString((I18NStringKey)cciSensorConnectionErrorMessageStringId,
                                                                                    I18NManager.CurrentCulture), cciSensorConnection.Path.UserUnderstandablePath,
                                                                GetNameForTriggerForAdvancedConditional(presetAssignment, cciSensorConnection)),
                                                i18nManager.GetString((I18NStringKey)i18nAdvancedConditionalReasonMessageStringId,
                                                                                I18NManager.CurrentCulture), BusinessRuleSeverity.Warning);
                }
                // Under the standard programming model, the plain contact-closure message is used.
                return new ValidationError(i18nManager.GetString((I18NStringKey)i18nInputClosureErrorMessageStringId, cciSensorConnection.Path.UserUnderstandablePath), i18nManager.GetString((I18NStringKey)i18nInputClosureReasonMessageStringId), BusinessRuleSeverity.Warning);
            }
            if (presetAssignment.TryGetAncestorObject(ObjectType.Button, out parentObject)) {
                var buttonObject = (KeypadButton)parentObject;
                // Advanced conditional buttons get the composite message, built like the contact
                // closure one but with the button text and the button as the trigger's container.
                if (buttonObject.ProgrammingModel.ProgrammingModelType == ProgrammingModelType.AdvancedConditionalProgramModel)
                {
                // US 67615: Prevent a Advanced_Conditional button from being assigned to a sequence in another processor
                 return new ValidationError(i18nManager.GetString((I18NStringKey)auditRuleContainerMessageStringId,
                                                                i18nManager.GetString((I18NStringKey)buttonErrorMessageStringId,
                                                                                    I18NManager.CurrentCulture), buttonObject.Path.UserUnderstandablePath,
                                                                GetNameForTriggerForAdvancedConditional(presetAssignment, buttonObject)),
                                                i18nManager.GetString((I18NStringKey)i18nAdvancedConditionalReasonMessageStringId,
                                                                                I18NManager.CurrentCulture), BusinessRuleSeverity.Warning);
                }
                var assignableObject = presetAssignment.AssignableObject as DomainObjectBase;
                // Under the standard model, the button path and the target's name are used, as in
                // ThrowAppropriateError.
                return new ValidationError(i18nManager.GetString((I18NStringKey)i18nButtonErrorMessageStringId, ((KeypadButton)(presetAssignment.GetAncestorObject(ObjectType.Button))).Path.UserUnderstandablePath, assignableObject.Name), i18nManager.GetString((I18NStringKey)i18nButtonReasonMessageStringId), BusinessRuleSeverity.Warning);
            }
            if (presetAssignment.GetAncestorObject(ObjectType.LightingObjectPreset) != null) {
                // Uses the same fixed lighting object texts as ThrowAppropriateError.
                return new ValidationError(i18nManager.GetString((I18NStringKey)i18nLightingObjectErrorMessageStringId), i18nManager.GetString((I18NStringKey)i18nLightingObjectReasonMessageStringId), BusinessRuleSeverity.Warning);
            }
            if (presetAssignment.TryGetAncestorObject(ObjectType.OccupancyGroup, out parentObject)) {
                var occupancyGroup = parentObject as OccupancyGroup;
                // Only advanced conditional occupancy groups give a warning here. The trigger name
                // is resolved against the group's first associated area, and a standard-model
                // group falls through to null.
                if (occupancyGroup.ProgrammingModel.ProgrammingModelType == ProgrammingModelType.AdvancedConditionalProgramModel)
                {
                    return new ValidationError(i18nManager.GetString((I18NStringKey)auditRuleContainerMessageStringId,
                                                                i18nManager.GetString((I18NStringKey)occupancyErrorMessageStringId,
                                                                                    I18NManager.CurrentCulture), 
                                                                occupancyGroup.FirstAssociatedArea.Path.UserUnderstandablePath,
                                                                GetNameForTriggerForAdvancedConditional(presetAssignment, occupancyGroup.FirstAssociatedArea)),
                                                i18nManager.GetString((I18NStringKey)i18nAdvancedConditionalReasonMessageStringId,
                                                                                I18NManager.CurrentCulture), BusinessRuleSeverity.Warning);
                }
            }                     
            else {
                // Override rule
                if (presetAssignment.BelridorParent is Preset && ((Preset)presetAssignment.BelridorParent).IsShared && presetAssignment.GetAncestorObject(ObjectType.Area) != null) {
                    // A shared preset under an area is reported with the assignment's path, and
                    // this is checked before the area-sequence case.
                    return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)PresetAssignmentSpanningMultipleSystems.i18nSharedSceneErrorMessageStringId, presetAssignment.Path.UserUnderstandablePath), BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)PresetAssignmentSpanningMultipleSystems.i18nSharedSceneReasonMessageStringId), BusinessRuleSeverity.Warning);
                }
                // US123195 - Block Areas seqeunces affecting space across processor systems in Project Designer
                if (presetAssignment.GetAncestorObject(ObjectType.Sequence) != null || presetAssignment.AssignableObject.ObjectType == ObjectType.Sequence) {
                    
                    // Names the parent preset by its full path without the root area. Either a
                    // sequence ancestor or a sequence target leads here.
                    return new ValidationError(i18nManager.GetString((I18NStringKey)i18nAreaSequenceErrorMessageStringId, ((Preset)presetAssignment.BelridorParent).Path.FullPathWithoutRootArea), i18nManager.GetString((I18NStringKey)i18nAreaSequenceReasonMessageStringId), BusinessRuleSeverity.Warning);
                }
            }          

            // No known container matched, so the caller returns null and no warning is shown.
            return null;
        }
    }
}
