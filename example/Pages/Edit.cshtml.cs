/*
 * Page model for one product record, handing Product's endpoint and client key to the CRUD base.
 */
using LANBERO.UI.Templates.PageModels;
using LANBERO.UI.Templates.Services.Interfaces;

namespace Example.Pages;

public class EditModel : CrudBasePageModel<int, Product>
{
    public EditModel(IHttpClientService httpClientService) : base(httpClientService, Product.Endpoint, Product.ApiKey)
    {
    }
}
