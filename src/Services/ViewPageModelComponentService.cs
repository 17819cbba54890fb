namespace LANBERO.UI.Templates.Services;

using ServiceUtility.Models;
using LANBERO.UI.Templates.Models;
using LANBERO.UI.Templates.PageModels.ViewModels;
using LANBERO.UI.Templates.Services.Interfaces;

// Base for pages that load and save one TView with no key.
[Obsolete("Use ModelView Pagemodel or derived classes")]
#pragma warning disable CS0618 // Type or member is obsolete
public abstract class ViewPageModelComponentService<TView> : PageModelComponentService
#pragma warning restore CS0618 // Type or member is obsolete
{
    /// <summary>
    /// Method used to populate both GetModel() methods with TView
    /// </summary>
    /// <returns></returns>
    public abstract Task<ServiceResult<TView>> GetPageModel();


    /// <summary>
    /// Method used for saving results
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    public abstract Task<ServiceResult<bool>> PostPageModel(TView model);
}
