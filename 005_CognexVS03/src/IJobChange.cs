using System;
using Cognex.Win.SFC.Controls;
using Cognex.InSight;
using Cognex.InSight.RpcLib;
using Cognex.VS03Shared;
using SensorView;
using Cognex.VS03.PresentationModel;
using Cognex.Framework;
using Cognex.VS03.PresentationModel.SensorControlTypes;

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
        AddColor = AddColorRange,
        SubtractColor = SubtractColorRange
    }
}
