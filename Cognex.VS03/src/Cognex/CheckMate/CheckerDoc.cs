using System;
using Cognex.VS03;

namespace Cognex.CheckMate
{
    /// <summary>The job document the program opens on a sensor: a new job, or the sensor's own.</summary>
    [Serializable]
    public class CheckerDoc : Document
    {
        public CheckerDoc(Sensor sensor, bool createNew) : base(sensor)
        {
            Init(createNew);
        }
    }
}
