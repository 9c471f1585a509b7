/*
 * Records the arrival time of a shake message in LastShakeMsgTime, the same field that
 * HandleRequestAlerts sets; the parameters are ignored.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyneTro.ServerMessages
{
    class HandleShakeMessage : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }  

        public void DoAction(List<string> ProcessParameters)
        {
            VertexAppManager.Instance.DataBuffer.LastShakeMsgTime = DateTime.Now;
        }
    }
}
