using VFXConnections;

namespace TCP
{
    public class ClientTCP : TcpClient
    {
        /// <summary>
        /// Connecting starts inside the constructor, as soon as the object exists.
        /// </summary>
        public ClientTCP(string username, string password, string address, int port) : base(address, port)
        {
            ConnectAsync();
        }

        protected override void OnConnected()
        {
            base.OnConnected();
        }
    }
}
