/*
 * Sends JSON HTTP requests through one injected HttpClient and maps the responses to typed
 * results. Each call first runs PrepareHttpClient, which sets the bearer token on the client's
 * shared default headers. Get, Post and Put then pass the response to HandleResponse, which turns
 * error statuses into exceptions before the body is deserialized. Tokens and extra headers live on
 * the shared client, so they stay in place for later calls until something replaces them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Net;
using System.Net.Http.Headers;

namespace MinGjenvinningMaui.Infrastructure.Integrations.Utils;

internal class RequestProvider : IRequestProvider
{
    /// <summary>
    /// Used only when reading responses: camelCase names, UTC dates, nulls ignored and enums as
    /// strings. Request bodies are written without these settings.
    /// </summary>
    readonly JsonSerializerSettings _serializerSettings;
    readonly HttpClient _httpClient;

    public RequestProvider(HttpClient httpClient)
    {
        _httpClient = httpClient;
        // Set once per client: every call accepts JSON, and a value added per call would pile up
        // in the shared default headers.
        _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

        _serializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            NullValueHandling = NullValueHandling.Ignore,
        };

        _serializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
    }

    public async Task<TResult> GetAsync<TResult>(string uri, string token)
    {
        var response = await PrepareHttpClient(token).GetAsync(new Uri(uri));
        await HandleResponse(response);
        var serialized = await response.Content.ReadAsStringAsync();
        // A body of null deserializes to the type's default, so callers can receive null here.
        TResult? result = JsonConvert.DeserializeObject<TResult>(serialized, _serializerSettings);
        return result;
    }

    public async Task<TResult> PostAsync<TResult>(string uri, object data, string token = "", string header = "")
    {
        var httpClient = PrepareHttpClient(token);

        // The extra header is added only when a token is given; with no token the header argument
        // has no effect.
        if (!string.IsNullOrEmpty(token))
        {
            AddHeaderParameter(httpClient, header);
        }
        // With null data the POST goes out without a body.
        StringContent? content = null;
        if (data != null)
        {
            content = new StringContent(JsonConvert.SerializeObject(data));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
        }
        var response = await httpClient.PostAsync(new Uri(uri), content);
        await HandleResponse(response);
        var serialized = await response.Content.ReadAsStringAsync();
        TResult? result = JsonConvert.DeserializeObject<TResult>(serialized, _serializerSettings);
        return result;
    }

    public async Task<TResult> PutAsync<TResult>(string uri, object data, string token = "", string header = "")
    {
        var httpClient = PrepareHttpClient(token);

        if (!string.IsNullOrEmpty(header))
        {
            AddHeaderParameter(httpClient, header);
        }
        StringContent content = new StringContent(JsonConvert.SerializeObject(data));
        content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
        var response = await httpClient.PutAsync(new Uri(uri), content);
        await HandleResponse(response);
        var serialized = await response.Content.ReadAsStringAsync();
        TResult? result = JsonConvert.DeserializeObject<TResult>(serialized, _serializerSettings);

        return result;
    }

    public async Task DeleteAsync(string uri, string token = "")
    {
        var httpClient = PrepareHttpClient(token);

        // The status isn't passed to HandleResponse, so an error response doesn't throw here.
        await httpClient.DeleteAsync(new Uri(uri));
    }

    private HttpClient PrepareHttpClient(string token = "")
    {
        // An empty token leaves in place any bearer token that an earlier call set on the client.
        if (!string.IsNullOrEmpty(token))
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        return _httpClient;
    }

    private void AddHeaderParameter(HttpClient httpClient, string parameter)
    {
        if (httpClient == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(parameter))
        {
            return;
        }

        // The named header gets a new Guid as its value, replacing the one an earlier call left on
        // the shared client.
        httpClient.DefaultRequestHeaders.Remove(parameter);
        httpClient.DefaultRequestHeaders.Add(parameter, Guid.NewGuid().ToString());
    }

    /// <summary>
    /// Unauthorized is checked first, so a 401 raises UnauthorizedAccessException rather than
    /// RequestProviderException. Any other non-success status raises RequestProviderException with
    /// the response body as its message. For example, a 404 with body "not found" gives the message
    /// "not found".
    /// </summary>
    private async Task HandleResponse(HttpResponseMessage response)
    {
        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            throw new UnauthorizedAccessException();
        }

        if (!response.IsSuccessStatusCode)
        {
            var content = await response.Content.ReadAsStringAsync();
            throw new RequestProviderException(response.StatusCode, content);
        }
    }
}
