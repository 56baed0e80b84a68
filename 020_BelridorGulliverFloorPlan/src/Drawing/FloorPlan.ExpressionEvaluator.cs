/*
 * Evaluates an infix arithmetic string to a double using two stacks. Numbers go on one stack, and
 * operators and opening brackets go on the other; an operator is applied to the top operands
 * whenever a newer operator does not bind more tightly. It supports + - * / ^, brackets and
 * letter-named functions, where SQRT takes one operand, and it skips spaces. HasPrecedence decides
 * when pending operators are reduced, and ApplyOperation pops the operands and computes each step.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Expression evaluator 
    /// </summary>
    public class ExpressionEvaluator
    {
        /// <summary>
        /// Evaluates the given expression
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static double Evaluate(string expression)
        {
            char tempch;

            StringBuilder tokens = new StringBuilder();

            // Stack for numbers: 'values'
            Stack<double> values = new Stack<double>();

            // Stack for Operators: 'ops'
            Stack<string> ops = new Stack<string>();

            for (int i = 0; i < expression.Length; i++)
            {
                tempch = expression[i];

                // Current token is a whitespace, skip it
                if (tempch == ' ') continue;

                // Current token is a number, push it to stack for numbers
                if (char.IsNumber(expression[i]))
                {
                    tokens = tokens.Clear();

                    // Reads a whole run of digits and dots as one number, so "12.5" becomes a
                    // single value.
                    while (i < expression.Length && (char.IsNumber(expression[i])
                                  || expression[i] == '.'))
                        tokens.Append(expression[i++]);
                    // Steps back one character, because the inner loop already moved past the
                    // number and the for loop will advance again.
                    i--;

                    // Invariant culture makes the dot the decimal separator whatever the user's
                    // locale.
                    values.Push(Convert.ToDouble(tokens.ToString(), System.Globalization.CultureInfo.InvariantCulture));


                }

                // Current token is an opening brace, push it to 'ops'
                else if (tempch == '(')
                    ops.Push(tempch.ToString());

                // Closing brace encountered, solve entire brace
                else if (tempch == ')')
                {
                    // Reduces every operator pushed since the matching opening bracket, then
                    // discards that bracket.
                    while (ops.Peek() != "(")
                        values.Push(ApplyOperation(ops.Pop(), values));
                    ops.Pop();
                }

                // Current token is an operator.
                else if (tempch == '+' || tempch == '-' ||
                         tempch == '*' || tempch == '/' || tempch == '^' || char.IsLetter(tempch))
                {


                    // While top of 'ops' has same or greater precedence to current
                    // token, which is an operator. Apply operator on top of 'ops'
                    // to top two elements in values stack
                    string op = null;

                    // A run of letters such as sqrt is read as one operator word, with the same
                    // step back as for numbers.
                    if (char.IsLetter(tempch))
                    {
                        tokens = tokens.Clear();
                        while (i < expression.Length && char.IsLetter(expression[i]))
                            tokens.Append(expression[i++]);
                        i--;
                        op = tokens.ToString();
                    }
                    else
                    {
                        op = tempch.ToString();
                    }

                    // Example "2+3*4": at * the top is +, and HasPrecedence("*","+") is false, so
                    // * is pushed; at the end * gives 12 and then + gives 14.
                    while (ops.Count != 0 && HasPrecedence(op, ops.Peek()))
                        values.Push(ApplyOperation(ops.Pop(), values));

                    // Push current token to 'ops'.
                    ops.Push(op);
                }
            }

            // Entire expression has been parsed at this point, apply remaining
            // ops to remaining values
            while (ops.Count != 0)
                values.Push(ApplyOperation(ops.Pop(), values));

            // Top of 'values' contains result, return it
            return values.Pop();
        }


        /// <summary>
        /// Returns true if 'op2' has higher or same precedence as 'op1',
        /// otherwise returns false.
        /// </summary>
        /// <param name="op1"></param>
        /// <param name="op2"></param>
        /// <returns></returns>
        private static bool HasPrecedence(string op1, string op2)
        {
            // Nothing is reduced before ^, which makes it right-associative: "2^3^2" evaluates
            // 3^2=9 first, then 2^9=512.
            if (op1 == "^")
            {
                return false;
            }
            // The comparison ignores case, so sqrt, Sqrt and SQRT all count as the square-root
            // function.
            if (op1.ToUpper() == "SQRT")
            {
                return false;
            }
            // An opening bracket on the stack stops reduction, so a bracket's contents are
            // evaluated together.
            if (op2 == "(" || op2 == ")")
                return false;
            if ((op1 == "*" || op1 == "/") && (op2 == "+" || op2 == "-"))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Return the result of arithmetic operations or functions
        /// </summary>
        /// <param name="op"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        private static double ApplyOperation(string op, Stack<double> values)
        {
            // The right operand is popped first because it was pushed last; for "10-4", right is 4
            // and left is 10, giving 6.
            double right = values.Pop();

            // SQRT consumes only the one operand it has just popped.
            if (op.ToUpper() == "SQRT")
            {
                return Math.Sqrt(right);
            }

            double left = values.Pop();

            // Perform operation
            switch (op)
            {
                case "+":
                    return left + right;

                case "-":
                    return left - right;

                case "*":
                    return (left * right);

                case "/":
                    // A zero divisor throws DivideByZeroException rather than producing an
                    // infinity.
                    if (right != 0)
                        return (left / right);
                    else
                        throw new DivideByZeroException();

                case "^":
                    return Math.Pow(left, right);

                default:
                    return 0;
            }
        }
    }
}
