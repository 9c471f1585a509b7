/*
 * Contract for a fingerprint check: availability and an asynchronous prompt with a reason.
 */
using System.Threading.Tasks;

namespace SyneTro
{
    public interface IFingerprint
    {
        bool IsAvailable();
        Task<bool> AuthenticateAsync(string reason);
    }
}
