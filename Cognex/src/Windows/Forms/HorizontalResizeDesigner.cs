using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms.Design;

namespace Cognex.Windows.Forms {

	/// <summary>
	/// Implements a custom ControlDesigner type that is used by the design time environment to extend
	/// the behavior of controls.
	/// </summary>
	public class HorizontalResizeDesigner : ControlDesigner {

		/// <inheritdoc />
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public override SelectionRules SelectionRules {
			get { return SelectionRules.Moveable | SelectionRules.LeftSizeable | SelectionRules.RightSizeable; }
		}
    }
}
