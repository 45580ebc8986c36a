/*
 * Holds a major/minor version pair where -1 marks an unset part; the single-value constructor
 * leaves Major at -1, and Version reads Minor.
 */
using System;
using System.Runtime.Serialization;

namespace Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Model
{
  [DataContract(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
  public class VersionNumber : IComparable<VersionNumber>
  {
    [DataMember(Name = "Major")]
    public int Major { get; set; }

    [DataMember(Name = "Minor")]
    public int Minor { get; set; }

    public int Version => this.Minor;

    public VersionNumber(int version)
      : this(-1, version)
    {
    }

    public VersionNumber(int major, int minor)
    {
      this.Major = major;
      this.Minor = minor;
    }

    public VersionNumber()
      : this(-1, -1)
    {
    }

    /// <summary>
    /// Invalid only when both parts are -1, so VersionNumber(5) is valid.
    /// </summary>
    public bool isValid() => this.Major != -1 || this.Minor != -1;

    public override string ToString() => string.Format("Major:{0}, Minor:{1}", (object) this.Major, (object) this.Minor);

    public override bool Equals(object obj)
    {
      VersionNumber versionNumber = obj as VersionNumber;
      return versionNumber != null && this.Major == versionNumber.Major && this.Minor == versionNumber.Minor;
    }

    /// <summary>
    /// Major*33+Minor, e.g. (1,2) gives 35.
    /// </summary>
    public override int GetHashCode() => this.Major * 33 + this.Minor;

    public int CompareTo(VersionNumber other)
    {
      if (other == null)
        return 1;
      // Major decides first: (2,0) against (1,9) gives 1; only with equal Majors does the Minor
      // difference count.
      return this.Major != other.Major ? this.Major - other.Major : this.Minor - other.Minor;
    }
  }
}
