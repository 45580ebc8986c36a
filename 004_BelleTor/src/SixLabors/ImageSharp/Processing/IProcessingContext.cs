using System.Collections.Generic;
using Disposal;
using Imaging.Core;

namespace SixLabors.ImageSharp.Processing;
/// <summary>
/// Exposes the various mutation methods to be applied to an image.
/// </summary>
internal interface IProcessingContext
{
    /// <summary>Gets the configuration instance to use when performing operations.</summary>
    /// <returns>The <see cref = "ProcessingConfiguration" />.</returns>
    ProcessingConfiguration Configuration
    {
        get;
    }
    /// <summary>Gets bag of properties associated with each mutation.</summary>
    IDictionary<object, object> Properties
    {
        // Keys and values are typed object, so entries need casting on read, and lookups follow
        // the key's Equals and GetHashCode.
        get;
    }
    /// <summary>
    /// Not the ProcessingOptions type that Apply takes; the two option types are separate and not
    /// interchangeable.
    /// </summary>
    ProcessorOptions GetOptions();
    /// <summary>Applies the given processor to the context.</summary>
    /// <param name="processor">The processor.</param>
    /// <param name="rectangle">
    /// The region of the image to apply the processor to.
    /// </param>
    /// <returns>The <see cref="IProcessingContext"/>.</returns>
    IProcessingContext Apply(ImageSource processor, ProcessingOptions rectangle);
    /// <summary>Applies the processor to the context.</summary>
    /// <param name="processor">The processor.</param>
    /// <returns>
    /// The <see cref="IProcessingContext"/>.</returns>
    IProcessingContext Apply(ImageSource processor);
}
