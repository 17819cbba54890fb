/*
 * Product list page; the generic base takes endpoint and client key from Product's attribute.
 */
using LANBERO.UI.Templates.PageModels;
using LANBERO.UI.Templates.Services.Interfaces;

namespace Example.Pages;

public class IndexModel : GenericCRUDPageModel<Product, int>
{
    public IndexModel(IHttpClientService httpClientService) : base(httpClientService)
    {
    }
}
