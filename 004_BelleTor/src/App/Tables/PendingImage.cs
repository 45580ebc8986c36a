/*
 * Holds a task that will yield image bytes together with two flags and four Length2 measurements,
 * so code can await the bytes later and still have the sizes given at construction.
 */
using System.Threading.Tasks;
using Units;

namespace App.Tables
{
    internal struct PendingImage
    {
        internal PendingImage(Task<byte[]> task, bool annotationBalloon, bool imageLimit, Length2 border1Width, Length2 detailContainerHeight, Length2 detailContainerWidth, Length2 imageShadowWidth)
        {
            this.ImageTask = task;
            this.AnnotationBalloon = annotationBalloon;
            this.ImageLimit = imageLimit;
            this.Border1Width = border1Width;
            this.DetailContainerHeight = detailContainerHeight;
            this.DetailContainerWidth = detailContainerWidth;
            this.ImageShadowWidth = imageShadowWidth;
        }

        /// <summary>
        /// The constructor sets every field; a default(PendingImage) has a null ImageTask. Being a
        /// struct, each copy has its own fields.
        /// </summary>
        internal Task<byte[]> ImageTask;

        internal bool AnnotationBalloon;

        internal bool ImageLimit;

        internal Length2 Border1Width;

        internal Length2 DetailContainerHeight;

        internal Length2 DetailContainerWidth;

        internal Length2 ImageShadowWidth;
    }
}
