// Stand-in for Microsoft Solver Foundation, which is not served: a small numeric minimiser (damped
// Newton steps with exact derivatives of the goal) behind the members the program calls.
using System;

namespace Microsoft.SolverFoundation.Services
{
    /// <summary>
    /// A value with its gradient and matrix of second derivatives with respect to the decisions, carried
    /// through the operations of a term.
    /// </summary>
    internal class Dual
    {
        private Dual(int count, double value)
        {
            Value = value;
            Gradient = new double[count];
            Hessian = new double[count, count];
        }

        internal double Value { get; }

        internal double[] Gradient { get; }

        internal double[,] Hessian { get; }

        internal static Dual Constant(int count, double value)
        {
            return new Dual(count, value);
        }

        internal static Dual Variable(double[] x, int index)
        {
            Dual result = new Dual(x.Length, x[index]);
            result.Gradient[index] = 1d;
            return result;
        }

        public static Dual operator +(Dual a, Dual b)
        {
            return Combine(a, b, a.Value + b.Value, 1d, 1d, 0d);
        }

        public static Dual operator -(Dual a, Dual b)
        {
            return Combine(a, b, a.Value - b.Value, 1d, -1d, 0d);
        }

        public static Dual operator *(Dual a, Dual b)
        {
            return Combine(a, b, a.Value * b.Value, b.Value, a.Value, 1d);
        }

        /// <summary>
        /// a to the power of b, with b taken as a constant.
        /// </summary>
        internal static Dual Power(Dual a, Dual b)
        {
            double p = b.Value;
            int count = a.Gradient.Length;
            Dual result = new Dual(count, Math.Pow(a.Value, p));
            double first = p * Math.Pow(a.Value, p - 1d);
            double second = p * (p - 1d) * Math.Pow(a.Value, p - 2d);
            for (int i = 0; i < count; i++)
            {
                result.Gradient[i] = first * a.Gradient[i];
                for (int j = 0; j < count; j++)
                {
                    result.Hessian[i, j] = first * a.Hessian[i, j] + second * a.Gradient[i] * a.Gradient[j];
                }
            }

            return result;
        }

        /// <summary>
        /// value with gradient ga·a' + gb·b' and second derivatives ga·a'' + gb·b'' + cross·(a'b'ᵀ + b'a'ᵀ).
        /// </summary>
        private static Dual Combine(Dual a, Dual b, double value, double ga, double gb, double cross)
        {
            int count = a.Gradient.Length;
            Dual result = new Dual(count, value);
            for (int i = 0; i < count; i++)
            {
                result.Gradient[i] = ga * a.Gradient[i] + gb * b.Gradient[i];
                for (int j = 0; j < count; j++)
                {
                    result.Hessian[i, j] = ga * a.Hessian[i, j] + gb * b.Hessian[i, j]
                        + cross * (a.Gradient[i] * b.Gradient[j] + b.Gradient[i] * a.Gradient[j]);
                }
            }

            return result;
        }
    }
}
