namespace GarnoNex.Enums
{
    /// <summary>
    /// Class ids of the product classes whose view models tell the classes apart by id.
    /// </summary>
    public enum QbaseClass : uint
    {
        /// <summary>Climate beams.</summary>
        CLIMATE_BEAMS = 4342595,

        /// <summary>Fan coil units.</summary>
        FANCOIL = 4408899,

        /// <summary>Substations.</summary>
        SUBSTATION = 5460808
    }
}
