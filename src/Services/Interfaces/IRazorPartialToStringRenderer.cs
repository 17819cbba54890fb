/*
 * Renders a Razor partial, with or without a model, to a string, optionally against a given
 * HttpContext.
 */
namespace LANBERO.UI.Templates.Services.Interfaces;

using Microsoft.AspNetCore.Http;

public interface IRazorPartialToStringRenderer
{
    Task<string> RenderPartialToStringAsync(string partialName, HttpContext? httpContext = null);

    Task<string> RenderPartialToStringAsync<TModel>(string partialName, TModel model, HttpContext? httpContext = null);
}
