// Stand-in for Microsoft Solver Foundation, which is not served: a small numeric minimiser (damped
// Newton steps with exact derivatives of the goal) behind the members the program calls.
namespace Microsoft.SolverFoundation.Services
{
    /// <summary>
    /// The result of a solve; the values are read from the decisions.
    /// </summary>
    public class Solution
    {
    }
}
