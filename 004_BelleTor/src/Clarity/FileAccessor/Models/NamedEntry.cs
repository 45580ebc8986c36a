/*
 * Pairs a name with an id; both are fixed by the constructor and exposed read-only.
 */
namespace Clarity.FileAccessor.Models
{
    internal class NamedEntry
    {
        private string n;
        private string mId;

        public NamedEntry(string n, string mId)
        {
            this.n = n;
            this.mId = mId;
        }

        public string Name { get { return n; } }

        public string Id { get { return mId; } }
    }
}
