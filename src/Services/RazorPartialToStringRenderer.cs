/*
 * Renders a Razor partial view to a string outside the normal view-result pipeline. Both public
 * overloads build a view data dictionary, one with a typed model and one without, and pass it to
 * GenerateView. GenerateView gets an action context, locates the view, and renders it into a
 * StringWriter. If no HttpContext is supplied, a bare one is created over the injected service
 * provider with empty route data and an empty action descriptor.
 */
namespace LANBERO.UI.Templates.Services;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;
using System.IO;
using System.Threading.Tasks;
using LANBERO.UI.Templates.Services.Interfaces;

public class RazorPartialToStringRenderer : IRazorPartialToStringRenderer
{
    private IRazorViewEngine _viewEngine;
    private ITempDataProvider _tempDataProvider;
    private IServiceProvider _serviceProvider;

    public RazorPartialToStringRenderer(
        IRazorViewEngine viewEngine,
        ITempDataProvider tempDataProvider,
        IServiceProvider serviceProvider)
    {
        _viewEngine = viewEngine;
        _tempDataProvider = tempDataProvider;
        _serviceProvider = serviceProvider;
    }

    public async Task<string> RenderPartialToStringAsync(
        string partialName,
        HttpContext? httpContext = null)
    {
        // With no model, the partial receives empty view data backed by an empty metadata provider
        // and fresh model state.
        var viewData = new ViewDataDictionary(
            new EmptyModelMetadataProvider(),
            new ModelStateDictionary());
        return await GenerateView(
            partialName,
            viewData,
            httpContext);
    }


    public async Task<string> RenderPartialToStringAsync<TModel>(
        string partialName,
        TModel model,
        HttpContext? httpContext = null)
    {
        var viewData =
            new ViewDataDictionary<TModel>(
                new EmptyModelMetadataProvider(),
                new ModelStateDictionary())
            {
                Model = model
            };
        return await GenerateView(
            partialName,
            viewData,
            httpContext);
    }

    private async Task<string> GenerateView(
        string partialName,
        ViewDataDictionary viewDictionary,
        HttpContext? httpContext = null)
    {
        // The view is located before any writer or ViewContext is created, so a missing partial
        // throws before any output exists.
        var actionContext = GetActionContext(httpContext);
        var view = FindView(actionContext, partialName);

        using (var output = new StringWriter())
        {
            // TempData is tied to either the caller's HttpContext or the synthetic one; default
            // HtmlHelperOptions apply.
            var viewContext = new ViewContext(
                                actionContext,
                                view,
                                viewDictionary,
                                new TempDataDictionary(actionContext.HttpContext,
                                                       _tempDataProvider),
                                output,
                                new HtmlHelperOptions());

            await view.RenderAsync(viewContext);
            return output.ToString();
        }
    }

    private IView FindView(ActionContext actionContext, string partialName)
    {
        // GetView first treats the name as a view path; if that fails, FindView searches the
        // engine's usual locations, which depend on the route data and are empty for a synthetic
        // context.
        var getPartialResult = _viewEngine.GetView(null, partialName, isMainPage: false);
        if (getPartialResult.Success)
            return getPartialResult.View;

        var findPartialResult = _viewEngine.FindView(actionContext, partialName, isMainPage: false);
        if (findPartialResult.Success)
            return findPartialResult.View;

        // Joins the locations tried by both lookups, so the exception message lists every path
        // searched, one per line.
        var searchedLocations = getPartialResult.SearchedLocations.Concat(findPartialResult.SearchedLocations);
        var errorMessage = string.Join(
            Environment.NewLine,
            new[] { $"Unable to find partial '{partialName}'. The following locations were searched:" }.Concat(searchedLocations));

        throw new InvalidOperationException(errorMessage);
    }

    private ActionContext GetActionContext(HttpContext? httpContext = null)
    {
        // A caller's HttpContext is used as is; otherwise a DefaultHttpContext resolves services
        // from the injected provider.
        var context = httpContext ?? new DefaultHttpContext
        {
            RequestServices = _serviceProvider
        };
        // The route data and action descriptor are empty, so the rendered view sees no route
        // values.
        return new ActionContext(context, new RouteData(), new ActionDescriptor());
    }
}
