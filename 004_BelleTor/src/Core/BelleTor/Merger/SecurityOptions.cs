namespace Core.BelleTor.Merger {
   using ImageCodecs;

   /// <summary>
   /// Read-only summary of a source document's security; every permission defaults to false until
   /// SetPermissions runs.
   /// </summary>
   internal class SecurityOptions {
      // Default Constructor
      public SecurityOptions() {
      }

      //Set Security info.
      internal void SetSecurityInfo(EncryptionAlgorithm securityInfo){
         this.securityInfo = securityInfo;
      }

      //Set password type.
      internal void SetPasswordType(KindLevel mode) {
         passwordType = mode;
      }

      //Set User Permissions.
      internal void SetPermissions(int permissions) {
         if ((permissions & 0x04) != 0) {
            allowPrint = true;
         }
         if ((permissions & 0x08) != 0) {
            allowEdit = true;
         }
         if ((permissions & 0x10) != 0) {
            allowCopy = true;
         }
         if ((permissions & 0x20) != 0) {
            allowUpdateAnnotsAndFields = true;
         }
         if ((permissions & 0x100) != 0) {
            allowFormFilling = true;
         }
         if ((permissions & 0x200) != 0) {
            allowAccessibility = true;
         }
         if ((permissions & 0x400) != 0) {
            allowDocumentAssembly = true;
         }
         if ((permissions & 0x800) != 0) {
            allowHighResolutionPrinting = true;
         }
      }


      // Gets the value of Security Info SecurityInfo object.
      public EncryptionAlgorithm SecurityInfo {
         get {
            return securityInfo;
         }
      }

      // Determines whether a user password is enabled.
      public bool HasUserPassword{
         get{
            // UserAndOwner counts as having both passwords.
            if (passwordType == KindLevel.User || passwordType == KindLevel.UserAndOwner) {
               return true;
            }
            return false;
         }
      }

      // Determines whether an owner password is enabled.
      public bool HasOwnerPassword{
         get{
            if (passwordType == KindLevel.Owner || passwordType == KindLevel.UserAndOwner) {
               return true;
            }
            return false;
         }
      }

      // Determines whether printing is enabled.
      public bool AllowPrint {
         get {
            return allowPrint;
         }
      }

      // Determines whether editing is enabled.
      public bool AllowEdit {
         get {
            return allowEdit;
         }
      }

      // Determines whether copying is enabled.
      public bool AllowCopy {
         get {
            return allowCopy;
         }
      }

      // Determines whether updation of Annots and Fields is enabled.
      public bool AllowUpdateAnnotsAndFields {
         get {
            return allowUpdateAnnotsAndFields;
         }
      }

      // Determines whether users are allowed to fill in form fields.
      public bool AllowFormFilling {
         get {
            return this.allowFormFilling;
         }
      }

      // Determines whether access to accessibility devices is enabled.
      public bool AllowAccessibility {
         get {
            return allowAccessibility;
         }
      }

      // Determines whether to allow document assembly.
      public bool AllowDocumentAssembly {
         get {
            return allowDocumentAssembly;
         }
      }

      // Determines whether users can print in high resolution.
      public bool AllowHighResolutionPrinting {
         get {
            return allowHighResolutionPrinting;
         }
      }

      // Gets the value that specifies whether encryption does not apply to the document metadata stream. 
      public bool EncryptAllExceptMetadata{
         get{
            return encryptAllExceptMetadata;
         }

         // Only the merger sets this; callers can only read it.
         internal set {
            encryptAllExceptMetadata = value;
         }
      }

      // Gets the value that specifies whether encryption only applies to embedded file streams. 
      public bool EncryptOnlyFileAttachments{
         get{
            return encryptOnlyFileAttachments;
         }

         // Only the merger sets this; callers can only read it.
         internal set {
            encryptOnlyFileAttachments = value;
         }
      }

      /// <summary>
      /// None means the source document was not encrypted.
      /// </summary>
      private EncryptionAlgorithm securityInfo = EncryptionAlgorithm.None;
      private KindLevel passwordType = KindLevel.None;
      private bool allowPrint = false;
      private bool allowEdit = false;
      private bool allowCopy = false;
      private bool allowUpdateAnnotsAndFields = false;
      private bool allowFormFilling = false;
      private bool allowAccessibility = false;
      private bool allowDocumentAssembly = false;
      private bool allowHighResolutionPrinting = false;
      private bool encryptAllExceptMetadata = false;
      private bool encryptOnlyFileAttachments = false;
   }
}
