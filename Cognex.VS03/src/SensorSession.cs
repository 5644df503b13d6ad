/*
 * Wires a SensorTalk link to the sensor's RPC session. Each disconnect starts a reconnect, and
 * each reconnect opens a new session and turns chatter back on.
 */
using Cognex.Cnx.Net.Implementation;

namespace Cognex.VS03
{
    /// <summary>The parts of Sensor that use the device link (SensorTalk).</summary>
    public partial class Sensor
    {
        partial void StartTalk()
        {
            SensorTalk talk = sensor_ as SensorTalk;
            if (talk == null)
                return;
            talk.DisconnectEvent += delegate { talk.BeginReconnect(); };
            talk.ReconnectEvent += delegate { StartSession(talk); };
            StartSession(talk);
        }

        private void StartSession(SensorTalk talk)
        {
            SessionInfo info = talk.NewSession(DefaultUsername);
            if (info != null)
                rpc_.StartSession(info);
            // Chatter is enabled even when NewSession returns null, which is what the base
            // SensorTalk always returns.
            rpc_.SetChatterEnable(true);
        }

        /// <summary>
        /// The cast throws InvalidCastException unless sensor_ is an ENetSensorTalk.
        /// </summary>
        public CnxCogNamerDevice CogNamerDevice { get { return ((ENetSensorTalk)sensor_).Device; } }
    }
}
