// Stand-in for Microsoft Solver Foundation, which is not served: a small numeric minimiser (damped
// Newton steps with exact derivatives of the goal) behind the members the program calls.
namespace Microsoft.SolverFoundation.Services
{
    /// <summary>
    /// Whether a goal is to be made as small as possible.
    /// </summary>
    public enum GoalKind
    {
        Minimize
    }
}
