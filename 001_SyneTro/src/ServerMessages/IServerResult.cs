using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyneTro.ServerMessages
{
    /// <summary>
    /// Each handler receives the fields of one server message as a list of strings.
    /// </summary>
    public interface IServerResult
    {
        void DoAction(List<string> ProcessParameters);
        Task DoActionAsync(List<string> ProcessParameters);
    }
}
