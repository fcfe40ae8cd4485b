namespace GarnoNex.Utils
{
    /// <summary>
    /// Releases of the host application, oldest first; ConvertExcludeApplicationToString turns a
    /// value into its release label.
    /// </summary>
    public enum ApplicationVersion
    {
        AC28,
        AC29,
        AC30,
        AC31,
        AC32,
        AC33,
        AC34,
        AC35,
        AC36,
        AC37,
        AC37UR1,
        AC37UR2,
        AC37UR3,
        AC38,
        AC38UR2,
        AC39,
        AC39UR1,
        AC39UR2,
        AC40,
        AC40UR1,
        AC40UR2,
        AC41,
        AC42,
        AC42UR2,
        AC43,
        AC43UR1
    }
}
