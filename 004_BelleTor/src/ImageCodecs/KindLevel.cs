namespace ImageCodecs;

/// <summary>
/// What a password opens an encrypted input as: nothing, user, owner, or both (the handlers name
/// the last one Both, UserAndOwner or OwnerAndUser, and the first None or Invalid).
/// </summary>
internal enum KindLevel : int
{
    None = 0,
    Invalid = None,
    User = 1,
    Owner = 2,
    UserAndOwner = 3,
    Both = UserAndOwner,
    OwnerAndUser = UserAndOwner,
}
