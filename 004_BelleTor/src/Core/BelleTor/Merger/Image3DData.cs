namespace Core.BelleTor.Merger{
// This class specifies image format that is present in a 3D annotations as 3D artwork and Posterimage.
  internal class Image3DData {
      // Constructor
      internal Image3DData(byte[] data, Image3DType extractedImageType, PdfImage imageInfo) {
         this.data = data;
         _3dImageType = extractedImageType;
         posterImageInfo = imageInfo;
      }

      // Gets the value of ImageFormat of3D object.
      public Image3DType ImageType3D {
         get {
            return _3dImageType;
         }
      }

      // Gets the value of Data of 3D object.
      public byte[] ImageData3D {
         get {
            return this.data;
         }
      }

      // Gets the value of Data of Poster image object.
      public byte[] PosterImageData {
         get {
            // Both poster properties decode through posterImageInfo each time they are read, so it
            // must not be null.
            return posterImageInfo.GetImage().Data;
         }
      }

      // Gets the value of ImageFormat of Posterimage object.
      public ImageKind PosterImageType {
         get {
            return posterImageInfo.GetImage().ImageType;
         }
      }

      private byte[] data;
      private PdfImage posterImageInfo;
      private Image3DType _3dImageType;
   }
}
