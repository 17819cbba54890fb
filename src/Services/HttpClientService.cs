/*
 * Sends JSON HTTP requests through named IHttpClientFactory clients and turns the responses into
 * typed results. Clients are cached in a static dictionary keyed by name and shared by every
 * instance of the service. GetRequest and GetHttpContent build each request. Responses go either
 * to HandleResponse, which throws on a failure status, or to HandleContextResponse, which returns
 * the status and a parsed error instead. Deserialization uses the instance settings, or a fresh
 * setup that can fill non-public setters when reference ids appear.
 */
namespace LANBERO.UI.Templates.Services;

using ServiceUtility.Models;
using LANBERO.UI.Templates.Contexts;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Text;
using LANBERO.UI.Templates.Services.Interfaces;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;
using LANBERO.UI.Templates.PageModels.ViewModels;

public class HttpClientService : IHttpClientService {
    #region Properties
    /// <summary>
    /// The cache is static, so clients outlive any one service instance; the first instance to ask
    /// for a name creates that client with its own factory.
    /// </summary>
    private static readonly ConcurrentDictionary<string, HttpClient> _httpClients = new();
    #endregion

    #region Fields

    private readonly JsonSerializerSettings _jsonSerializerSettings;
    private readonly IHttpClientFactory clientFactory;
    private readonly ILogger<HttpClientService> logger;
    private readonly IHttpClientServiceConverters httpClientServiceConverters;
    #endregion

    #region Constructor
    public HttpClientService(
        IHttpClientFactory clientFactory,
        ILogger<HttpClientService> logger,
        IHttpClientServiceConverters httpClientServiceConverters)
    {
        this.clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        this.httpClientServiceConverters = httpClientServiceConverters ?? throw new ArgumentNullException(nameof(httpClientServiceConverters));
        // These settings skip null JSON values instead of assigning them and can fill members
        // whose setter is non-public. AddConverters later replaces their converter list.
        _jsonSerializerSettings = new JsonSerializerSettings()
        {
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = new JsonPrivateResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            Converters = httpClientServiceConverters.GetConverters()
        };
    }

    /// <summary>
    /// Merges converters into the instance settings and skips any whose class name (not full name)
    /// is already present, including repeats within the same call. A null array is ignored.
    /// Example: existing [A] plus new [A2, B], where A2 has the same class name as A, gives [A, B].
    /// </summary>
    public void AddConverters(params JsonConverter[] converters)
    {
        if (converters == null)
            return;
        var existing = _jsonSerializerSettings.Converters?.ToList() ?? new List<JsonConverter>();
        foreach (var converter in converters)
        {
            if (!existing.Any(x => x.GetType().Name.Equals(converter.GetType().Name)))
            {
                existing.Add(converter);
            }
        }

        // The merged array goes back through the converter service, which returns the final list.
        _jsonSerializerSettings.Converters = httpClientServiceConverters.GetConverters(existing.ToArray());
    }
    #endregion

    #region Functions
    /// <summary>
    /// A null or blank key falls back to one fixed default client name.
    /// </summary>
    public HttpClient GetHttpClient(string? key = null)
    {
        if (string.IsNullOrWhiteSpace(key))
        {
            key = "SimpleClient";
        }
        // GetOrAdd calls CreateClient only for a missing key; under concurrent first use it may
        // call it twice, but only one client is stored and returned.
        return _httpClients.GetOrAdd(key, CreateClient);
    }

    /// <summary>
    /// Ready-made multipart or form-encoded content passes through unchanged. Anything else, null
    /// included, is serialized to a UTF-8 JSON body with default Json.NET settings, not the
    /// instance settings.
    /// </summary>
    public HttpContent GetHttpContent<T>(T model)
    {
        if (model is MultipartFormDataContent content)
        {
            return content;
        }
        if (model is FormUrlEncodedContent urlEncodedContent)
        {
            return urlEncodedContent;
        }

        return new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
    }

