/*
 * Returns an ICollection of the matches for a given ael selector.
 */
using System.Collections;

namespace Collections;

internal interface ICollectionProvider
{
    ICollection GetMatches(ael selector);
}
