namespace Clarity.ModelStorage
{
    /// <summary>
    /// Versions of the BasicFileInfo stream, from the table at the top of ModelBasicFileInfoStream.cs.
    /// </summary>
    public enum BasicFileInfoStreamVersion
    {
        BFISV_PathOfLastSave = 1,
        BFISV_AddedOpenWorksetDefault = 3,
        BFISV_AddedRevitLTFlavor = 4,
        BFISV_AddedModelIdentity = 5,
        BFISV_AddedModelLocale = 6,
        BFISV_AddedAllLocalChangesSavedToCentralFlag = 7,
        BFISV_AddedCentralModelEpisodeAndVersionFromReloadLatest = 8,
        BFISV_UniqueDocumentVersionIdentifier = 9,
        BFISV_AddedBasicFileInfoStreamVersionTwoPointTwelve = 13
    }
}