    public async Task<T> HandleResponse<T>(HttpResponseMessage response, bool loadPrivateFields = false)
    {
        var content = await response.Content.ReadAsStringAsync();
        // A "$id" token marks Json.NET reference-preserving output, and it forces the
        // private-member path even when the caller did not ask for it.
        loadPrivateFields = loadPrivateFields || content.Contains("\"$id\"");
        var setting = new JsonSerializerSettings
        {
            ContractResolver = new JsonPrivateResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            Converters = httpClientServiceConverters.GetConverters()
        };
        if (loadPrivateFields && response.IsSuccessStatusCode)
        {
            // Reads the body again as a stream, parses it untyped and turns the result back into
            // text, then deserializes that text into T. An empty or whitespace result returns
            // default(T).
            using (var reader = new StreamReader(await response.Content.ReadAsStreamAsync()))
            using (var jsonReader = new JsonTextReader(reader))
                content = JsonSerializer.Create(setting).Deserialize(jsonReader)?.ToString();
            if (string.IsNullOrWhiteSpace(content)) return default;
            using (var jsonReader = new JsonTextReader(new StringReader(content)))
                return JsonSerializer.Create(setting).Deserialize<T>(jsonReader);
        }
        // Every non-success response throws, with the raw body text as the exception message, so
        // callers of the plain verb methods see failures as exceptions.
        if (!response.IsSuccessStatusCode)
        {
            TryGetError(content);
            throw new Exception(content);
        }

        return JsonConvert.DeserializeObject<T>(content, this._jsonSerializerSettings);
    }

    /// <summary>
    /// Follows the same parsing rules as HandleResponse but wraps the status code and value in
    /// HttpResponseContext. It does not throw on a non-success status; instead FailureResult holds
    /// the parsed error and Value stays default.
    /// </summary>
    public async Task<HttpResponseContext<T>> HandleContextResponse<T>(HttpResponseMessage response, bool loadPrivateFields = false)
    {
        var content = await response.Content.ReadAsStringAsync();
        loadPrivateFields = loadPrivateFields || content.Contains("\"$id\"");
        var setting = new JsonSerializerSettings
        {
            ContractResolver = new JsonPrivateResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            Converters = httpClientServiceConverters.GetConverters()
        };
        if (loadPrivateFields && response.IsSuccessStatusCode)
        {
            using (var reader = new StreamReader(await response.Content.ReadAsStreamAsync()))
            using (var jsonReader = new JsonTextReader(reader))
            {
                var responseValue = JsonSerializer.Create(setting).Deserialize(jsonReader)?.ToString();
                if (string.IsNullOrWhiteSpace(responseValue))
                    return new HttpResponseContext<T>() { StatusCode = response.StatusCode, Value = default };
                using (var localRead = new StringReader(responseValue))
                using (var localJson = new JsonTextReader(localRead))
                    return new HttpResponseContext<T>() { StatusCode = response.StatusCode, Value = JsonSerializer.Create(setting).Deserialize<T>(localJson) };
            }
        }

        if (!response.IsSuccessStatusCode)
        {
            return new HttpResponseContext<T>() { StatusCode = response.StatusCode, Value = default, FailureResult = TryGetError(content) };
        }

        return new HttpResponseContext<T>() { StatusCode = response.StatusCode, Value = JsonConvert.DeserializeObject<T>(content, this._jsonSerializerSettings) };

    }

    /// <summary>
    /// Returns the body parsed as ServiceResult&lt;bool&gt;, or a new empty one when the body is
    /// not valid JSON or is the literal null, so the result is never null.
    /// </summary>
    private ServiceResult<bool> TryGetError(string content)
    {
        var error = new ServiceResult<bool>();
        try
        {
            error = JsonConvert.DeserializeObject<ServiceResult<bool>>(content) ?? error;
        }
        catch { }
        return error;
    }

    public async Task<T> GetAsync<T>(string url, string? httpClientKey = null, params (string, string)[] headers)
    {
        // A null url becomes an empty relative URI, which can only be sent if the named client has
        // a base address.
        var response = await GetHttpClient(httpClientKey).SendAsync(GetRequest(url ?? "", "GET", null, headers));
        return await HandleResponse<T>(response);
    }

    public async Task<T> PostAsync<T>(string url, object model, string? httpClientKey = null, params (string, string)[] headers)
    {
        var response = await GetHttpClient(httpClientKey).SendAsync(GetRequest(url ?? "", "POST", GetHttpContent(model), headers));
        return await HandleResponse<T>(response);
    }

