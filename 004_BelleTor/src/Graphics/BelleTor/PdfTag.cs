/*
 * Wraps a tag type string given at construction and hands it back unchanged from ToString, with no
 * checks on its value.
 */
namespace Graphics.BelleTor
{
  class PdfTag : Graphics.BelleTor.StructureTagType
  {
    #region Fields

    private string tagType;

    #endregion
    #region Constructors

    internal PdfTag(string tagType)
    {
        this.tagType = tagType;
    }
    #endregion

    #region Methods

    public override string ToString()
    {
        return this.tagType;
    }
    #endregion
  }
}
