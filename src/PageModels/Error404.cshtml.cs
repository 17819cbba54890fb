/*
 * Razor page model for the 404 error page. Its GET handler records a request id for display, and
 * response caching is turned off so every visit renders fresh.
 */
using System.Diagnostics;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Logging;

namespace LANBERO.UI.Templates.PageModels;

[ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
public class Error404Model : PageModel
{
    private readonly ILogger<Error404Model> _logger;

    public string? RequestId { get; set; }

    public bool ShowRequestId => !string.IsNullOrEmpty(RequestId);

    public Error404Model(ILogger<Error404Model> logger)
    {
        _logger = logger;
    }

    public void OnGet()
    {
        // The current trace activity's id is preferred, with the request's trace identifier as the
        // fallback, so the page always has some id to show.
        RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier;
    }
}
