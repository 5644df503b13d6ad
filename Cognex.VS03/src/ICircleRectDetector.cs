using Cognex.VS03Shared;

namespace Cognex.VS03
{
	/// <summary>
	/// A detector whose shape can be a circle or a rectangle.
	/// </summary>
	public interface ICircleRectDetector
	{
        ShapeType ShapeType { get; set; }
	}
}
