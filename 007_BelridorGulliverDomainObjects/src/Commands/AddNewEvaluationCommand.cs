/*
 * Adds a condition to either a Relationship or a ConditionalAction. The condition is held in a
 * ConditionObjectWrapper and joined by an evaluation operator. ExecuteDo tests the target's
 * runtime type and calls that type's internal add method. The operator and wrapper are exposed as
 * read-only properties, and undo always throws.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewEvaluationCommand : CommandBase
    {
        protected EvaluationBase child;
        private ConditionObjectWrapper conditionObjectWrapper;
        private EvaluationOperator evaluationOperator;

        private Belridor.Gulliver.Infrastructure.I18N.IBelridorI18NReaderInstance stringManager = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance();
        
        /// <summary>
        /// With this constructor the operator keeps its default value, and ExecuteDo passes that
        /// default on.
        /// </summary>
        internal AddNewEvaluationCommand(ProjectDomainObjectBase parent, ConditionObjectWrapper conditionObjectWrapper)
            : base(parent)
        {
            this.conditionObjectWrapper = conditionObjectWrapper;
        }

        internal AddNewEvaluationCommand(ProjectDomainObjectBase parent, EvaluationOperator evaluationOperator, ConditionObjectWrapper conditionObjectWrapper)
            : this(parent, conditionObjectWrapper)
        {
            this.evaluationOperator = evaluationOperator;
        }

        internal EvaluationOperator EvaluationOperator
        {
            get
            {
                return this.evaluationOperator;
            }
        }

        internal ConditionObjectWrapper ConditionObjectWrapper
        {
            get
            {
                return this.conditionObjectWrapper;
            }
        }

        protected override void ExecuteDo()
        {
            // Any target that is not a Relationship is cast to ConditionalAction, so a target of
            // any other type makes the cast throw InvalidCastException.
            if (Target is Relationship)
            {
                ((Relationship)Target).AddNewConditionInternal(evaluationOperator, conditionObjectWrapper);
            }
            else
            {
                ((ConditionalAction)Target).AddNewConditionInternal(evaluationOperator, conditionObjectWrapper);
            }
        }

        protected override string GetName()
        {
            return "AddNewEvaluationCommand";
        }

        protected override void UndoDo()
        {
            // Undo fails with the localised invalid-operation message, naming this command and
            // method.
            throw new Exception(stringManager.GetExceptionString(LDExceptionStringKeys.InvalidOperation, new object[] { "AddNewEvaluationCommand", "UndoDo" }));
        }
    }
}
