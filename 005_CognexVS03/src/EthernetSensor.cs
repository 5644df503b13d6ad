#region -using statements-

using System.Xml.Serialization;

using Cognex.Cnx.Net;
using Cognex.Cnx.Net.Discovery;
using Cognex.Cnx.Net.Noticed;
using Cognex.Cnx.Net.Implementation;
using Cognex.Cnx.ImageProcessing;
using Cognex.Cnx.Operations;

using Cognex.Cnx.Operations.Sensorwise;


#endregion
namespace Cognex.VS03
{
}
