namespace LANBERO.UI.Templates.Services;

using DataContext.Shared.Library.Interfaces;
using ServiceUtility.Models;
using LANBERO.UI.Templates.PageModels.ViewModels;

// Base for pages that show a paged list of TView.
[Obsolete("Use ModelView Pagemodel or derived classes")]
#pragma warning disable CS0618 // Type or member is obsolete
public abstract class ListPageModelComponentService<TView> : PageModelComponentService
#pragma warning restore CS0618 // Type or member is obsolete
{
    /// <summary>
    /// Method used to populate both GetModel() methods with TView
    /// </summary>
    /// <param name="page"></param>
    /// <returns></returns>
    public abstract Task<ServiceResult<IPaginate<TView>>> GetPageModel(int? page);
}
