using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Core.BelleTor.Merger
{
    /// <summary>
    /// Compares objects by reference (the framework's own comparer of this name is newer than
    /// .NET Framework 4.8); used to stop walks through cyclic object links.
    /// </summary>
    internal sealed class ReferenceEqualityComparer : IEqualityComparer<object>
    {
        internal static readonly ReferenceEqualityComparer Instance = new ReferenceEqualityComparer();

        private ReferenceEqualityComparer()
        {
        }

        public new bool Equals(object x, object y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(object obj)
        {
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