    /// <summary>
    /// Unlike Get and Post, Patch and Delete take no extra headers and use HttpClient's own helper
    /// methods.
    /// </summary>
    public async Task<T> PatchAsync<T>(string url, object model, string? httpClientKey = null)
    {
        var response = await GetHttpClient(httpClientKey).PatchAsync(url ?? "", GetHttpContent(model));
        return await HandleResponse<T>(response);
    }

    public async Task<T> DeleteAsync<T>(string url, string? httpClientKey = null)
    {
        var response = await GetHttpClient(httpClientKey).DeleteAsync(url ?? "");
        return await HandleResponse<T>(response);
    }

    /// <summary>
    /// Headers go through request-header validation, so a content header such as Content-Type
    /// throws here; content is attached only when one is given.
    /// </summary>
    private HttpRequestMessage GetRequest(string uri, string method, HttpContent content = null, params (string, string)[] headers)
    {
        var request = new HttpRequestMessage();

        if (headers != null)
            foreach (var header in headers)
                request.Headers.Add(header.Item1, header.Item2);
        if (content != null)
            request.Content = content;
        // A null method becomes an empty name, which HttpMethod rejects with an exception.
        request.Method = new HttpMethod(method ?? "");
        // RelativeOrAbsolute accepts either a path that is joined to the client's base address or
        // a full URL.
        request.RequestUri = new Uri(uri, UriKind.RelativeOrAbsolute);
        return request;
    }

    private HttpClient CreateClient(string key)
    {
        return this.clientFactory.CreateClient(key ?? "");
    }

    /// <summary>
    /// The context-based overloads take the URL, model, headers and client key from one object and
    /// return HttpResponseContext rather than throwing on a failure status.
    /// </summary>
    public async Task<HttpResponseContext<T>> PostAsync<T>(HttpRequestContext requestContext)
    {
        var response = await GetHttpClient(requestContext.HttpClientKey)
            .SendAsync(GetRequest(requestContext.Url ?? "", "POST", GetHttpContent(requestContext.Model), requestContext.Headers));
        return await HandleContextResponse<T>(response);
    }

    public async Task<HttpResponseContext<T>> GetAsync<T>(HttpRequestContext requestContext)
    {
        var response = await GetHttpClient(requestContext.HttpClientKey)
            .SendAsync(GetRequest(requestContext.Url ?? "", "GET", headers: requestContext.Headers));
        return await HandleContextResponse<T>(response);
    }

    public async Task<HttpResponseContext<T>> DeleteAsync<T>(HttpRequestContext requestContext)
    {
        var response = await GetHttpClient(requestContext.HttpClientKey)
            .SendAsync(GetRequest(requestContext.Url ?? "", "DELETE", headers: requestContext.Headers));
        return await HandleContextResponse<T>(response);
    }

    public async Task<HttpResponseContext<T>> PatchAsync<T>(HttpRequestContext requestContext)
    {
        var response = await GetHttpClient(requestContext.HttpClientKey)
            .SendAsync(GetRequest(requestContext.Url ?? "", "PATCH", GetHttpContent(requestContext.Model), requestContext.Headers));
        return await HandleContextResponse<T>(response);
    }

    public async Task<HttpResponseContext<T>> PutAsync<T>(HttpRequestContext requestContext)
    {
        var response = await GetHttpClient(requestContext.HttpClientKey)
            .SendAsync(GetRequest(requestContext.Url ?? "", "PUT", GetHttpContent(requestContext.Model), requestContext.Headers));
        return await HandleContextResponse<T>(response);
    }

    /// <summary>
    /// Contract resolver that lets Json.NET set properties whose setter is private or otherwise
    /// non-public.
    /// </summary>
    internal class JsonPrivateResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
    {
        protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(
            System.Reflection.MemberInfo member,
            MemberSerialization memberSerialization)
        {
            var prop = base.CreateProperty(member, memberSerialization);

            if (!prop.Writable)
            {
                var property = member as System.Reflection.PropertyInfo;
                // GetSetMethod(true) also finds non-public setters; getter-only properties and
                // fields have none and stay unwritable.
                var hasPrivateSetter = property?.GetSetMethod(true) != null;
                prop.Writable = hasPrivateSetter;
            }

            return prop;
        }
    }
    #endregion
}
