/*
 * Defines a one-member job-difference enum and a serializable color-training action enum with
 * aliased names.
 */
using System;
using Cognex.VS03Shared;

namespace Cognex.VS03
{
    public enum JobDifference
    {
        NoFFPInJob
    }

    [Serializable]
    public enum ColorModelTrainingActionType
    {
        AddColorRange,
        SubtractColorRange,
        /// <summary>
        /// Aliases share values, so AddColor equals AddColorRange (0) and SubtractColor equals
        /// SubtractColorRange (1).
        /// </summary>
        AddColor = AddColorRange,
        SubtractColor = SubtractColorRange
    }
}
