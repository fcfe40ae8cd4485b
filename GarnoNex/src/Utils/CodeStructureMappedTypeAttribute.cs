using System;

namespace GarnoNex.Utils
{
    /// <summary>
    /// Names the code structure type string (for example "MANDAT") that a code structure item class
    /// stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CodeStructureMappedTypeAttribute : Attribute
    {
        public CodeStructureMappedTypeAttribute(string mappedType)
        {
            MappedType = mappedType;
        }

        /// <summary>
        /// The code structure type string.
        /// </summary>
        public string MappedType { get; }
    }
}
