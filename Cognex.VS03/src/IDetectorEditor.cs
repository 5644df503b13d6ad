using Cognex.VS03Shared;
using Cognex.VS03;
using Cognex.Windows.Forms;
using Cognex.Mathematics;

namespace Cognex.VS03
{
	/// <summary>
	/// Summary description for IDetectorEditor.
	/// </summary>
	public interface IDetectorEditor
	{
        bool ShowValueToolTips { get; set; }
	}
}
