/*
 * Sends JSON HTTP requests with a bearer token. Post and Put can also name an extra header.
 */
namespace MinGjenvinningMaui.Infrastructure.Integrations.Utils
{
    internal interface IRequestProvider
    {
        Task DeleteAsync(string uri, string token = "");
        Task<TResult> GetAsync<TResult>(string uri, string token);
        Task<TResult> PostAsync<TResult>(string uri, object data, string token = "", string header = "");
        Task<TResult> PutAsync<TResult>(string uri, object data, string token = "", string header = "");
    }
}
