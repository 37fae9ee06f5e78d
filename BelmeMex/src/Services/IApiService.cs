/*
 * Signs in; LoginViewModel reads "Error: "-prefixed results as failure and any other as the key.
 */
using System.Threading.Tasks;

namespace BelmeMex.Services
{
    public interface IApiService
    {
        Task<string> Login(string username, string password);
    }
}
