namespace Clarity.SkyScraperApiProxy.DataContract
{
    /// <summary>
    /// Member names are sent as text through ToString, so renaming one changes the request body.
    /// </summary>
    public enum BucketAccessEnum
    {
        full,
        read
    }

    public enum BucketPolicyEnum
    {
        kTransient,
        kTemporary,
        kPersistent        
    }

    public class BucketCreationSpecs
    {
        /// <summary>
        ///    Bucket Policy Types:
        ///    Transient: Deleted Every 24 hours
        ///    Temporary: Deleted Every 30 days
        ///    Persistent: Never Deleted
        ///    Default: Transient
        ///    Bucket Access Type: Who has access to use the bucket.
        ///    Full: It is owned by the logged in id.
        ///    Read: Read only.  Not owned by logged in id.
        /// </summary>
        /// <param name="name"></param>
        public BucketCreationSpecs(string name)
        {
            // The name is lowercased here. This form leaves Owner null, so authId is omitted from
            // the JSON.
            Name = name.ToLower();
            Policy = BucketPolicyEnum.kTransient;
            Access = BucketAccessEnum.full;
        }

        public BucketCreationSpecs(string name, BucketPolicyEnum policy, BucketAccessEnum access, string authId)
        {
            Name = name.ToLower();
            Policy = policy;
            Access = access;
            Owner = authId;
        }

        public string Name { get; private set; }

        public string Owner { get; private set; }

        public BucketAccessEnum Access { get; private set; }

        public BucketPolicyEnum Policy { get; private set; }

        public string ToJsonString()
        {
            // Example: new BucketCreationSpecs("Models") yields
            // {"bucketKey":"models","access":"full","policyKey":"transient"}.
            var retVal = "{\"bucketKey\":\"" + Name + (string.IsNullOrEmpty(Owner) ? "\"," : "\",\"authId\":\"" + Owner + "\",") + 
                "\"access\":\"" + Access.ToString() + "\",";
            
            switch (Policy)
            {
                case BucketPolicyEnum.kTransient:
                    retVal += "\"policyKey\":\"transient\"}";
                    break;
                case BucketPolicyEnum.kTemporary:
                    retVal += "\"policyKey\":\"temporary\"}";
                    break;
                case BucketPolicyEnum.kPersistent:
                    retVal += "\"policyKey\":\"persistent\"}";
                    break;
                // Enum values outside the three named ones fall back to transient.
                default:
                    retVal += "\"policyKey\":\"transient\"}";
                    break;
            }

            return retVal;
        }
    }
}
