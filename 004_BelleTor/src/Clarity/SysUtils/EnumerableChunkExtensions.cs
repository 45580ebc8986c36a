/*
 * Splits a sequence into lazy fixed-size chunks sharing one enumerator.
 */
using System;
using System.Collections.Generic;

namespace Clarity.SysUtils
{
    internal static class EnumerableChunkExtensions
    {
        public static IEnumerable<IEnumerable<T>> Chunks<T>(this IEnumerable<T> enumerable,
            int chunkSize)
        {
            if (chunkSize < 1) throw new ArgumentException("chunkSize must be positive");

            using (var e = enumerable.GetEnumerator())
                while (e.MoveNext())
                {
                    var remaining = chunkSize;
                    // Counts down the chunk; for size 2 over 1..5 the chunks are 1,2 then 3,4 then
                    // 5.
                    Func<bool> innerMoveNext = () => --remaining > 0 && e.MoveNext();
                    yield return GetChunk(e, innerMoveNext);
                    // Skips any items the caller left unread in this chunk, so the next outer
                    // MoveNext starts the next chunk; chunks must therefore be read in order.
                    while (innerMoveNext()) { /* iterate through the rest of the chunk */ }
                }
        }

        static IEnumerable<T> GetChunk<T>(this IEnumerator<T> e, Func<bool> innerMoveNext)
        {
            do
            {
                yield return e.Current;
            } while (innerMoveNext());
        }
    }
}
