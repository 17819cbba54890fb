/*
 * Holds an in-memory list of local routes that the page route convention reads. AddRoute appends
 * without checking for duplicates, and the convention uses only the first entry for each page.
 */
namespace LANBERO.UI.Templates.Services;

using System.Collections.Generic;
using LANBERO.UI.Templates.Models;
using LANBERO.UI.Templates.Services.Interfaces;

public class RouteManagementService : IRouteManagementService
{
    public List<LocalRoute> LocalRoutes { get; set; } = new();

    public void AddRoute(LocalRoute localRoute) => LocalRoutes.Add(localRoute);
}
