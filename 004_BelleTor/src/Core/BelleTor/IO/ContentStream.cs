/*
 * Collects, per resource category, the objects a page's content refers to and the names they get,
 * then writes them as the page's /Resources dictionary. Each category is a ResourceContext with
 * its own prefix letter: a caller adds an object and builds the operand name from the returned
 * number, as "F" plus that number for fonts. SetMinimumNameNumber raises the starting number of
 * every category at once, and Draw writes only the categories that received objects.
 */
using System.Collections.Generic;
using Graphics.BelleTor;

namespace Core.BelleTor.IO
{
    /// <summary>
    /// The resources a page's content streams use, by category: each resource gets a name
    /// (prefix letter and number, /F1, /X2 …) for the operators and is written, by reference, in
    /// the page's /Resources dictionary.
    /// </summary>
    internal class ContentStream
    {
        /// <summary>
        /// Category keys as ASCII bytes, ready for WriteName.
        /// </summary>
        private static readonly byte[] ResourcesName = Name("Resources");
        private static readonly byte[] FontName = Name("Font");
        private static readonly byte[] XObjectName = Name("XObject");
        private static readonly byte[] ExtGStateName = Name("ExtGState");
        private static readonly byte[] ColorSpaceName = Name("ColorSpace");
        private static readonly byte[] PatternName = Name("Pattern");
        private static readonly byte[] PropertiesName = Name("Properties");
        private static readonly byte[] ShadingName = Name("Shading");

        /// <summary>
        /// Prefix letters per category: F fonts, X XObjects, G graphics states, C colour spaces, P
        /// patterns, M properties, S shadings.
        /// </summary>
        private readonly ResourceContext fonts = new ResourceContext((byte)'F');
        private readonly ResourceContext xObjects = new ResourceContext((byte)'X');
        private readonly ResourceContext extGStates = new ResourceContext((byte)'G');
        private readonly ResourceContext colorSpaces = new ResourceContext((byte)'C');
        private readonly ResourceContext patterns = new ResourceContext((byte)'P');
        private readonly ResourceContext properties = new ResourceContext((byte)'M');
        private readonly ResourceContext shadings = new ResourceContext((byte)'S');

        private static byte[] Name(string name)
        {
            return System.Text.Encoding.ASCII.GetBytes(name);
        }

        internal ResourceContext Fonts { get { return fonts; } }
        internal ResourceContext XObjects { get { return xObjects; } }
        internal ResourceContext ExtGStates { get { return extGStates; } }
        internal ResourceContext ColorSpaces { get { return colorSpaces; } }
        internal ResourceContext Patterns { get { return patterns; } }
        internal ResourceContext Properties { get { return properties; } }
        internal ResourceContext Shadings { get { return shadings; } }

        /// <summary>
        /// New names start above this number, so they cannot collide with the names a copied
        /// page's own content stream uses.
        /// </summary>
        internal void SetMinimumNameNumber(long number)
        {
            // Applies the same floor to all seven categories.
            foreach (ResourceContext context in new[] { fonts, xObjects, extGStates, colorSpaces, patterns, properties, shadings })
            {
                context.SetMinimumNameNumber(number);
            }
        }

        /// <summary>
        /// Writes "/Resources &lt;&lt; … &gt;&gt;" with every category that has entries.
        /// </summary>
        internal void Draw(PdfWriter writer)
        {
            // Categories are written in a fixed order and empty ones are left out; with no
            // resources at all the result is an empty dictionary.
            writer.WriteName(ResourcesName);
            writer.WriteDictionaryOpen();
            DrawCategory(writer, FontName, fonts);
            DrawCategory(writer, XObjectName, xObjects);
            DrawCategory(writer, ExtGStateName, extGStates);
            DrawCategory(writer, ColorSpaceName, colorSpaces);
            DrawCategory(writer, PatternName, patterns);
            DrawCategory(writer, PropertiesName, properties);
            DrawCategory(writer, ShadingName, shadings);
            writer.WriteDictionaryClose();
        }

        private static void DrawCategory(PdfWriter writer, byte[] name, ResourceContext context)
        {
            // A category with no entries writes neither its key nor an empty dictionary.
            if (context.Count > 0)
            {
                writer.WriteName(name);
                writer.WriteDictionaryOpen();
                context.DrawEntries(writer);
                writer.WriteDictionaryClose();
            }
        }
    }

    /// <summary>
    /// One category of a page's resources: each resource once, with its name number.
    /// </summary>
    internal class ResourceContext
    {
        private readonly byte prefix;
        private readonly List<PdfObjectBase> resources = new List<PdfObjectBase>();
        /// <summary>
        /// Maps a resource's Uid to its name number, so identity is by Uid and not by object
        /// reference.
        /// </summary>
        private readonly Dictionary<int, int> numbers = new Dictionary<int, int>();
        /// <summary>
        /// Number of the first name; SetMinimumNameNumber raises it and nothing lowers it.
        /// </summary>
        private int firstNumber = 1;

        internal ResourceContext(byte prefix)
        {
            this.prefix = prefix;
        }

        internal int Count
        {
            get { return resources.Count; }
        }

        internal byte Prefix
        {
            get { return prefix; }
        }

        internal void SetMinimumNameNumber(long number)
        {
            // Only raises: with firstNumber 1, a minimum of 5 makes it 6, and a later minimum of 3
            // leaves it at 6.
            if (number + 1 > firstNumber)
            {
                firstNumber = (int)(number + 1);
            }
        }

        /// <summary>
        /// Adds the resource (once) and returns the number of its name.
        /// </summary>
        internal int Add(PdfObjectBase resource)
        {
            int number;
            // A Uid seen before returns its first number unchanged.
            if (!numbers.TryGetValue(resource.Uid, out number))
            {
                // Numbers follow insertion order from firstNumber: with firstNumber 1, three
                // distinct resources get 1, 2 and 3. Raising the floor after adds does not
                // renumber: with two entries and a new firstNumber of 11, the next one gets 13.
                number = firstNumber + resources.Count;
                resources.Add(resource);
                numbers.Add(resource.Uid, number);
            }
            return number;
        }

        internal int Add(PdfObjectBase resource, ContentWriter writer)
        {
            // The writer argument is not used; this behaves exactly like Add(resource).
            return Add(resource);
        }

        internal void DrawEntries(PdfWriter writer)
        {
            // Entries come out in the order they were added, each as its prefixed name followed by
            // a reference to the resource.
            foreach (PdfObjectBase resource in resources)
            {
                writer.WriteName(prefix, numbers[resource.Uid]);
                writer.WriteReference(resource);
            }
        }
    }
}
