/*
 * Serializable exception that can carry the name of a sub-storage alongside the message and inner
 * exception.
 */
using System;

namespace RVTReader.RVT
{
  [Serializable]
  public class OleCOMException : Exception
  {
    public string SubStorageName { get; set; }

    public OleCOMException()
    {
    }

    public OleCOMException(string message)
      : base(message)
    {
    }

    public OleCOMException(string message, Exception inner)
      : base(message, inner)
    {
    }

    /// <summary>
    /// Only this constructor sets SubStorageName; the others leave it null.
    /// </summary>
    public OleCOMException(string substorage, string message, Exception inner)
      : base(message, inner)
    {
      this.SubStorageName = substorage;
    }

    protected OleCOMException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
    }
  }
}
