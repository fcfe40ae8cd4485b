// Stand-in for Microsoft Solver Foundation, which is not served: a small numeric minimiser (damped
// Newton steps with exact derivatives of the goal) behind the members the program calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SolverFoundation.Services
{
    /// <summary>
    /// A model: its decisions and the goals to minimise.
    /// </summary>
    public class Model
    {
        private readonly List<Decision> decisions = new List<Decision>();
        private readonly List<Term> goals = new List<Term>();

        /// <summary>
        /// base to the power of exponent; the exponent must not depend on decisions.
        /// </summary>
        public static Term Power(Term @base, Term exponent)
        {
            return new OperationTerm(@base, exponent, Dual.Power);
        }

        /// <summary>
        /// Adds an unknown to the model.
        /// </summary>
        public void AddDecision(Decision decision)
        {
            decision.Index = decisions.Count;
            decisions.Add(decision);
        }

        /// <summary>
        /// Adds a goal to be minimised.
        /// </summary>
        public void AddGoal(string name, GoalKind kind, Term goal)
        {
            goals.Add(goal);
        }

        /// <summary>
        /// Sets the decisions to the values that minimise the sum of the goals, starting from zero:
        /// Newton steps, damped (Levenberg) whenever a full step does not lower the goal. A goal that is
        /// a sum of squares of linear terms is minimised by the first step.
        /// </summary>
        internal void Solve()
        {
            int count = decisions.Count;
            double[] x = new double[count];
            Dual current = Evaluate(x);
            double damping = 0d;

            for (int iteration = 0; iteration < 200; iteration++)
            {
                double scale = 1d;
                for (int i = 0; i < count; i++)
                {
                    scale = Math.Max(scale, Math.Abs(current.Hessian[i, i]));
                }

                bool improved = false;
                while (damping <= 1e30 * scale)
                {
                    double[] step = SolveLinear(current.Hessian, current.Gradient, damping);
                    if (step != null)
                    {
                        double[] candidate = x.Select((value, i) => value + step[i]).ToArray();
                        Dual next = Evaluate(candidate);
                        if (next.Value <= current.Value)
                        {
                            improved = next.Value < current.Value;
                            x = candidate;
                            current = next;
                            damping = damping < 1e-9 * scale ? 0d : damping / 10d;
                            break;
                        }
                    }

                    damping = damping == 0d ? 1e-12 * scale : damping * 10d;
                }

                if (!improved)
                {
                    break;
                }
            }

            for (int i = 0; i < count; i++)
            {
                decisions[i].SetValue(x[i]);
            }
        }

        private Dual Evaluate(double[] x)
        {
            Dual sum = Dual.Constant(x.Length, 0d);
            foreach (Term goal in goals)
            {
                sum = sum + goal.Evaluate(x);
            }

            return sum;
        }

        /// <summary>
        /// Solves (H + damping·I)·step = -gradient by Gaussian elimination; null when the matrix is
        /// singular.
        /// </summary>
        private static double[] SolveLinear(double[,] hessian, double[] gradient, double damping)
        {
            int n = gradient.Length;
            double[,] a = new double[n, n + 1];
            double largest = 0d;
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    a[i, j] = hessian[i, j] + (i == j ? damping : 0d);
                    largest = Math.Max(largest, Math.Abs(a[i, j]));
                }

                a[i, n] = -gradient[i];
            }

            for (int column = 0; column < n; column++)
            {
                int pivot = column;
                for (int row = column + 1; row < n; row++)
                {
                    if (Math.Abs(a[row, column]) > Math.Abs(a[pivot, column]))
                    {
                        pivot = row;
                    }
                }

                if (Math.Abs(a[pivot, column]) <= 1e-13 * largest || largest == 0d)
                {
                    return null;
                }

                for (int j = 0; j <= n; j++)
                {
                    double swap = a[column, j];
                    a[column, j] = a[pivot, j];
                    a[pivot, j] = swap;
                }

                for (int row = 0; row < n; row++)
                {
                    if (row != column)
                    {
                        double factor = a[row, column] / a[column, column];
                        for (int j = column; j <= n; j++)
                        {
                            a[row, j] -= factor * a[column, j];
                        }
                    }
                }
            }

            double[] step = new double[n];
            for (int i = 0; i < n; i++)
            {
                step[i] = a[i, n] / a[i, i];
            }

            return step;
        }
    }
}
