// Stand-in for Microsoft Solver Foundation, which is not served: a small numeric minimiser (damped
// Newton steps with exact derivatives of the goal) behind the members the program calls.
namespace Microsoft.SolverFoundation.Services
{
    /// <summary>
    /// An unknown of a model, set by the solve.
    /// </summary>
    public class Decision : Term
    {
        private double value;

        /// <summary>
        /// An unknown with the given domain and name. The minimiser knows only real numbers and
        /// doesn't need the name.
        /// </summary>
        public Decision(Domain domain, string name)
        {
        }

        /// <summary>
        /// Position of the decision in its model's list of unknowns.
        /// </summary>
        internal int Index { get; set; }

        /// <summary>
        /// The value found by the last solve.
        /// </summary>
        public double GetDouble()
        {
            return value;
        }

        internal void SetValue(double value)
        {
            this.value = value;
        }

        internal override Dual Evaluate(double[] x)
        {
            return Dual.Variable(x, Index);
        }
    }
}
