/*
 * Moves the session to another server. The first two parameters become the ip and port of both
 * SelectedServer and the login view model's server; the client then logs out and logs in again
 * with the stored user info.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyneTro.ServerMessages
{
    class HandleRoutingResult : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            VertexAppManager.Instance.SelectedServer.ip = ProcessParameters[0];
            VertexAppManager.Instance.SelectedServer.port = ProcessParameters[1];

            VertexAppManager.Instance.LoginViewModel.SelectedServer.ip = VertexAppManager.Instance.SelectedServer.ip;
            VertexAppManager.Instance.LoginViewModel.SelectedServer.port = VertexAppManager.Instance.SelectedServer.port;

            // The server fields are updated before ChangeLogin, which is passed
            // LoginViewModel.SelectedServer and so receives the new ip and port.
            VertexAppManager.Instance.ClientService.Logout();
            VertexAppManager.Instance.ClientService.ChangeLogin(VertexAppManager.Instance.LoginViewModel.UserInfo, VertexAppManager.Instance.LoginViewModel.SelectedServer);
        }
    }
}
