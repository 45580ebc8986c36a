/*
 * A file item with an optional id and name. IsSharedConsumed splits the lower-cased name on either
 * slash and reports whether any whole segment is "shared" or "consumed". So "Proj/Shared/a.rvt" is
 * true, but "SharedFiles/a.rvt" is false.
 */
using System;
using System.Linq;

namespace Clarity.FileAccessor.Models
{
    internal class FileItemDetails : IFileItem
    {
        public bool HasId { get { return !string.IsNullOrEmpty(this.Id); } }
        public bool HasName { get { return !string.IsNullOrEmpty(this.Name); } }

        public string Id { get; set; }
        public string Name { get; set; }

        public bool IsSharedConsumed()
        {
            if (!HasName) return false;
            var names = this.Name.ToLower().Split(new[] { '\\', '/' });
            return names.Contains("shared") || names.Contains("consumed");
        }
    }
}
