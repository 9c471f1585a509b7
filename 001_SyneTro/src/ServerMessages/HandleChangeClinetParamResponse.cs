using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace SyneTro.ServerMessages
{
    /// <summary>
    /// Pushed when a client's parameters change: 0 ClientId, 1 ReadOnly, 2 EnableHedging,
    /// 3 DontLiquidate, 4 LockLiquidate ("1" is on). They are applied to every buffered account of
    /// that client; read-only also applies app-wide to the login's own client. A message without
    /// these fields changes nothing.
    /// </summary>
    class HandleChangeClinetParamResponse : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            if (ProcessParameters.Count < 5)
                return;
            long ClientId = long.Parse(ProcessParameters[0]);
            VertexAppManager.Instance.DataBuffer.AccountsBuffer.ForEach(account =>
            {
                if (account.ClientId == ClientId)
                {
                    account.ReadOnly = ProcessParameters[1] == "1";
                    account.EnableHedging = ProcessParameters[2] == "1";
                    account.DontLiquidate = ProcessParameters[3] == "1";
                    account.LockLiquidate = ProcessParameters[4] == "1";
                }
            });
            if (ClientId == VertexAppManager.Instance.ClientService.LoginClientID)
                VertexAppManager.Instance.DataBuffer.ReadOnly = ProcessParameters[1] == "1";
        }
    }
}
