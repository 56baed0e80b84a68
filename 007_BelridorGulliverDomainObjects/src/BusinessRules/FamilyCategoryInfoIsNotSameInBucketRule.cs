/*
 * Command-bound pre-validation rule. It rejects an AddNewFamilyCategoryPlaceholderCommand aimed at
 * a DeviceBucket when the bucket already holds a placeholder with the same FamilyCategoryInfo, so
 * each category appears at most once per bucket. Instances come only from Create, which hands the
 * command and domain-object types to the command form of the base constructor.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This business rule is used for FamilyCategoryPlaceholder. Checks FamilyCategoryPlaceholder from the same bucket have the same FamilyCategoryInfo.
    /// </summary>
    internal class FamilyCategoryInfoIsNotSameInBucketRule : PreValidationBusinessRuleBase
    {
        private FamilyCategoryInfoIsNotSameInBucketRule(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static FamilyCategoryInfoIsNotSameInBucketRule Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new FamilyCategoryInfoIsNotSameInBucketRule(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates business rule takes ICommand as parameter.
        /// </summary>
        /// <param name="command">The command object.</param>
        /// <param name="target">The target domain object.</param>
        /// <returns>true if the business rule has satisfied completely else false.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Any other command or target combination is not checked and passes.
            if (command is AddNewFamilyCategoryPlaceholderCommand && target is DeviceBucket)
            {
                AddNewFamilyCategoryPlaceholderCommand familyCategoryPlaceholderCommand = (AddNewFamilyCategoryPlaceholderCommand)command;
 
                foreach (FamilyCategoryPlaceholder familyCategoryPlaceholder in ((DeviceBucket)target).ObservableFamilyCategoryPlaceholders)
                {
                   // Placeholders are compared by == on FamilyCategoryInfo. The first match stops
                   // the loop with false, and an empty bucket always passes.
                   if (familyCategoryPlaceholder.FamilyCategoryInfo == familyCategoryPlaceholderCommand.FamilyCategoryInfo)
                   {
                       return false;
                   }
                }
            }
            return true;
        }
    }
}
