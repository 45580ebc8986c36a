namespace Core.BelleTor.Merger{
   // Holds the data and type of an extracted image.
   internal class ExtractedImage {
      // Constructor
      internal ExtractedImage(byte[] data, ImageKind extractedImageType) {
         this.data = data;
         this.extractedImageType = extractedImageType;
      }

      // Gets the value of ImageFormat of object.
      public ImageKind ImageType {
         get {
            return this.extractedImageType;
         }
      }

      //Gets the value of Data of object.
      public byte[] Data {
         get {
            return this.data;
         }
      }

      private byte[] data;
      private ImageKind extractedImageType;
   }
}
