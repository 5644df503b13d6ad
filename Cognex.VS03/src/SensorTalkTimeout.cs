using Cognex.VS03Shared;

namespace Cognex.VS03 {
	//==============================================================================
	/// <summary>
	/// Used for debugging any timeouts in the system --
	/// only timeouts whose durations are a multiple of the sensortalk
	/// timeouts have their underpinnings (getFit, SetFit, Events etc.)
	/// amplified by this multiplier.
	/// 
	/// All timeouts are still respected in their own
	/// right.  This allows any turning off of breakpoints or running
	/// at a slower pace to not cause a ThresholdEvent() to wig out.
	/// </summary>
	//==============================================================================
	public class SensorTalkTimeout {
	    static int multiplier = 1;

		/// <summary>
		/// What SensorTimeout's multiple by for this session
		/// </summary>
	    public static int Multiplier
	    {
		    get { return multiplier; }
		    set { multiplier = value; }
	    }
	}
}
