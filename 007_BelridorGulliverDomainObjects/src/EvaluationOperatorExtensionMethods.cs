/*
 * Classifies evaluation operators. IsFrom and IsNotFrom are range-based, and And, Nor and OR are
 * relationships. CreateEvaluation uses these checks to pick which kind of evaluation object to
 * build.
 */
namespace Belridor.Gulliver.DomainObjects
{
	public static class EvaluationOperatorExtensionMethods
	{
		public static bool IsRangeBased( this EvaluationOperator evaulationOperator )
		{
			return evaulationOperator == EvaluationOperator.IsFrom || evaulationOperator == EvaluationOperator.IsNotFrom;
		}

		public static bool IsRelationShip( this EvaluationOperator evaulationOperator )
		{
			switch (evaulationOperator)
			{
				case EvaluationOperator.And:
				case EvaluationOperator.Nor:
				case EvaluationOperator.OR:
					return true;
				default:
					return false;
			}
		}
	}
}
