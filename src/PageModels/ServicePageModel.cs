namespace LANBERO.UI.Templates.PageModels;

using Microsoft.AspNetCore.Mvc;

/// <summary>
/// Page whose OnGet fills PagedViewModel, or what else the derived page loads, through
/// LoadPageModel.
/// </summary>
public abstract class ServicePageModel<T> : BasePageModel
{
    public T PagedViewModel { get; set; }

    public virtual async Task<IActionResult> OnGet()
    {
        await LoadPageModel();
        return Page();
    }

    protected abstract Task LoadPageModel();
}
