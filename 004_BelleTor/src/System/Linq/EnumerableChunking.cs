/*
 * Extension method that splits a sequence into arrays of at most size elements, in order. Chunk
 * checks its arguments right away, and ChunkIterator then reads the source lazily through one
 * enumerator. Each chunk starts as a small array that grows by doubling up to size and is trimmed
 * to the number of items it got. Only the last chunk can be shorter than size.
 */
using System;
using System.Collections.Generic;

namespace System.Linq
{
    internal static class EnumerableChunking
    {
        /// <summary>
        /// The arguments are checked here, outside the iterator, so a null source or a size below 1
        /// throws when Chunk is called and not on the first MoveNext.
        /// </summary>
        public static IEnumerable<TSource[]> Chunk<TSource>(this IEnumerable<TSource> source, int size)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (size < 1)
            {
                throw new ArgumentOutOfRangeException("size");
            }
            return ChunkIterator<TSource>(source, size);
        }

        private static IEnumerable<TSource[]> ChunkIterator<TSource>(IEnumerable<TSource> source, int size)
        {
            using (IEnumerator<TSource> e = source.GetEnumerator())
                if (e.MoveNext())
                {
                    // The first array holds at most 4 elements, so a large size does not allocate
                    // a large array for a short source. After growth, arraySize keeps the grown
                    // length, so later chunks start at full size.
                    int arraySize = Math.Min(size, 4);
                    int i;
                    do
                    {
                        var array = new TSource[arraySize];
                        array[0] = e.Current;
                        i = 1;
                        if (size == array.Length)
                        {
                            for (TSource[] local = array; (uint)i < (uint)local.Length && e.MoveNext(); i++)
                            {
                                local[i] = e.Current;
                            }
                        }
                        else
                        {
                            // Grows by doubling, capped at size. For example, with size 10 the
                            // array goes 4, 8, 10.
                            while (i < size && e.MoveNext())
                            {
                                if (i >= array.Length)
                                {
                                    arraySize = (int)Math.Min((uint)size, 2 * (uint)array.Length);
                                    Array.Resize(ref array, arraySize);
                                }
                                array[i] = e.Current;
                                i++;
                            }
                        }
                        // Trims a partial last chunk. For example, with size 10 and 7 items left,
                        // the array grows 4 to 8 and is cut to 7.
                        if (i != array.Length)
                        {
                            Array.Resize(ref array, i);
                        }
                        // The loop goes on only when this chunk was full and the source has
                        // another element, so an exact multiple of size yields no empty chunk.
                        yield return array;
                    }
                    while (i >= size && e.MoveNext());
                }
        }
    }
}
