/*
 * Refuses AND combinations in which two conditions of one conditional action test the same operand
 * object through the same property. It checks three edits: setting a condition's operand,
 * switching a relationship's operator to AND, and adding a new AND evaluation. Every check starts
 * from the top relationship held by the enclosing ConditionalAction. From there it walks the whole
 * condition tree recursively, nested relationships included whatever their operator, and stops at
 * the first clash. A pair is exempt when the existing condition's type allows AND on the same
 * condition or its operand is a Palladiom keypad.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using System;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
  /// <summary>
  /// This business rule is responsible for cannot AND Condition with same operand object within same Parent Condition validation
  /// </summary>
  internal class CannotApplyAndOperatorOnSameObjectWithinSameCondition : PreValidationBusinessRuleBase
  {
    #region Construction

    /// <summary>
    /// private constructor for CannotApplyAndOperatorOnSameObjectWithinSameCondition
    /// </summary>
    /// <param name="domainObjectType">IMPORTANT: If you pass domainObjectType as null, that means that command execution will not check against target type</param>
    /// <param name="propertyName">IMPORTANT: If you pass propertyName as null, that means that command execution will check against target type only</param>
    /// <param name="errorMessageStringKey">Container for the business rule violation error message set by the command</param>
    private CannotApplyAndOperatorOnSameObjectWithinSameCondition(Type domainObjectType, string propertyName,
      I18NStringKey errorMessageStringKey)
      : base(domainObjectType, propertyName, errorMessageStringKey)
    {
    }

    /// <summary>
    /// private constructor for CannotAndWithSameOperandInSameCondition
    /// </summary>
    /// <param name="commandType">IMPORTANT: If you pass commandType as null, that means the business rule will be executed on domain object Property set</param>
    /// <param name="domainObjectType">IMPORTANT: If you pass domainObjectType as null, that means that command execution will not check against target type</param>
    /// <param name="errorMessageStringKey">Container for the business rule violation error message set by the command</param>
    private CannotApplyAndOperatorOnSameObjectWithinSameCondition(Type commandType, Type domainObjectType,
      I18NStringKey errorMessageStringKey)
      : base(commandType, domainObjectType, errorMessageStringKey)
    {
    }

    #endregion

    #region Protected Methods

    /// <summary>
    ///Method to validate CannotAndWithSameOperandInSameCondition business rule
    /// </summary>
    /// <param name="target">The domain object against which the business rule will be validated</param>
    /// <param name="propertyValue">The new value of the property to be set</param>
    /// <returns>True if valid, False otherwise</returns>
    protected override bool ValidateRule(IDomainObject target, object propertyValue)
    {
      // Any target or value shape not matched below leaves this true, so the edit is allowed.
      bool toValidate = true;

      Relationship relationship = target as Relationship;

      // A condition directly under a ConditionalAction has no relationship around it and is not
      // checked. Otherwise its parent is taken to be a Relationship.
      Condition parentCondition = target as Condition;
      if (parentCondition != null && !(parentCondition.BelridorParent is ConditionalAction))
      {
        relationship = (Relationship)parentCondition.BelridorParent;
      }

      // For this branch the target must be a Condition whose parent is a Relationship. A
      // Relationship target gives a null parentCondition and skips it.
      if (parentCondition != null && relationship != null)
      {
        // The walk happens only when the immediate relationship combines with AND; under any other
        // operator the same operand may repeat.
        if (relationship.EvaluationOperator.Equals(EvaluationOperator.And))
        {
          // Climbs to the ConditionalAction so the whole tree is searched, not just the immediate
          // relationship. The property value is taken as the condition's proposed first operand
          // object.
          Relationship parentRelationship = (Relationship)((ConditionalAction)relationship.GetAncestorObject(ObjectType.ConditionalAction)).Condition;
          toValidate = ValidateConditionInRelationship(parentRelationship, parentCondition, (IConditionObject) propertyValue);
        }
      }
      // Here the property being set is the relationship's own operator. Switching to AND rechecks
      // every existing condition in the tree, because pairs accepted under another operator are
      // now combined with AND.
      if (target is Relationship)
      {
        if (((EvaluationOperator)propertyValue).Equals(EvaluationOperator.And))
        {
          // For a Relationship target, relationship is the target itself, so the ancestor lookup
          // starts from it.
          Relationship parentRelationship = (Relationship)((ConditionalAction)relationship.GetAncestorObject(ObjectType.ConditionalAction)).Condition;
          toValidate = ValidateAllConditionsInRelationship(parentRelationship);
        }
      }
      return toValidate; //true here reflects that the rule is valid
    }

    /// <summary>
    ///Method to validate CannotAndWithSameOperandInSameCondition business rule
    /// </summary>
    /// <param name="command">The command passed to the command executer</param>
    /// <param name="target">The domain object against which the business rule will be validated</param>
    /// <returns>True if valid, False otherwise</returns>
    protected override bool ValidateRule(ICommand command, IDomainObject target)
    {
      bool toValidate = true;

      // This overload handles a new evaluation being added, and only additions with the AND
      // operator are checked.
      AddNewEvaluationCommand addNewEvaluationCommand = (AddNewEvaluationCommand)command;
      if (addNewEvaluationCommand != null)
      {
        if (addNewEvaluationCommand.EvaluationOperator.Equals(EvaluationOperator.And))
        {
          if (target is ConditionalAction)
          {
            // When the action holds a single condition, the new evaluation is compared with that
            // one condition. When it holds a relationship, the new evaluation is compared with
            // every condition in the tree.
            if (((ConditionalAction) target).Condition is Condition)
            {
              toValidate = ValidateCondition((Condition)((ConditionalAction) target).Condition,
                                                     addNewEvaluationCommand.ConditionObjectWrapper);
            }
            else if (((ConditionalAction)target).Condition is Relationship)
            {
              toValidate = ValidateConditionInRelationship((Relationship)((ConditionalAction)target).Condition,
                                                     addNewEvaluationCommand.ConditionObjectWrapper);
            }
          }
          else if (target is Relationship)
          {
            // Adding into a nested relationship still searches from the top relationship of the
            // enclosing ConditionalAction.
            Relationship parentRelationship = (Relationship)((ConditionalAction)((Relationship)target).GetAncestorObject(ObjectType.ConditionalAction)).Condition;
            toValidate = ValidateConditionInRelationship(parentRelationship, addNewEvaluationCommand.ConditionObjectWrapper);
          }
        }
      }

      return toValidate; //true here reflects that the rule is valid
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Method to Validate all conditions for AND with same operand
    /// </summary>
    /// <param name="relationship">The parent relationship to validate</param>
    /// <returns>True, if there is no issue of AND with same operand</returns>
    private bool ValidateAllConditionsInRelationship(Relationship relationship)
    {
      bool returnValue = true;

      // Each direct condition is checked against this relationship's whole subtree, and nested
      // relationships are handled by recursion. As a result, a pair of conditions on different
      // levels is met from the higher one.
      foreach (EvaluationBase evaluationBase in relationship.GetConditions())
      {
        if (evaluationBase is Condition)
        {
          // A failure at any depth ends the loop and fails the whole check.
          if (!ValidateConditionInRelationship(relationship, (Condition) evaluationBase))
          {
            returnValue = false;
            break;
          }
        }
        else if (evaluationBase is Relationship)
        {
          if (!ValidateAllConditionsInRelationship((Relationship) evaluationBase))
          {
            returnValue = false;
            break;
          }
        }
      }

      return returnValue;
    }

      /// <summary>
      ///     Method to validate condition in relationship
      /// </summary>
      /// <param name="relationship">Relationship to validate</param>
      /// <param name="condition">Condition to validate</param>
      /// <returns>True, if condition is valid</returns>
      private bool ValidateConditionInRelationship(Relationship relationship, Condition condition)
    {
      bool returnValue = true;
      foreach (EvaluationBase evaluationBase in relationship.GetConditions())
      {
        Condition secondCondition = evaluationBase as Condition;
        // The Id test keeps a condition from being compared with itself. Nested relationships are
        // searched with the same condition.
        if (secondCondition != null && secondCondition.Id != condition.Id)
        {
          if (!ValidateCondition(secondCondition, condition))
          {
            returnValue = false;
            break;
          }
        }
        Relationship evalRelationship = evaluationBase as Relationship;
        if (evalRelationship != null)
        {
          if (!ValidateConditionInRelationship(evalRelationship, condition))
          {
            returnValue = false;
            break;
          }
        }
      }
      return returnValue;
    }

    /// <summary>
    /// Method to Validate condition in Relationship
    /// </summary>
    /// <param name="relationship">Parent relationship</param>
    /// <param name="conditionObjectWrapper">Object through which we can get condition</param>
    /// <returns>True, if no AND with same operand is present otherwise false</returns>
    private bool ValidateConditionInRelationship(Relationship relationship, ConditionObjectWrapper conditionObjectWrapper)
    {
      bool returnValue = true;

      // Every condition in the tree, at any depth, is compared with the wrapper of the evaluation
      // being added.
      foreach (EvaluationBase evaluationBase in relationship.GetConditions())
      {
        Condition condition = evaluationBase as Condition;
        if (condition != null)
        {
          if (!ValidateCondition(condition, conditionObjectWrapper))
          {
            returnValue = false;
            break;
          }
        }
        Relationship evalRelationship = evaluationBase as Relationship;
        if (evalRelationship != null)
        {
          if (!ValidateConditionInRelationship(evalRelationship, conditionObjectWrapper))
          {
            returnValue = false;
            break;
          }
        }
      }
      return returnValue;
    }

    /// <summary>
    /// Method to validate Condition in relationship
    /// </summary>
    /// <param name="relationship">Parent relationship</param>
    /// <param name="condition">Condition to check</param>
    /// <param name="firstOperandObject">First operand object</param>
    /// <returns>True, if AND is allowed with same operand otherwise false</returns>
    private bool ValidateConditionInRelationship(Relationship relationship, Condition condition, IConditionObject firstOperandObject)
    {
      bool returnValue = true;

      // Each other condition in the tree is compared using the proposed operand object together
      // with the edited condition's current property.
      foreach (EvaluationBase evaluationBase in relationship.GetConditions())
      {
        Condition secondCondition = evaluationBase as Condition;
        if (secondCondition != null && secondCondition.Id != condition.Id)
        {
          if (!ValidateCondition(secondCondition, condition, firstOperandObject))
          {
            returnValue = false;
            break;
          }
        }
        Relationship evalRelationship = evaluationBase as Relationship;
        if (evalRelationship != null)
        {
          if (!ValidateConditionInRelationship(evalRelationship, condition, firstOperandObject))
          {
            returnValue = false;
            break;
          }
        }
      }
      return returnValue;
    }

    /// <summary>
    /// This method is to check if the passed conditions can be with AND operator
    /// </summary>
    /// <param name="firstCondition">First condition</param>
    /// <param name="conditionObjectWrapper">Condition wrapper</param>
    /// <returns>True, if AND is possible in combination of these two otherwise false</returns>
    private bool ValidateCondition(Condition firstCondition, ConditionObjectWrapper conditionObjectWrapper)
    {
      bool returnValue = true;

      // Only the existing condition's type and operand decide the exemption; the new evaluation's
      // type is not consulted here.
      if (AndConditionNeedsValidation(firstCondition))
      {
        // The wrapper is reduced to its leaf before comparison, and the new evaluation's property
        // is taken to be the leaf's default runtime property. Example: an existing condition on
        // object Id 7 with property P clashes with a leaf wrapper for object 7 whose default
        // runtime property is P. A leaf for object 7 with property Q passes.
        conditionObjectWrapper = ConditionType.GetLeafConditionObjectWrapper(conditionObjectWrapper);
        if (firstCondition.FirstOperandObject.Id == conditionObjectWrapper.ConditionObject.Id
         && firstCondition.FirstOperandProperty == conditionObjectWrapper.GetDefaultRuntimeProperty())
        {
          returnValue = false;
        }
      }
      return returnValue;
    }


    /// <summary>
    /// Method to check if with the given operand object it is palladiom keypad or not
    /// </summary>
    /// <param name="operandObject">The firt operand object</param>
    /// <returns>True, if it is palladiom keypad otherwise false</returns>
    private static bool IsPalladiomKeypad(IConditionObject operandObject)
    {
      DomainDeviceBase operandAsDevice = operandObject as DomainDeviceBase;
      return operandAsDevice != null && operandAsDevice.IsPalladiomKeypad;
    }

    /// <summary>
    /// Method to Check if AND condition needs validation for the given condition
    /// </summary>
    /// <param name="firstCondition">The condition to check</param>
    /// <returns>True if the given condition needs validation, otherwise false</returns>
    private static bool AndConditionNeedsValidation(Condition firstCondition)
    {
      bool returnValue = true;
      // Returns false, meaning no check, when the condition type allows AND on the same condition
      // or the first operand is a Palladiom keypad. An operand that is not a DomainDeviceBase
      // never counts as a keypad.
      if (firstCondition.ConditionObjectWrapper.ConditionType.CanApplyAndWithSameCondition() ||
          IsPalladiomKeypad(firstCondition.FirstOperandObject))
      {
        returnValue = false;
      }
      return returnValue;
    }

    /// <summary>
    /// Method to validate condition
    /// </summary>
    /// <param name="firstCondition">The first condition to evaluate</param>
    /// <param name="condition">The second condition</param>
    /// <param name="firstOperandObject">First operand object of the conditional action</param>
    /// <returns>True, if AND with same condition is allowed otherwise false</returns>
    private bool ValidateCondition(Condition firstCondition, Condition condition, IConditionObject firstOperandObject)
    {
      bool returnValue = true;

      if (AndConditionNeedsValidation(firstCondition))
      {
        // A clash occurs when the existing condition names the proposed operand object by Id and
        // shares the edited condition's property.
        if (firstCondition.FirstOperandObject.Id == firstOperandObject.Id
          && firstCondition.FirstOperandProperty == condition.FirstOperandProperty)
        {
          returnValue = false;
        }
      }
      return returnValue;
    }

    /// <summary>
    /// Method to validate condition
    /// </summary>
    /// <param name="firstCondition">The frist condition to validate</param>
    /// <param name="condition">The second condition to validate</param>
    /// <returns>True, if AND condition is allowed with the given both conditions otherwise false</returns>
    private bool ValidateCondition(Condition firstCondition, Condition condition)
    {
      bool returnValue = true;

      if (AndConditionNeedsValidation(firstCondition))
      {
        // A clash occurs when both conditions test the same operand object Id through the same
        // property. The same object through different properties is allowed.
        if (firstCondition.FirstOperandObject.Id == condition.FirstOperandObject.Id
          && firstCondition.FirstOperandProperty == condition.FirstOperandProperty)
        {
          returnValue = false;
        }
      }
      return returnValue;
    }

    #endregion

    #region Static Methods

    /// <summary>
    /// Method for creation of CannotAndWithSameOperandInSameCondition class
    /// </summary>
    /// <param name="domainObjectType">Type of the target</param>
    /// <param name="propertyName">Name of the property</param>
    /// <param name="errorMessageStringKey">The error message string key</param>
    /// <returns>object of type CannotApplyAndOperatorOnSameObjectWithinSameCondition</returns>
    internal static CannotApplyAndOperatorOnSameObjectWithinSameCondition Create(Type domainObjectType,
      string propertyName, I18NStringKey errorMessageStringKey)
    {
      // Property-bound form of the rule, tied to a domain object type and property name.
      return new CannotApplyAndOperatorOnSameObjectWithinSameCondition(domainObjectType, propertyName,
        errorMessageStringKey);
    }

    /// <summary>
    /// Method for creation of CannotAndWithSameOperandInSameCondition class
    /// </summary>
    /// <param name="commandType">The command type for which this instance is created</param>
    /// <param name="domainObjectType">Type of the target</param>
    /// <param name="errorMessageStringKey">The error message string key</param>
    /// <returns>object of type CannotAndWithSameOperandInSameCondition</returns>
    internal static CannotApplyAndOperatorOnSameObjectWithinSameCondition Create(Type commandType, Type domainObjectType,
       I18NStringKey errorMessageStringKey)
    {
      // Command-bound form of the rule, tied to a command type and target type.
      return new CannotApplyAndOperatorOnSameObjectWithinSameCondition(commandType, domainObjectType,
        errorMessageStringKey);
    }
    #endregion
  }
}
