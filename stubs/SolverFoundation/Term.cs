// Stand-in for Microsoft Solver Foundation, which is not served: a small numeric minimiser (damped
// Newton steps with exact derivatives of the goal) behind the members the program calls.
using System;

namespace Microsoft.SolverFoundation.Services
{
    /// <summary>
    /// An expression of constants and decisions.
    /// </summary>
    public abstract class Term
    {
        public static implicit operator Term(double value)
        {
            return new ConstantTerm(value);
        }

        public static Term operator +(Term left, Term right)
        {
            return new OperationTerm(left, right, (a, b) => a + b);
        }

        public static Term operator -(Term left, Term right)
        {
            return new OperationTerm(left, right, (a, b) => a - b);
        }

        public static Term operator *(Term left, Term right)
        {
            return new OperationTerm(left, right, (a, b) => a * b);
        }

        /// <summary>
        /// Value, gradient and second derivatives of the term at the values x of the decisions.
        /// </summary>
        internal abstract Dual Evaluate(double[] x);
    }

    /// <summary>
    /// A constant.
    /// </summary>
    internal class ConstantTerm : Term
    {
        private readonly double value;

        internal ConstantTerm(double value)
        {
            this.value = value;
        }

        internal override Dual Evaluate(double[] x)
        {
            return Dual.Constant(x.Length, value);
        }
    }

    /// <summary>
    /// Two terms joined by an operation.
    /// </summary>
    internal class OperationTerm : Term
    {
        private readonly Term left;
        private readonly Term right;
        private readonly Func<Dual, Dual, Dual> operation;

        internal OperationTerm(Term left, Term right, Func<Dual, Dual, Dual> operation)
        {
            this.left = left;
            this.right = right;
            this.operation = operation;
        }

        internal override Dual Evaluate(double[] x)
        {
            return operation(left.Evaluate(x), right.Evaluate(x));
        }
    }
}
