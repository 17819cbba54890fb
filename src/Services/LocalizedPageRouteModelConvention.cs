/*
 * Page route convention that adds route templates to Razor pages. It finds the page's entry among
 * the route service's local routes by matching the exact page relative path.
 */
namespace LANBERO.UI.Templates.Services;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using LANBERO.UI.Templates.Services.Interfaces;

public class LocalizedPageRouteModelConvention : IPageRouteModelConvention
{
    private IRouteManagementService _localizationService;

    public LocalizedPageRouteModelConvention(IRouteManagementService localizationService)
    {
        _localizationService = localizationService;
    }

    public void Apply(PageRouteModel model)
    {
        // Only the first entry for a path is used; later entries for the same page are ignored.
        var localRoute = _localizationService.LocalRoutes.FirstOrDefault(p => p.Page == model.RelativePath);
        if(localRoute != null)
        {
            foreach (var version in localRoute.Versions)
            {
                // Each version becomes an extra selector, so the page keeps its existing routes
                // and also answers at every listed template.
                model.Selectors.Add(
                new SelectorModel
                {
                    AttributeRouteModel = new AttributeRouteModel
                    {
                        Template = version
                    }
                });
            }
        }
    }
}
