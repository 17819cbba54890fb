/*
 * Abstract base for a Razor page bound to one view model with no key. LoadPageModel fills
 * PageViewModel from GetPageModel. A POST saves PageViewModel through PostPageModel. Failure puts
 * a message in TempData and re-renders the page, and success goes through the CompleteRedirect
 * hook.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using ServiceUtility.Models;
using System.Linq;
using System.Threading.Tasks;

namespace LANBERO.UI.Templates.PageModels
{
    public abstract class ModelViewPageModel<TView> : BasicGetPageModel<TView> where TView : new()
    {
        public abstract Task<ServiceResult<TView>> GetPageModel();

        public abstract Task<ServiceResult<bool>> PostPageModel(TView model);

        public virtual async Task<IActionResult> OnPost()
        {
            return await this.HandlePagePost(this.PageViewModel);
        }
        
        protected virtual async Task<IActionResult> HandlePagePost(TView inputModel)
        {
            var result = await this.PostPageModel(inputModel);

            if (!result.Succeeded)
            {
                // The description of the first error coded "UI-ERROR" is shown. Otherwise a
                // generic message is used.
                string errorMessage = result.Errors.FirstOrDefault(x => x.Code == "UI-ERROR")?.Description ?? "Unable to complete request";
                this.TempData["ErrorMessage"] = errorMessage ?? "";
                return Page();
            }

            return this.CompleteRedirect();
        }

        /// <summary>
        /// Subclasses can override this to redirect somewhere else after a successful save.
        /// </summary>
        protected virtual RedirectToPageResult CompleteRedirect()
        {
            this.TempData["SuccessMessage"] = "Request completed";

            return this.RedirectToPage();
        }

        protected override async Task LoadPageModel()
        {
            var modelResult = await this.GetPageModel();

            // On failure, PageViewModel is left unchanged rather than being set to empty data.
            if (modelResult == null || !modelResult.Succeeded)
                return;

            this.PageViewModel = modelResult.Data;
        }
    }
}
