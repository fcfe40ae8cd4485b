// Stand-in for Microsoft Solver Foundation, which is not served: a small numeric minimiser (damped
// Newton steps with exact derivatives of the goal) behind the members the program calls.
namespace Microsoft.SolverFoundation.Services
{
    /// <summary>
    /// The values a decision may take.
    /// </summary>
    public class Domain
    {
        /// <summary>
        /// Any real number.
        /// </summary>
        public static Domain Real { get; } = new Domain();
    }
}
