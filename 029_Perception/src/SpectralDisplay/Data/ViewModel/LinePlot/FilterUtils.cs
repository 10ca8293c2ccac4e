/*
 * Reduces a sample series with a Douglas-Peucker style split, treating each sample's index as x
 * and its value as y. The public overload cuts the array into one slice per processor and runs an
 * RDPWorker per slice on its own background thread. It waits for every thread, then merges the
 * kept indices, sorts them and copies the matching values out. The internal overload is the
 * recursive step each worker runs on its slice, appending indices to a list passed by ref.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot
{
    internal class FilterUtils
    {
        /// <summary>
        /// Arrays with fewer than three samples, or null, come back as the same reference.
        /// Otherwise the result is a new array of the kept values in ascending index order, without
        /// their positions.
        /// </summary>
        public static float[] DouglasPeuckerReduction(float[] points, double Tolerance)
        {
            if (points == null || points.Length < 3) { return points; }
            
            Int32 firstPoint = 0;
            Int32 lastPoint = 0;
            // Seeded with index 0, since both variables are 0, before the worker results are
            // appended.
            List<Int32> pointIndexsToKeep = new List<Int32> { firstPoint, lastPoint };

            // Slice width: with 1000 points and 4 processors step is 250, so the workers start at
            // 0, 250, 500 and 750. RDPWorker gives the last worker the remainder, so with 1002
            // points it takes 252.
            var step = points.Length/Environment.ProcessorCount;
            
            var workers = new List<RDPWorker>();
            var threads = new List<Thread>();
            
            // create the workers in advance so we can merge the resulutls later
            // also create a copy of the source data so we dont mess with the originals
            // and position it at the start for use later
            for (int i = 0; i < Environment.ProcessorCount; i++)
            {
                // create the workers
                RDPWorker rDPWorker = new RDPWorker();
                rDPWorker.samplesToKeep = new List<int>();
                rDPWorker.Tolerance = Tolerance;
                rDPWorker.start = step*i;
                // Every worker gets the same source array, and each copies its own slice before
                // reducing it, so the threads only read the shared data.
                rDPWorker.samples = points;
                
                workers.Add(rDPWorker);
                
            }

            var sw = new Stopwatch();
            sw.Start();

            foreach (var r in workers)
            {
                var t = new Thread(r.DoWork);
                // Background threads do not keep the process alive, but each one is joined below
                // before its results are read.
                t.IsBackground = true;
                threads.Add(t);
                t.Start();
            }



            // Join blocks until each worker finishes, so every samplesToKeep list is complete
            // before the merge.
            foreach (var thread in threads)
            {
                thread.Join();
            }

            sw.Stop();

            // Writes the elapsed time of the threaded phase to the console.
            Console.WriteLine("Time = " + sw.ElapsedMilliseconds + " ms");
            
            threads.Clear();
            threads = null;
            
            foreach (var r in workers)
            {
                // Worker lists already hold indices into points, because each worker adds its
                // start offset to its results.
                pointIndexsToKeep = pointIndexsToKeep.Concat(r.samplesToKeep).ToList();    
            }
            
            // clean up workers
            workers.Clear();
            workers = null;
            
            var count = pointIndexsToKeep.Count;
            float[] returnPoints = new float[count];
            // Sorting restores ascending sample order, because recursion appends split points out
            // of order and the lists are merged slice by slice.
            pointIndexsToKeep.Sort();
            
                        
            unsafe
            {
                // fixed pins both arrays so the garbage collector cannot move them while raw
                // pointers index into them.
                fixed (float* source_f = points, ret_f = returnPoints)
                {
                    float* point_f = ret_f;
                    for (int i = 0; i < count; i++)
                    {
                        point_f[i] = source_f[pointIndexsToKeep[i]];
                    }
                }
            }
            pointIndexsToKeep.Clear();
            pointIndexsToKeep = null;
            
            return returnPoints;
        }

        /// <summary>
        /// Scans [firstPoint, lastPoint) for the sample with the largest score. If that score
        /// exceeds tolerance and its index is not 0, the index is kept and the method recurses on
        /// the left and right spans. pointIndexsToKeep therefore fills in recursion order, and its
        /// indices are relative to the points array passed in.
        /// </summary>
        internal static void DouglasPeuckerReduction(float[] points, Int32 firstPoint, Int32 lastPoint, double tolerance, ref List<Int32> pointIndexsToKeep)
        {
            Single maxDistance = 0.0f;
            Single outerValue = 0f;
            Single distance = 0.0f;
            
            Single baseY = 0.0f;
            Single baseX = 0.0f;
            Single denominator = 0.0f;
            Single ratio = 0.0f;
            Int32 indexFarthest = 0;
            unsafe
            {
                fixed (Single* point_f = points)
                {
                    for (int index = firstPoint; index < lastPoint; index++)
                    {
                        // The score is the absolute value of outerValue divided by the chord
                        // length between the endpoints. At index == firstPoint both products are
                        // zero, so the first point scores 0.
                        outerValue = 0.5f*( (lastPoint - index) * (firstPoint - index) 
                        + (point_f[lastPoint]-point_f[index])*(point_f[firstPoint]-point_f[index]));
                        
                        distance = outerValue < 0 ? -outerValue : outerValue;
                        
                        
                        // The chord between the endpoints, with index as one axis and sample value
                        // as the other, is the same for every index and only scales the score.
                        baseY = firstPoint - lastPoint;
                        baseX = point_f[firstPoint] - point_f[lastPoint];
                        denominator = (Single)Math.Sqrt(baseX * baseX + baseY * baseY);

                        ratio = distance/ denominator;
                        // The strict comparison keeps the earliest index when scores tie.
                        if (ratio > maxDistance)
                        {
                            maxDistance = ratio;
                            indexFarthest = index;
                        }
                    }
                }
            }

            if (maxDistance > tolerance && indexFarthest != 0)
            {
                //Add the largest point that exceeds the tolerance
                pointIndexsToKeep.Add(indexFarthest);
                DouglasPeuckerReduction(points, firstPoint, indexFarthest, tolerance, ref pointIndexsToKeep);
                DouglasPeuckerReduction(points, indexFarthest, lastPoint, tolerance, ref pointIndexsToKeep);
            }
            
        }
    }
}
