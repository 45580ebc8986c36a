using System.Collections.Generic;
using Graphics.BelleTor.Imaging;

namespace Core.BelleTor.IO
{
    /// <summary>
    /// The images a drawing uses, each once, in the order they were added.
    /// </summary>
    internal class ImageResourceList
    {
        private readonly List<ImageData2> images = new List<ImageData2>();

        internal void Add(ImageData2 image)
        {
            if (!images.Contains(image))
            {
                images.Add(image);
            }
        }
    }
}
