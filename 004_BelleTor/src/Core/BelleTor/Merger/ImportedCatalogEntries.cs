using System.Collections.Generic;
using PdfMerging;

namespace Core.BelleTor.Merger
{
    /// <summary>
    /// A catalog dictionary taken over from an appended source PDF (its JavaScript or embedded
    /// files name tree, viewer preferences, default optional content configuration); the last
    /// source loaded wins.
    /// </summary>
    internal class ImportedDictionary
    {
        internal PdfDictionary Dictionary { get; private set; }

        internal void Load(PdfDictionary dictionary)
        {
            Dictionary = dictionary;
        }
    }

    /// <summary>
    /// The optional content (layers) taken over from appended sources: the default
    /// configuration, the groups of every source and their alternate configurations.
    /// </summary>
    internal class OptionalContentProperties
    {
        internal ImportedDictionary DefaultOptionalContentConfiguration { get; } = new ImportedDictionary();

        internal OptionalContentGroups OptionalContents { get; } = new OptionalContentGroups();

        internal List<Units.OptionalContentConfigurationList> Configurations { get; } = new List<Units.OptionalContentConfigurationList>();

        internal void AddConfigurations(Units.OptionalContentConfigurationList configurations)
        {
            Configurations.Add(configurations);
        }
    }

    /// <summary>
    /// The optional content groups (/OCGs) of the appended sources, in order.
    /// </summary>
    internal class OptionalContentGroups
    {
        internal List<PdfObject2> Groups { get; } = new List<PdfObject2>();

        internal void Load(PdfArray groups)
        {
            for (int i = 0; i < groups.Length; i++)
            {
                Groups.Add(groups[i]);
            }
        }
    }
}

namespace Units
{
    /// <summary>
    /// The alternate optional content configurations (/Configs) of a source.
    /// </summary>
    internal class OptionalContentConfigurationList
    {
        internal List<PdfObject2> Configurations { get; } = new List<PdfObject2>();

        internal void Load(PdfArray configurations)
        {
            for (int i = 0; i < configurations.Length; i++)
            {
                Configurations.Add(configurations[i]);
            }
        }
    }
}
