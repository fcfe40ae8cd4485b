// Stand-in for Microsoft Solver Foundation, which is not served: a small numeric minimiser (damped
// Newton steps with exact derivatives of the goal) behind the members the program calls.
namespace Microsoft.SolverFoundation.Services
{
    /// <summary>
    /// The shared solver, holding one model at a time.
    /// </summary>
    public class SolverContext
    {
        private static readonly SolverContext context = new SolverContext();
        private Model model;

        /// <summary>
        /// The shared solver.
        /// </summary>
        public static SolverContext GetContext()
        {
            return context;
        }

        /// <summary>
        /// Drops the model.
        /// </summary>
        public void ClearModel()
        {
            model = null;
        }

        /// <summary>
        /// Makes a new, empty model the solver's model.
        /// </summary>
        public Model CreateModel()
        {
            model = new Model();
            return model;
        }

        /// <summary>
        /// Solves the model: sets each decision to the value that minimises the goals.
        /// </summary>
        public Solution Solve()
        {
            model.Solve();
            return new Solution();
        }
    }
}
