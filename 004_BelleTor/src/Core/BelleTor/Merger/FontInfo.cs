namespace Core.BelleTor.Merger {
   using System;

   // This class is used to specify the font information.
   internal class FontInfo {
      // Constructor
      internal FontInfo() {
      }

      //Gets font name.
      public string Name {
         // Stays null until SetName is called.
         get {
            return name;
         }
      }

      //Gets font encoding.
      public string Encoding {
         // Stays null until SetEncoding is called.
         get {
            return this.encoding;
         }
      }

      //Gets font type.
      public FontKind Type {
         get {
            return type;
         }
      }

      //Gets font subset.
      public bool Subset {
         get {
            return subset;
         }
      }

      //Gets embed information.
      public bool Embed {
         get {
            return embed;
         }
      }


      //Sets embed information.
      internal void SetEmbed(bool bEmb) {
         embed = bEmb;
      }

      //Sets font type.
      internal void SetType(FontKind fntType) {
         type = fntType;
      }

      //Sets font subset.
      internal void SetSubset(bool bSubset) {
         subset = bSubset;
      }

      //Sets font name.
      internal void SetName(string fntName) {
         name = fntName;
      }

      //Sets font encoding.
      internal void SetEncoding(string fntEncoding) {
         encoding = fntEncoding;
      }

      private string name;
      /// <summary>
      /// Unknown until SetType is called; subset and embed default to false.
      /// </summary>
      private FontKind type = FontKind.Unknown;
      private bool subset = false;
      private string encoding;
      private bool embed = false;
   }
}
