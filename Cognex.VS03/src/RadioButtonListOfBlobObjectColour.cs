/*
 * Fixes the generic radio-button list to BlobObjectColour values, as a concrete class.
 */
using System.Windows.Forms;
using Cognex.VS03Shared;
using Cognex.Utilities;
namespace Cognex.VS03
{
    class RadioButtonListOfBlobObjectColour : Cognex.Windows.Forms.RadioButtonList<BlobObjectColour>
    {
    }
}
