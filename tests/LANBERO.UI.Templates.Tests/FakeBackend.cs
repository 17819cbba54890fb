using System.Net;
using LANBERO.UI.Templates.Services;
using LANBERO.UI.Templates.Services.Interfaces;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Logging.Abstractions;

namespace LANBERO.UI.Templates.Tests;

/// <summary>
/// The far end of HTTP: answers each request through the given function and keeps what was sent.
/// HttpClientService keeps one client per key for the process, so each test uses keys of its own.
/// </summary>
public sealed class FakeBackend : HttpMessageHandler, IHttpClientFactory
{
    private readonly Func<HttpRequestMessage, HttpResponseMessage> respond;

    public FakeBackend(HttpStatusCode status, string body) : this(_ => Answer(status, body)) { }

    public FakeBackend(Func<HttpRequestMessage, HttpResponseMessage> respond) => this.respond = respond;

    public List<(HttpRequestMessage Request, string Body)> Sent { get; } = new();

    public List<string> ClientNames { get; } = new();

    public static HttpResponseMessage Answer(HttpStatusCode status, string body) => new(status) { Content = new StringContent(body) };

    public HttpClientService Service(IHttpClientServiceConverters? converters = null) =>
        new(this, NullLogger<HttpClientService>.Instance, converters ?? new HttpClientServiceConverters());

    public HttpClient CreateClient(string name)
    {
        ClientNames.Add(name);
        return new HttpClient(this, false) { BaseAddress = new Uri("http://backend/api/") };
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        Sent.Add((request, request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
        return respond(request);
    }
}

public static class PageSetup
{
    /// <summary>
    /// Gives the page the route value "page" and an in-memory TempData, as a request would.
    /// </summary>
    public static T OnRoute<T>(this T page, string route) where T : PageModel
    {
        var httpContext = new DefaultHttpContext();
        page.PageContext = new PageContext { HttpContext = httpContext, RouteData = new RouteData(new RouteValueDictionary { ["page"] = route }) };
        page.TempData = new TempDataDictionary(httpContext, new MemoryTempData());
        return page;
    }

    private sealed class MemoryTempData : ITempDataProvider
    {
        public IDictionary<string, object> LoadTempData(HttpContext context) => new Dictionary<string, object>();

        public void SaveTempData(HttpContext context, IDictionary<string, object> values) { }
    }
}
