namespace GarnoNex.Contracts
{
    /// <summary>
    /// The program's main view model (MainVM); nothing is called through it.
    /// </summary>
    public interface IMainViewModel
    {
    }
}
