/*
 * Wraps a Guid as a data-contract value with an invalid marker (the empty Guid), a fixed 16-byte
 * binary form and a byte-wise ordering. serialize writes the bytes from ToByteArray and
 * deserialize rebuilds the Guid from the same 16 bytes, so the pair round-trips.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Model
{
  [DataContract(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
  public struct GUIDValue : IComparable<GUIDValue>
  {
    public const int GUIDBufferLength = 16;
    [DataMember(Name = "Guid")]
    private Guid mGuid;
    /// <summary>
    /// Shared invalid value; isValid is false only for the empty Guid.
    /// </summary>
    private static GUIDValue sInvalid = new GUIDValue(Guid.Empty);

    public static GUIDValue Invalid => GUIDValue.sInvalid;

    public Guid GUID => this.mGuid;

    public GUIDValue(Guid GUID) => this.mGuid = GUID;

    public bool isValid() => this.mGuid != Guid.Empty;

    public static GUIDValue NewGUIDValue() => new GUIDValue(Guid.NewGuid());

    public override string ToString() => "GUID" + this.mGuid.ToString();

    public void serialize(BinaryWriter writer) => writer.Write(this.mGuid.ToByteArray());

    /// <summary>
    /// Mutates this struct, so call it on a variable, not on a copy such as a property result. A
    /// stream with fewer than 16 bytes left throws EndOfStreamException instead of building a
    /// partial Guid.
    /// </summary>
    public void deserialize(BinaryReader reader)
    {
      byte[] buffer = reader.ReadBytes(GUIDBufferLength);
      if (buffer == null || buffer.Length < GUIDBufferLength)
        throw new EndOfStreamException();
      this.mGuid = new Guid(buffer);
    }

    public override bool Equals(object obj) => obj is GUIDValue && ((GUIDValue) obj).mGuid.Equals(this.mGuid);

    public override int GetHashCode() => this.mGuid.GetHashCode();

    /// <summary>
    /// Orders by the first differing byte of ToByteArray and returns the byte difference, e.g. 0x10
    /// against 0x03 gives 13; equal Guids give 0.
    /// </summary>
    public int CompareTo(GUIDValue other)
    {
      if (object.ReferenceEquals((object) other, (object) null))
        return 1;
      byte[] byteArray1 = this.mGuid.ToByteArray();
      byte[] byteArray2 = other.GUID.ToByteArray();
      for (int index = 0; index < GUIDBufferLength; ++index)
      {
        if ((int) byteArray1[index] != (int) byteArray2[index])
          return (int) byteArray1[index] - (int) byteArray2[index];
      }
      return 0;
    }

    public static bool operator ==(GUIDValue guidValue1, GUIDValue guidValue2) => object.ReferenceEquals((object) guidValue1, (object) guidValue2) || (object) guidValue1 != null && (object) guidValue2 != null && guidValue1.Equals((object) guidValue2);

    public static bool operator !=(GUIDValue guidValue1, GUIDValue guidValue2) => !(guidValue1 == guidValue2);
  }
}
