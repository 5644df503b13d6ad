/*
 * Stand-in for the native vision engine's entry points: the two native objects are handles to a
 * managed Engine that keeps the job's state. It computes nothing a vision engine would.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DriverInterface
{
    public struct SensorSim { }
    public struct CheckerSimulator { }

    public static unsafe class NativeMethods
    {
        static readonly Dictionary<IntPtr, object> objects_ = new Dictionary<IntPtr, object>();

        public static void* New(int size) { return (void*)Marshal.AllocHGlobal(size); }

        public static void Delete(void* p)
        {
            if (p == null) return;
            lock (objects_) objects_.Remove((IntPtr)p);
            Marshal.FreeHGlobal((IntPtr)p);
        }

        public static SensorSim* ConstructSensorSim(SensorSim* p, int productID)
        {
            lock (objects_) objects_[(IntPtr)p] = productID;
            return p;
        }

        public static CheckerSimulator* ConstructCheckerSimulator(CheckerSimulator* p, SensorSim* sensorSim, bool isIoboxPresent)
        {
            object id;
            lock (objects_)
            {
                objects_.TryGetValue((IntPtr)sensorSim, out id);
                objects_[(IntPtr)p] = new Engine(id is int ? (int)id : 0);
            }
            return p;
        }

        /// <summary>The engine behind a constructed checker simulator.</summary>
        public static Engine GetEngine(CheckerSimulator* p)
        {
            lock (objects_) return (Engine)objects_[(IntPtr)p];
        }

        /// <summary>Features found in an image (edges, circles, blobs): the stand-in finds none.</summary>
        public static int Find(int width, int height) { return 0; }
    }
}
