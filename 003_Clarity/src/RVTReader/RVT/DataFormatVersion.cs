using System.Runtime.Serialization;

namespace RVTReader.RVT
{
    /// <summary>
    /// The contract namespace and name are part of the serialized form, so changing them breaks
    /// data exchanged under the old names.
    /// </summary>
    [DataContract(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.Model", Name = "DataFormatVersion")]
    public enum DataFormatVersion
    {
        // ReSharper disable UnusedMember.Global

        First = 0, // 2011 rtm, maintenance1, maintenance2

        HaveContentDocumentsStream = 1, // 2012 rtm, maintenance1, maintenance2, maintenance3

        HaveTransmissionDataStream = 2, // 2013 rtm, soap

        HaveProjectInformationStream = 3, // 2013 maintenance1

        /// <summary>
        /// Latest must be moved to any new highest version, or it will still point here.
        /// </summary>
        Latest = HaveProjectInformationStream
        // ReSharper restore UnusedMember.Global
    }
}
