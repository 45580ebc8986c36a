/*
 * Identifies a model by a GUIDValue, with an invalid identity built from GUIDValue.Invalid and
 * factory properties for a fixed identity and a fresh random one. Equality, hashing and ordering
 * all defer to the wrapped GUIDValue, so two separate instances with the same Guid are equal and
 * hash alike.
 */
using System;
using System.Runtime.Serialization;

namespace Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Model
{
  [DataContract(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
  public class ModelIdentity : IComparable<ModelIdentity>
  {
    [DataMember(Name = "IdentityGUID")]
    private GUIDValue mIdentityGUID;
    /// <summary>
    /// InvalidModelIdentity returns this one shared instance, while IdentityForModelsPre2013 and
    /// NewModelIdentity build a new object on each access.
    /// </summary>
    private static ModelIdentity sInvalidModelIdentity = new ModelIdentity(GUIDValue.Invalid);

    public GUIDValue IdentityGUID => this.mIdentityGUID;

    public static ModelIdentity IdentityForModelsPre2013 => new ModelIdentity(new GUIDValue(new Guid("FACE1111-2012-2012-2012-201220122012")));

    public static ModelIdentity NewModelIdentity => new ModelIdentity(new GUIDValue(Guid.NewGuid()));

    public static ModelIdentity InvalidModelIdentity => ModelIdentity.sInvalidModelIdentity;

    public ModelIdentity() => this.mIdentityGUID = GUIDValue.Invalid;

    public ModelIdentity(GUIDValue identityGUID) => this.mIdentityGUID = identityGUID;

    /// <summary>
    /// Copies the GUIDValue from another identity; a null argument throws NullReferenceException.
    /// </summary>
    public ModelIdentity(ModelIdentity otherIdentity) => this.mIdentityGUID = otherIdentity.mIdentityGUID;

    public bool isValid() => this.mIdentityGUID.isValid();

    /// <summary>
    /// A null argument sorts before this instance (returns 1); otherwise the byte order of
    /// GUIDValue.CompareTo decides.
    /// </summary>
    public int CompareTo(ModelIdentity otherModelIdentity)
    {
      if (object.ReferenceEquals((object) otherModelIdentity, (object) null))
        return 1;
      return this.mIdentityGUID.CompareTo(otherModelIdentity.mIdentityGUID);
    }

    /// <summary>
    /// Two nulls are equal and one null is unequal to any instance, so comparing against null never
    /// throws.
    /// </summary>
    public static bool operator ==(ModelIdentity modelIdentity1, ModelIdentity modelIdentity2) => object.ReferenceEquals((object) modelIdentity1, (object) modelIdentity2) || (object) modelIdentity1 != null && (object) modelIdentity2 != null && modelIdentity1.mIdentityGUID.Equals((object) modelIdentity2.mIdentityGUID);

    public static bool operator !=(ModelIdentity modelIdentity1, ModelIdentity modelIdentity2) => !(modelIdentity1 == modelIdentity2);

    public override bool Equals(object obj) => obj is ModelIdentity modelIdentity && this.mIdentityGUID.Equals((object) modelIdentity.mIdentityGUID);

    public override int GetHashCode() => this.mIdentityGUID.GetHashCode();

    public override string ToString() => string.Format("ModelIdentity({0})", (object) this.mIdentityGUID.ToString());
  }
}
