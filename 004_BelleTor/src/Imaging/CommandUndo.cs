using System;
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Imaging
{
    /// <summary>
    /// Runs row and rectangle operations across a configurable number of parallel tasks.
    /// </summary>
    internal static class ParallelRowIterator
    {
        /// <summary>
        /// Runs a simple action . Executes the specified method across a user-defined number of parallel tasks.
        /// </summary>
        /// <typeparam name="T">The type of the action to be invoked by the parallel execution tasks.</typeparam>
        /// <param name="configuration">The configuration the parallel execution settings are taken from.</param>
        /// <param name="rectangle">The area to process.</param>
        /// <param name="operation">The instance representing a valid implementation of the action.</param>
        public static void IterateRows<T>(Core.ProcessingConfiguration configuration, Core.ProcessingOptions rectangle, in T operation) where T : struct, IIntWriter
        {
            // Reads the degree of parallelism, the minimum pixels per task and the allocator from
            // the configuration, then runs the settings-based overload.
            ParallelExecutionSettings parallelSettings = ParallelExecutionSettings.FromConfiguration(configuration);
            IterateRows<T>(rectangle, in parallelSettings, in operation);
        }

        /// <summary>
        /// Runs the action. Executes the specified method across a user-defined number of parallel tasks.
        /// </summary>
        /// <typeparam name="T">The type of the action to be invoked by the parallel execution tasks.</typeparam>
        /// <param name="rectangle">The area to process.</param>
        /// <param name="parallelSettings">The settings defining max degrees of parallelism and minimum pixels allocated to a task.</param>
        /// <param name="operation">The instance representing a valid implementation of the action.</param>
        public static void IterateRows<T>(Core.ProcessingOptions rectangle, in ParallelExecutionSettings parallelSettings, in T operation)
            where T : struct, IIntWriter
        {
            // Width and height must both be above zero. An empty rectangle throws here rather than
            // producing a step size of zero or less.
            ValidateRectangle(rectangle);

            int top = rectangle.Top;
            int bottom = rectangle.Bottom;
            int width = rectangle.Width;
            int height = rectangle.Height;

            // This is the number of tasks the pixel count justifies, rounded up.
            // MinimumPixelsProcessedPerTask must be non-zero, and width * height must fit in an
            // int. Example: 100 x 50 = 5000 pixels with a minimum of 4096 gives 2.
            int verticalStepSize = DivideCeil(width * height, parallelSettings.MinimumPixelsProcessedPerTask);
            // The task count never exceeds the configured maximum. A small area with a large
            // maximum still gets only as many tasks as its pixels justify.
            int maxDegreeOfParallelization = Math.Min(parallelSettings.MaxDegreeOfParallelism, verticalStepSize);

            // A single task runs inline on the calling thread, row by row, without going through
            // Parallel.For.
            if (maxDegreeOfParallelization == 1)
            {
                for (int y = top; y < bottom; y++)
                {
                    // Unsafe.AsRef drops the readonly view of the in parameter, so Invoke runs on
                    // the caller's instance instead of a defensive copy.
                    Unsafe.AsRef(in operation).Invoke(y);
                }

                return;
            }

            // This is the number of rows per stripe. Example: height 50 over 2 tasks gives 25.
            // Height 5 over 4 tasks gives 2, so stripe 3 would start at row 6 and does nothing.
            int numOfSteps = DivideCeil(rectangle.Height, maxDegreeOfParallelization);

            ParallelOptions parallelOptions = new()
            {
                MaxDegreeOfParallelism = maxDegreeOfParallelization
            };

            /* Since we are creating tasks per areas of rows,
             * not per row we need to calculate the top and bottom
             * boundaries and clip the bottom to the max allowed row.
             */
            var loopOperation = new StridedRowInvoker<T>(top, bottom, numOfSteps, in operation);

            // The method-group delegate boxes the invoker once, so every stripe uses the same
            // operation instance. Its Invoke must tolerate concurrent calls from several threads.
            _ = Parallel.For(0, maxDegreeOfParallelization, parallelOptions, loopOperation.InvokeStripe);
        }

        /// <summary>
        /// Runs a simple action . Executes the specified method across a user-defined number of parallel tasks.
        /// </summary>
        /// <typeparam name="T">The type of the action to be invoked by the parallel execution tasks.</typeparam>
        /// <typeparam name="TBuffer">The type of the buffer elements to be processed.</typeparam>
        /// <param name="configuration">The configuration the parallel execution settings are taken from.</param>
        /// <param name="rectangle">The area to process.</param>
        /// <param name="operation">The instance representing a valid implementation of the action.</param>
        public static void IterateRows<T, TBuffer>(Core.ProcessingConfiguration configuration, Core.ProcessingOptions rectangle, in T operation)
            where T : struct, IIntSpanWriter<TBuffer>
            where TBuffer : unmanaged
        {
            ParallelExecutionSettings parallelSettings = ParallelExecutionSettings.FromConfiguration(configuration);
            IterateRows<T, TBuffer>(rectangle, in parallelSettings, in operation);
        }

        /// <summary>
        /// Runs the action. Executes the specified method across a user-defined number of parallel tasks.
        /// </summary>
        /// <typeparam name="T">The type of the action to be invoked by the parallel execution tasks.</typeparam>
        /// <typeparam name="TBuffer">The type of the buffer elements to be processed.</typeparam>
        /// <param name="rectangle">The area to process.</param>
        /// <param name="parallelSettings">The settings defining max degrees of parallelism and minimum pixels allocated to a task.</param>
        /// <param name="operation">The instance representing a valid implementation of the action.</param>
        public static void IterateRows<T, TBuffer>(Core.ProcessingOptions rectangle, in ParallelExecutionSettings parallelSettings, in T operation)
            where T : struct, IIntSpanWriter<TBuffer>
            where TBuffer : unmanaged
        {
            ValidateRectangle(rectangle);

            int top = rectangle.Top;
            int bottom = rectangle.Bottom;
            int width = rectangle.Width;
            int height = rectangle.Height;

            int verticalStepSize = DivideCeil(width * height, parallelSettings.MinimumPixelsProcessedPerTask);
            int maxDegreeOfParallelization = Math.Min(parallelSettings.MaxDegreeOfParallelism, verticalStepSize);

            Buffers.MemoryAllocator memoryAllocator = parallelSettings.MemoryAllocator;

            if (maxDegreeOfParallelization == 1)
            {
                // One buffer of width elements is reused for every row. Whatever one row leaves in
                // it is still there for the next row.
                using (IMemoryOwner<TBuffer> owner = memoryAllocator.Allocate<TBuffer>(width, Buffers.BufferFlags.None))
                {
                    Span<TBuffer> span = owner.Memory.Span;

                    for (int y = top; y < bottom; y++)
                    {
                        Unsafe.AsRef(in operation).Invoke(y, span);
                    }
                }

                return;
            }

            int numOfSteps = DivideCeil(height, maxDegreeOfParallelization);

            ParallelOptions parallelOptions = new()
            {
                MaxDegreeOfParallelism = maxDegreeOfParallelization
            };

            /* Since we are creating tasks per areas of rows,
             * not per row we need to calculate the top and bottom
             * boundaries and clip the bottom to the max allowed row.
             */
            var loopOperation = new BufferedRowInvoker<T, TBuffer>(top, bottom, numOfSteps, width, memoryAllocator, in operation);

            // Each stripe allocates its own buffer, so no buffer is shared between threads.
            _ = Parallel.For(0, maxDegreeOfParallelization, parallelOptions, loopOperation.InvokeStripe);
        }

        /// <summary>
        /// Runs a simple action . Executes the specified method across a user-defined number of parallel tasks.
        /// </summary>
        /// <typeparam name="T">The type of the action to be invoked by the parallel execution tasks.</typeparam>
        /// <param name="configuration">The configuration the parallel execution settings are taken from.</param>
        /// <param name="rectangle">The area to process.</param>
        /// <param name="operation">The instance representing a valid implementation of the action.</param>
        public static void IterateRectangles<T>(Core.ProcessingConfiguration configuration, Core.ProcessingOptions rectangle, in T operation)
            where T : struct, IInputWriter
        {
            ParallelExecutionSettings parallelSettings = ParallelExecutionSettings.FromConfiguration(configuration);
            IterateRectangles<T>(rectangle, in parallelSettings, in operation);
        }

        /// <summary>
        /// Runs the action. Executes the specified method across a user-defined number of parallel tasks.
        /// </summary>
        /// <typeparam name="T">The type of the action to be invoked by the parallel execution tasks.</typeparam>
        /// <param name="rectangle">The area to process.</param>
        /// <param name="parallelSettings">The settings defining max degrees of parallelism and minimum pixels allocated to a task.</param>
        /// <param name="operation">The instance representing a valid implementation of the action.</param>
        public static void IterateRectangles<T>(Core.ProcessingOptions rectangle, in ParallelExecutionSettings parallelSettings, in T operation)
            where T : struct, IInputWriter
        {
            ValidateRectangle(rectangle);

            int top = rectangle.Top;
            int bottom = rectangle.Bottom;
            int width = rectangle.Width;
            int height = rectangle.Height;

            int verticalStepSize = DivideCeil(width * height, parallelSettings.MinimumPixelsProcessedPerTask);
            int maxDegreeOfParallelization = Math.Min(parallelSettings.MaxDegreeOfParallelism, verticalStepSize);

            if (maxDegreeOfParallelization == 1)
            {
                /* No reason to use Parallel.For if only 1 thread is required.
                 * We do not need to calculate the fromY and toY parameters.
                 * Just process the entire length. */
                Buffers.RowInterval rows = new(top, bottom);

                // The whole top..bottom range goes to Invoke in a single call.
                Unsafe.AsRef(in operation).Invoke(in rows);

                return;
            }

            int numOfSteps = DivideCeil(rectangle.Height, maxDegreeOfParallelization);

            ParallelOptions parallelOptions = new()
            {
                MaxDegreeOfParallelism = maxDegreeOfParallelization
            };

            /* Since we are creating tasks per areas of rows,
             * not per row we need to calculate the top and bottom
             * boundaries and clip the bottom to the max allowed row.
             */
            var loopOperation = new StridedRectangleInvoker<T>(top, bottom, numOfSteps, in operation);

            _ = Parallel.For(0, maxDegreeOfParallelization, parallelOptions, loopOperation.InvokeStripe);
        }

        /// <summary>
        /// Runs a simple action . Executes the specified method across a user-defined number of parallel tasks.
        /// </summary>
        /// <typeparam name="T">The type of the action to be invoked by the parallel execution tasks.</typeparam>
        /// <typeparam name="TBuffer">The type of the buffer elements to be processed.</typeparam>
        /// <param name="configuration">The configuration the parallel execution settings are taken from.</param>
        /// <param name="rectangle">The area to process.</param>
        /// <param name="operation">The instance representing a valid implementation of the action.</param>
        public static void IterateRectangles<T, TBuffer>(Core.ProcessingConfiguration configuration, Core.ProcessingOptions rectangle, in T operation)
            where T : struct, ISpanWriter<TBuffer>
            where TBuffer : unmanaged
        {
            ParallelExecutionSettings parallelSettings = ParallelExecutionSettings.FromConfiguration(configuration);
            IterateRectangles<T, TBuffer>(rectangle, in parallelSettings, in operation);
        }

        /// <summary>
        /// Runs the action. Executes the specified method across a user-defined number of parallel tasks
        /// </summary>
        /// <typeparam name="T">The type of the action to be invoked by the parallel execution tasks.</typeparam>
        /// <typeparam name="TBuffer">The type of the buffer elements to be processed.</typeparam>
        /// <param name="rectangle">The area to process.</param>
        /// <param name="parallelSettings">The settings defining max degrees of parallelism and minimum pixels allocated to a task.</param>
        /// <param name="operation">The instance representing a valid implementation of the action.</param>
        public static void IterateRectangles<T, TBuffer>(Core.ProcessingOptions rectangle, in ParallelExecutionSettings parallelSettings, in T operation)
            where T : struct, ISpanWriter<TBuffer>
            where TBuffer : unmanaged
        {
            ValidateRectangle(rectangle);

            int top = rectangle.Top;
            int bottom = rectangle.Bottom;
            int width = rectangle.Width;
            int height = rectangle.Height;

            int verticalStepSize = DivideCeil(width * height, parallelSettings.MinimumPixelsProcessedPerTask);
            int maxDegreeOfParallelization = Math.Min(parallelSettings.MaxDegreeOfParallelism, verticalStepSize);

            Buffers.MemoryAllocator memoryAllocator = parallelSettings.MemoryAllocator;


            if (maxDegreeOfParallelization == 1)
            {
                /* No reason to use Parallel.For if only 1 thread is required.
                 * We do not need to calculate the fromY and toY parameters.
                 * Just process the entire length. */
                Buffers.RowInterval rows = new(top, bottom);
                // One width-sized buffer serves the entire row range, not one buffer per row.
                using (IMemoryOwner<TBuffer> owner = memoryAllocator.Allocate<TBuffer>(width, Buffers.BufferFlags.None))
                {
                    Unsafe.AsRef(in operation).Invoke(in rows, owner.Memory.Span);
                }

                return;
            }

            int numOfSteps = DivideCeil(height, maxDegreeOfParallelization);

            ParallelOptions parallelOptions = new()
            {
                MaxDegreeOfParallelism = maxDegreeOfParallelization
            };

            /* Since we are creating tasks per areas of rows,
             * not per row we need to calculate the top and bottom
             * boundaries and clip the bottom to the max allowed row.
             */
            var loopOperation = new BufferedRectangleInvoker<T, TBuffer>(top, bottom, numOfSteps, width, memoryAllocator, in operation);

            _ = Parallel.For(0, maxDegreeOfParallelization, parallelOptions, loopOperation.InvokeStripe);
        }

        /// <summary>
        /// Discretizes the provided <paramref name="amount" /> of work into the specified <paramref name="workers" />.
        /// </summary>
        /// <param name="amount">The amount of work to perform.</param>
        /// <param name="workers">The number of parallel workers.</param>
        /// <returns>The <see cref="int" />.</returns>
        private static int DivideCeil(int amount, int workers)
        {
            // This is ceiling division for a positive amount: 1 + (10 - 1) / 4 = 3. An amount of 0
            // still yields 1 because -1 / workers truncates to 0. workers must be non-zero.
            return 1 + ((amount - 1) / workers);
        }

        /// <summary>
        /// Checks the rectangle.
        /// </summary>
        /// <param name="rectangle">The rectangle.</param>
        private static void ValidateRectangle(Core.ProcessingOptions rectangle)
        {
            // Both dimensions are checked before any step-size arithmetic depends on them.
            Validation.Guard.MustBeGreaterThan(rectangle.Width, 0, "rectangle.Width");
            Validation.Guard.MustBeGreaterThan(rectangle.Height, 0, "rectangle.Height");
        }

        private readonly struct StridedRowInvoker<T>
            where T : struct, IIntWriter
        {
            private readonly int minY;
            private readonly int maxY;
            private readonly int stepY;
            private readonly T operation;

            public StridedRowInvoker(int minY, int maxY, int stepY, in T operation)
            {
                this.minY = minY;
                this.maxY = maxY;
                this.stepY = stepY;
                this.operation = operation;
            }

            public void InvokeStripe(int stripe)
            {
                // A stripe starts stepY rows after the previous one. Example: top 10, stepY 25,
                // stripe 1 starts at row 35.
                int yMin = minY + (stripe * stepY);
                // Stripes that start past the bottom edge exit without doing any work.
                if (yMin >= maxY)
                {
                    return;
                }

                // The last stripe is clipped to maxY, so it may hold fewer than stepY rows.
                int yMax = Math.Min(yMin + stepY, maxY);
                for (int y = yMin; y < yMax; y++)
                {
                    Unsafe.AsRef(in operation).Invoke(y);
                }
            }
        }

        private readonly struct BufferedRowInvoker<T, TBuffer>
            where T : struct, IIntSpanWriter<TBuffer>
            where TBuffer : unmanaged
        {
            private readonly int minY;
            private readonly int maxY;
            private readonly int stepY;
            private readonly int width;
            private readonly Buffers.MemoryAllocator allocator;
            private readonly T operation;

            public BufferedRowInvoker(int minY, int maxY, int stepY, int width, Buffers.MemoryAllocator allocator, in T operation)
            {
                this.minY = minY;
                this.maxY = maxY;
                this.stepY = stepY;
                this.width = width;
                this.allocator = allocator;
                this.operation = operation;
            }

            public void InvokeStripe(int stripe)
            {
                int yMin = minY + (stripe * stepY);
                if (yMin >= maxY)
                {
                    return;
                }

                int yMax = Math.Min(yMin + stepY, maxY);

                // The buffer belongs to this stripe alone and is disposed when the stripe
                // finishes. It is reused across the stripe's rows, so contents carry over from row
                // to row.
                using (IMemoryOwner<TBuffer> owner = allocator.Allocate<TBuffer>(width, Buffers.BufferFlags.None))
                {
                    Span<TBuffer> span = owner.Memory.Span;

                    for (int y = yMin; y < yMax; y++)
                    {
                        Unsafe.AsRef(in operation).Invoke(y, span);
                    }
                }
            }
        }

        private readonly struct StridedRectangleInvoker<T>
            where T : struct, IInputWriter
        {
            private readonly int minY;
            private readonly int maxY;
            private readonly int stepY;
            private readonly T operation;

            public StridedRectangleInvoker(int minY, int maxY, int stepY, in T operation)
            {
                this.minY = minY;
                this.maxY = maxY;
                this.stepY = stepY;
                this.operation = operation;
            }

            public void InvokeStripe(int stripe)
            {
                int yMin = minY + (stripe * stepY);
                if (yMin >= maxY)
                {
                    return;
                }

                int yMax = Math.Min(yMin + stepY, maxY);

                // The interval runs from yMin inclusive to yMax exclusive, matching the row loops
                // in the other invokers.
                Buffers.RowInterval rows = new(yMin, yMax);

                Unsafe.AsRef(in operation).Invoke(in rows);
            }
        }

        private readonly struct BufferedRectangleInvoker<T, TBuffer>
            where T : struct, ISpanWriter<TBuffer>
            where TBuffer : unmanaged
        {
            private readonly int minY;
            private readonly int maxY;
            private readonly int stepY;
            private readonly int width;
            private readonly Buffers.MemoryAllocator allocator;
            private readonly T operation;

            public BufferedRectangleInvoker(int minY, int maxY, int stepY, int width, Buffers.MemoryAllocator allocator, in T operation)
            {
                this.minY = minY;
                this.maxY = maxY;
                this.stepY = stepY;
                this.width = width;
                this.allocator = allocator;
                this.operation = operation;
            }

            public void InvokeStripe(int stripe)
            {
                int yMin = minY + (stripe * stepY);
                if (yMin >= maxY)
                {
                    return;
                }

                int yMax = Math.Min(yMin + stepY, maxY);

                Buffers.RowInterval rows = new(yMin, yMax);
                // The buffer holds width elements, which is one row's worth, even though the
                // interval may cover many rows.
                using (IMemoryOwner<TBuffer> owner = allocator.Allocate<TBuffer>(width, Buffers.BufferFlags.None))
                {
                    Unsafe.AsRef(in operation).Invoke(in rows, owner.Memory.Span);
                }
            }
        }
    }

    internal sealed class InternalMarkerAttribute : System.Attribute
    {

    }
}
