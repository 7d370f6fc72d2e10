/*
 * Declares an asynchronous authentication step whose task result reports success as a boolean.
 */
using System.Threading.Tasks;

namespace WELROTRA.App
{
    public interface IAuthenticate
    {
        Task<bool> Authenticate();
    }
}
