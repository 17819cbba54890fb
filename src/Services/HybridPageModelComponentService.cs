namespace LANBERO.UI.Templates.Services;

using DataContext.Shared.Library.Interfaces;
using ServiceUtility.Models;
using LANBERO.UI.Templates.PageModels.ViewModels;

// Sends list page requests to GetModelList, so subclasses supply only the list loading.
[Obsolete("Use ModelView Pagemodel or derived classes")]
#pragma warning disable CS0618 // Type or member is obsolete
public abstract class HybridPageModelComponentService<TKey, TView> : ManagePageModelComponentService<TKey, TView>
#pragma warning restore CS0618 // Type or member is obsolete
{
    /// <summary>
    /// Method used to create results list
    /// </summary>
    /// <param name="page"></param>
    /// <returns></returns>
    public abstract Task<ServiceResult<IPaginate<TView>>> GetModelList(int? page);

    /// <summary>
    /// Method used to review results list
    /// </summary>
    /// <param name="page"></param>
    /// <returns></returns>
    public override async Task<ServiceResult<IPaginate<TView>>> GetPageModel(int? page)
    {
        // The page number is passed as given, null included.
        return await GetModelList(page);
    }
}
