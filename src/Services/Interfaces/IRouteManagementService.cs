/*
 * Holds the local routes that the localized page-route convention reads.
 */
namespace LANBERO.UI.Templates.Services.Interfaces;

using LANBERO.UI.Templates.Models;

public interface IRouteManagementService
{
    List<LocalRoute> LocalRoutes { get; }

    void AddRoute(LocalRoute localRoute);
}
