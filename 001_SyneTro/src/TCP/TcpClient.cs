// Stands in for the maker's VFXConnections socket library: a plain TCP client over System.Net.Sockets, which
// follows the phone's network as a phone's sockets do: without it, a connection drops and none is made.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace VFXConnections
{
    /// <summary>
    /// Connects in the background, then delivers each received chunk to OnReceived from a reader
    /// thread. OnDisconnected runs once per connection, whichever side closes it.
    /// </summary>
    public class TcpClient
    {
        private Socket _socket;
        private int _connecting;
        private readonly object _sendLock = new object();

        public TcpClient(string address, int port)
        {
            Endpoint = new IPEndPoint(IPAddress.Parse(address), port);
            Connectivity.ConnectivityChanged += (sender, e) =>
            {
                Socket socket = _socket;
                if (socket != null && e.NetworkAccess != NetworkAccess.Internet)
                    Lost(socket, SocketError.NetworkDown);
            };
        }

        public EndPoint Endpoint { get; set; }
        public bool IsConnected { get { return _socket != null; } }

        public bool ConnectAsync()
        {
            if (IsConnected || Interlocked.CompareExchange(ref _connecting, 1, 0) != 0)
                return false;
            EndPoint endpoint = Endpoint;
            Task.Run(() =>
            {
                var socket = new Socket(endpoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
                try
                {
                    if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                        throw new SocketException((int)SocketError.NetworkUnreachable);
                    socket.Connect(endpoint);
                }
                catch (SocketException e)
                {
                    socket.Close();
                    _connecting = 0;
                    OnError(e.SocketErrorCode);
                    return;
                }
                _socket = socket;
                _connecting = 0;
                new Thread(() => ReceiveLoop(socket)) { IsBackground = true }.Start();
                OnConnected();
            });
            return true;
        }

        public bool Disconnect()
        {
            Socket socket = Interlocked.Exchange(ref _socket, null);
            if (socket == null)
                return false;
            Close(socket);
            OnDisconnected();
            return true;
        }

        /// <summary>
        /// Sends the whole text as UTF-8 and returns the bytes sent, or 0 when there is no connection
        /// or the send fails (which closes the connection).
        /// </summary>
        public long Send(string text)
        {
            Socket socket = _socket;
            if (socket == null)
                return 0;
            byte[] data = Encoding.UTF8.GetBytes(text);
            try
            {
                lock (_sendLock)
                {
                    return socket.Send(data);
                }
            }
            catch (SocketException e)
            {
                Lost(socket, e.SocketErrorCode);
            }
            catch (ObjectDisposedException)
            {
            }
            return 0;
        }

        private void ReceiveLoop(Socket socket)
        {
            byte[] buffer = new byte[8192];
            try
            {
                while (true)
                {
                    int size = socket.Receive(buffer);
                    if (size == 0)
                        break;
                    OnReceived(buffer, 0, size);
                }
                Lost(socket, SocketError.Success);
            }
            catch (SocketException e)
            {
                Lost(socket, e.SocketErrorCode);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Ends a connection that dropped on its own. Nothing happens when Disconnect has already
        /// taken this socket, so a requested disconnect reports no error.
        /// </summary>
        private void Lost(Socket socket, SocketError error)
        {
            if (Interlocked.CompareExchange(ref _socket, null, socket) != socket)
                return;
            Close(socket);
            OnDisconnected();
            if (error != SocketError.Success)
                OnError(error);
        }

        private static void Close(Socket socket)
        {
            try
            {
                socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            socket.Close();
        }

        protected virtual void OnConnected()
        {
        }

        protected virtual void OnDisconnected()
        {
        }

        protected virtual void OnReceived(byte[] buffer, long offset, long size)
        {
        }

        protected virtual void OnError(SocketError error)
        {
        }
    }
}
