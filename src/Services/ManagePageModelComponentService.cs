namespace LANBERO.UI.Templates.Services;

using ServiceUtility.Models;
using LANBERO.UI.Templates.PageModels.ViewModels;

// Adds loading by key and saving to the paged list base.
[Obsolete("Use ModelView Pagemodel or derived classes")]
#pragma warning disable CS0618 // Type or member is obsolete
public abstract class ManagePageModelComponentService<TKey, TView> : ListPageModelComponentService<TView>
#pragma warning restore CS0618 // Type or member is obsolete
{
    /// <summary>
    /// Method used to populate both GetModel() methods with TView
    /// </summary>
    /// <param name="key">Determines model is Add or Edit</param>
    /// <returns></returns>
    public abstract Task<ServiceResult<TView>> GetPageModel(TKey key);


    /// <summary>
    /// Method used for saving results
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    public abstract Task<ServiceResult<bool>> PostPageModel(TView model);
    /// <summary>
    /// A key equal to its type default is sent to AddNewAsync; any other key goes to PatchAsync.
    /// </summary>
    public virtual async Task<ServiceResult<bool>> PostPageModel(TView model, TKey key)
    {
        if (key != null && !key.Equals(default(TKey)))
            return await PatchAsync(model);

        return await AddNewAsync(model);
    }
    protected abstract Task<ServiceResult<bool>> PatchAsync(TView model);

    protected abstract Task<ServiceResult<bool>> AddNewAsync(TView model);
}
