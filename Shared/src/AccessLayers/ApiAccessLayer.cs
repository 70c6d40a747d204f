/*
 * Base for typed HTTP clients. Subclasses call the protected SendRequest overloads with a relative
 * endpoint, optional query parameters and an optional body. CreateRequestMessage builds the
 * request, and one HttpClient bound to the base URL sends it. The response comes back wrapped, and
 * the generic overload also deserializes its JSON body on success.
 */
using System.Net.Http.Headers;
using System.Text;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using Shared.Models;

namespace Shared.AccessLayers;

public abstract class ApiAccessLayer
{
    /// <summary>
    /// One client per instance, created in the constructor and reused for every request this layer
    /// sends.
    /// </summary>
    private readonly HttpClient _httpClient;

    protected ApiAccessLayer(string apiBaseUrl)
    {
        var handler = new HttpClientHandler();
        _httpClient = new HttpClient(handler);
        // Relative endpoints from CreateRequestMessage resolve against this address, so apiBaseUrl
        // must be absolute or new Uri throws.
        _httpClient.BaseAddress = new Uri(apiBaseUrl);
    }
    async Task<HttpResponseWrapper> SendRequest(HttpRequestMessage message)
    {
        var httpResponseMessage = await _httpClient.SendAsync(message);
        return new HttpResponseWrapper()
        {
            HttpResponseMessage = httpResponseMessage
        };
    }
    async Task<HttpResponseWrapper<T>> SendRequest<T>(HttpRequestMessage message)
    {
        var httpResponseWrapper = await SendRequest(message);
        // The body is parsed only on a success status. Otherwise ResponseObject is default(T),
        // such as null for reference types, so callers must check the status.
        if (httpResponseWrapper.HttpResponseMessage.IsSuccessStatusCode)
        {
            var content = JsonConvert.DeserializeObject<T>(await httpResponseWrapper.HttpResponseMessage.Content.ReadAsStringAsync());
            return new HttpResponseWrapper<T>()
            {
                HttpResponseMessage = httpResponseWrapper.HttpResponseMessage,
                ResponseObject = content
            };
        }
        return new HttpResponseWrapper<T>()
        {
            HttpResponseMessage = httpResponseWrapper.HttpResponseMessage,
            ResponseObject = default(T)
        };
    }

    protected HttpRequestMessage CreateRequestMessage(string endpoint, HttpMethod method, Dictionary<string, string>? queryParams = null, object data = null)
    {
        var httpRequestMessage = new HttpRequestMessage();
        var resolvedEndPoint = endpoint;
        if (queryParams != null)
        {
            // Appends the pairs URL-encoded, so "items" with {page: 2} becomes "items?page=2".
            resolvedEndPoint = QueryHelpers.AddQueryString(endpoint, queryParams);
        }
        httpRequestMessage.RequestUri = new Uri(resolvedEndPoint, UriKind.Relative);
        httpRequestMessage.Method = method;
        if (data != null)
        {
            httpRequestMessage.Content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8,
                "application/json");
        }

        return httpRequestMessage;
    }

    protected async Task<HttpResponseWrapper> SendRequest(string endpoint, HttpMethod method, Dictionary<string, string>? queryParams = null, object data = null)
    {
        var httpRequestMessage = CreateRequestMessage(endpoint, method, queryParams, data);
        return await SendRequest(httpRequestMessage);
    }

    protected async Task<HttpResponseWrapper<T>> SendRequest<T>(string endpoint, HttpMethod method, Dictionary<string, string>? queryParams = null, object data = null)
    {
        var httpRequestMessage = CreateRequestMessage(endpoint, method, queryParams, data);
        return await SendRequest<T>(httpRequestMessage);
    }
}
