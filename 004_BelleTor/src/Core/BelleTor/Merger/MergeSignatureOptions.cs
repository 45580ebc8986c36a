namespace Core.BelleTor.Merger{
    using System;
    using Graphics.BelleTor;
   /// <summary>
   /// This class is obsolete. Refer ceTe.BelleTor.Document.Form.Output and ceTe.BelleTor.Document.Form.SignatureFieldsOutput properties for more details.
   /// </summary>
   [Obsolete("This class is obsolete. Refer ceTe.BelleTor.Document.Form.Output and ceTe.BelleTor.Document.Form.SignatureFieldsOutput properties for more details.", false)]
   [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
   internal class MergeSignatureOptions {
      /// <summary>
      /// Gets or sets a value indicating the way digital signatures should be treated after merge.
      /// </summary>
      public global::BelleTor.Forms.OutputMode DigitalSignatures {
         get {
            return this.digitalSignatures;
         }
         set {
            this.digitalSignatures = value;
         }
      }

      //
      // Static Properties
      //

      /// <summary>
      /// Gets a default instance of <see cref="Core.BelleTor.Merger.MergeSignatureOptions"/>.
      /// </summary>
      public static Core.BelleTor.Merger.MergeSignatureOptions Default {
         // Returns a new instance on every read, so changing it never alters later defaults.
         get {
            return new Core.BelleTor.Merger.MergeSignatureOptions();
         }
      }

      /// <summary>
      /// Gets an instance of MergeSignatureOptions with the DigitalSignatures property set to global::BelleTor.Forms.OutputMode.Retain.
      /// </summary>
      public static Core.BelleTor.Merger.MergeSignatureOptions RetainDigitalSignatures {
         get {
            // The only preset that keeps signatures; the default is Remove.
            var localOutput = new Core.BelleTor.Merger.MergeSignatureOptions();
            localOutput.DigitalSignatures = global::BelleTor.Forms.OutputMode.Retain;
            return localOutput;
         }
      }

      //
      // Constructors
      //

      /// <summary>
      /// Initializes a new instance of the <see cref="Core.BelleTor.Merger.MergeSignatureOptions"/> class.
      /// </summary>
      public MergeSignatureOptions() {
      }

      //
      // Fields
      //

      private global::BelleTor.Forms.OutputMode digitalSignatures = global::BelleTor.Forms.OutputMode.Remove;

   }
}
