/*
 * Contract the pages use to reach the back end, in two forms. The tests show that the url forms
 * return the read value and throw with the raw body as message on a failed status, while the
 * context forms take an HttpRequestContext and return an HttpResponseContext with the status, the
 * value and, on failure, the error read from the body.
 */
namespace LANBERO.UI.Templates.Services.Interfaces;

using LANBERO.UI.Templates.Contexts;
using Newtonsoft.Json;

public interface IHttpClientService
{
    void AddConverters(params JsonConverter[] converters);

    HttpClient GetHttpClient(string? key = null);

    HttpContent GetHttpContent<T>(T model);

    Task<T> HandleResponse<T>(HttpResponseMessage response, bool loadPrivateFields = false);

    Task<HttpResponseContext<T>> HandleContextResponse<T>(HttpResponseMessage response, bool loadPrivateFields = false);

    Task<T> GetAsync<T>(string url, string? httpClientKey = null, params (string, string)[] headers);

    Task<T> PostAsync<T>(string url, object model, string? httpClientKey = null, params (string, string)[] headers);

    Task<T> PatchAsync<T>(string url, object model, string? httpClientKey = null);

    Task<T> DeleteAsync<T>(string url, string? httpClientKey = null);

    /// <summary>
    /// When the context names no client key, the tests see the client named SimpleClient requested.
    /// </summary>
    Task<HttpResponseContext<T>> PostAsync<T>(HttpRequestContext requestContext);

    Task<HttpResponseContext<T>> GetAsync<T>(HttpRequestContext requestContext);

    Task<HttpResponseContext<T>> DeleteAsync<T>(HttpRequestContext requestContext);

    Task<HttpResponseContext<T>> PatchAsync<T>(HttpRequestContext requestContext);

    Task<HttpResponseContext<T>> PutAsync<T>(HttpRequestContext requestContext);
}
