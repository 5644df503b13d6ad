#region -using statements-

using System.Xml.Serialization;

using Cognex.Cnx.Net;
using Cognex.Cnx.Net.Implementation;



#endregion
namespace Cognex.VS03
{
}
