/*
 * Two GET page model bases. The generic one binds a view model that OnGet fills through the
 * overridable LoadPageModel, which by default creates a new instance. The non-generic one hands
 * OnGet over to HandlePageGet.
 */
namespace LANBERO.UI.Templates.PageModels;

using Microsoft.AspNetCore.Mvc;

public class BasicGetPageModel<V> : BasePageModel where V: new()
{
    [BindProperty]
    public V PageViewModel { get; set; }

	public virtual async Task<IActionResult> OnGet()
    {
        await LoadPageModel();
        return Page();
    }

    protected virtual async Task LoadPageModel()
    {
        // Task.Delay(0) completes at once, so the default load runs synchronously.
        await Task.Delay(0);
        PageViewModel = new V();
    }
}

public class BasicGetPageModel : BasePageModel
{
    public virtual async Task<IActionResult> OnGet()
    {
        return await HandlePageGet();
    }

    protected virtual async Task<IActionResult> HandlePageGet()
    {
        await Task.Delay(0);
        return Page();
    }
}
