/*
 * Rejects a scene (Preset) name that already exists, ignoring case under the invariant culture,
 * among the presets of the same parent. That parent can be a processor system, an advanced
 * conditional programming model or an area. The rule runs on two paths. The property path checks a
 * rename against the preset's current siblings. The command path checks add, move and make-shared
 * commands against the target parent's presets. The two static Create overloads decide which path
 * the base rule is bound to, a property name or a command type.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Compiler = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class PresetNameUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        private PresetNameUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) :
            base(domainObjectType, propertyName, errorMessageStringKey)
        {
           
        }

        /// <summary>
        /// The base constructor takes the command type first, so the two type arguments are passed
        /// on in swapped order.
        /// </summary>
        private PresetNameUniqueAtSameLevel(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            
        }

        public static PresetNameUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new PresetNameUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static PresetNameUniqueAtSameLevel Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new PresetNameUniqueAtSameLevel(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// validates the rule.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, Object propertyValue)
        {
            // Starts valid, so a preset whose parent is none of the three handled types always
            // passes.
            bool isValid = true;
            // The direct cast throws InvalidCastException if the rule is bound to a domain object
            // type other than Preset.
            Preset preset = (Preset)target;

            // Each parent type exposes its presets through a different member: GetChildPresets for
            // a processor system, ObservableScenes for the model and ObservablePresets for an
            // area.
            if (preset.BelridorParent is ProcessorSystem)
            {
                ProcessorSystem ps = (ProcessorSystem)preset.BelridorParent;
                var siblings = ps.GetChildPresets();
                // The proposed name is the new property value turned to text with ToString.
                isValid = CheckPresetNameForUnique(siblings, preset, propertyValue.ToString());

            }
            else if (preset.BelridorParent is AdvancedConditionalProgrammingModel)
            {
                AdvancedConditionalProgrammingModel advConditionalProgrammingModel = (AdvancedConditionalProgrammingModel)preset.BelridorParent;
                var siblings = advConditionalProgrammingModel.ObservableScenes;
                isValid = CheckPresetNameForUnique(siblings, preset, propertyValue.ToString());
            }
            else if (preset.BelridorParent is Area)
            {
                Area area = (Area)preset.BelridorParent;
                var siblings = area.ObservablePresets;
                isValid = CheckPresetNameForUnique(siblings, preset, propertyValue.ToString());
            }
           return isValid;
        }

        /// <summary>
        /// Returns false at the first sibling, other than presetTarget itself, whose Name matches
        /// propertyValue case-insensitively. For example, renaming to "LOBBY" fails when a sibling
        /// is named "Lobby". An empty collection returns true.
        /// </summary>
        private bool CheckPresetNameForUnique(System.Collections.ObjectModel.ReadOnlyCollection<Preset> presets,
                                                                                   Preset presetTarget, string propertyValue)
        {
            bool isValid = true;

            foreach (Preset child in presets)
            {  
                // Skipping the target itself lets a preset keep, or change only the case of, its
                // own name without failing.
                if (!presetTarget.Equals(child))
                {
                    if (string.Compare(propertyValue.ToString(), child.Name, true, I18NManager.InvariantCulture) == 0)
                    {
                        isValid = false;
                        break;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// validates the rule.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Commands not matched below, and add targets other than a processor system or the
            // model, fall through and pass.
            bool isValid = true;
          
                // For an add, the new child is not in the sibling list, so every existing sibling
                // is compared with ChildName and none is skipped.
                if (command is AddNewChildCommand)
                {
                    string childName = ((AddNewChildCommand)command).ChildName;

                    if (target is ProcessorSystem)
                    {
                        var siblings = ((ProcessorSystem)target).GetChildPresets();
                        isValid = ValidateAddCommandForUniquePresetName(siblings, childName);

                    }
                    else if (target is AdvancedConditionalProgrammingModel)
                    {
                        var siblings = ((AdvancedConditionalProgrammingModel)target).ObservableScenes;
                        isValid = ValidateAddCommandForUniquePresetName(siblings, childName);
                    }
                }
                else
                {
                    // Move commands carry the existing object being moved. For any other command
                    // it stays null, and the command then passes.
                    DomainObjectBase child = null;
                    if (command is MoveChildCommand)
                    {
                        child = ((MoveChildCommand)command).Child;
                    }
                    else if (command is MoveGraphicalShapeCommand)
                    {
                        child = ((MoveGraphicalShapeCommand)command).Child;
                    }
                    else if (command is MakeSharedPresetCommand)
                    {
                        // A make-shared command checks the shared scene name rather than a child's
                        // name. It returns at once, so the move checks below never run for it.
                        string newChildName = ((MakeSharedPresetCommand)command).SharedSceneName;
                        if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
                        {
                            // In the processor-system-based hierarchy, the names checked are those
                            // of the first processor system found across all domains. First throws
                            // InvalidOperationException when no domain has a processor system.
                            ProcessorSystem rootProcessorSystem = Project.Fetch().GetDomains().SelectMany(d => d.GetChildProcessorSystems()).First();
                            ReadOnlyCollection<Preset> presets = rootProcessorSystem.GetChildPresets();
                            isValid = ValidateAddCommandForUniquePresetName(presets, newChildName);
                        }
                        else
                        {
                            // Otherwise the target is read as a preset, and the presets of its
                            // ancestor area are checked.
                            Area area = (target as Preset).GetAncestorArea();
                            var siblings = area.ObservablePresets;
                            isValid = ValidateAddCommandForUniquePresetName(siblings, newChildName);
                        }
                        
                        return isValid;
                    }
                    // Only presets are checked; moving any other kind of object passes.
                    if (child is Preset)
                    {
                        // The target here is the destination parent, so its presets become the
                        // moved preset's siblings.
                        if (target is ProcessorSystem)
                        {
                            var siblings = ((ProcessorSystem)target).GetChildPresets();
                            isValid = ValidateMoveCommandForUniquePresetName(siblings, child);


                        }
                        else if (target is AdvancedConditionalProgrammingModel)
                        {
                            var siblings = ((AdvancedConditionalProgrammingModel)target).ObservableScenes;
                            isValid = ValidateMoveCommandForUniquePresetName(siblings, child);
                        }
                        else if (target is Area)
                        {
                            var siblings = ((Area)target).ObservablePresets;
                            isValid = ValidateMoveCommandForUniquePresetName(siblings, child);
                        }
                    }
                }
                return isValid;
            
        }

        /// <summary>
        /// Trims newChildName with Compiler.Utilities.TrimString, then returns false at the first
        /// preset whose Name matches it case-insensitively under the invariant culture. A name that
        /// is null or empty after trimming never fails, and an empty collection returns true.
        /// </summary>
        private bool ValidateAddCommandForUniquePresetName(System.Collections.ObjectModel.ReadOnlyCollection<Preset> presets, string newChildName)
        {
            bool isValid = true;
            newChildName = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.TrimString(newChildName);
            foreach (Preset child in presets)
            {
                if (!string.IsNullOrEmpty(newChildName))
                {
                    if (string.Compare(newChildName, child.Name, true, I18NManager.InvariantCulture) == 0)
                    {
                        isValid = false;
                        break;
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Works like the add check, but compares the moving child's trimmed Name and skips the
        /// child itself. This way a move into the parent it already sits in does not clash with its
        /// own entry.
        /// </summary>
        private bool ValidateMoveCommandForUniquePresetName(System.Collections.ObjectModel.ReadOnlyCollection<Preset> presets, DomainObjectBase child)
        {
            bool isValid = true;
            string childName = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.TrimString(child.Name);
            foreach (Preset presetTarget in presets)
            {
                if (!presetTarget.Equals(child))
                {
                    if (string.Compare(childName, presetTarget.Name, true, I18NManager.InvariantCulture) == 0)
                    {
                        isValid = false;
                        break;
                    }
                }
            }

            return isValid;
        }

    }
}
