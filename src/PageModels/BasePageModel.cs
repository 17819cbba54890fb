/*
 * Page model base with one helper that awaits several API tasks together through Task.WhenAll.
 */
namespace LANBERO.UI.Templates.PageModels;

using Microsoft.AspNetCore.Mvc.RazorPages;

public abstract class BasePageModel : PageModel
{
    protected async Task ParallelCallAPI(params Task[] tasks)
    {
        await Task.WhenAll(tasks);
        return;
    }

}
