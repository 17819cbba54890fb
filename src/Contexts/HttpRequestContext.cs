namespace LANBERO.UI.Templates.Contexts;

/// <summary>
/// What HttpClientService sends: the url, the model for the body, the named client and the
/// request headers. Builder gives a new context whose setters can be chained.
/// </summary>
public class HttpRequestContext
{
    public static HttpRequestContext Builder => new();

    public string? Url { get; set; }

    public object? Model { get; set; }

    public string? HttpClientKey { get; set; }

    public (string, string)[] Headers { get; set; } = Array.Empty<(string, string)>();

    public HttpRequestContext SetUrl(string url)
    {
        Url = url;
        return this;
    }

    public HttpRequestContext SetModel(object? model)
    {
        Model = model;
        return this;
    }

    public HttpRequestContext SetClientKey(string? httpClientKey)
    {
        HttpClientKey = httpClientKey;
        return this;
    }
}
