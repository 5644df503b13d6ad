/*
 * Reads a retrain result from the first four bytes of a sensor event payload as an Int32, cast to
 * RetrainResult.
 */
using System;
using Cognex.VS03Shared;


namespace Cognex.VS03
{
	/// <summary>
	/// Summary description for RetrainedEventArgs.
	/// </summary>
	public class RetrainedEventArgs : EventArgs
	{
		private RetrainResult retrainResult_;

		internal RetrainedEventArgs(SensorEventArgs sea)
		{
			retrainResult_ = (RetrainResult)BitConverter.ToInt32(sea.Data, 0);
		}

		public RetrainResult Result
		{
			get
			{
				return retrainResult_;
			}
		}
	}
}
