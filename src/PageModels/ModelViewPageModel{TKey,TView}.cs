/*
 * Abstract keyed base for list-and-edit Razor pages. Id, ViewModel and PageNumber are bound on
 * both GET and POST. On load, the route's page name decides between a paged list and a single
 * record. A POST calls PostPageModel, which sends a non-default Id to PatchAsync and a default one
 * to AddNewAsync. The outcome becomes a TempData message, with a re-rendered page on failure and a
 * redirect on success.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.RazorPages;
using ServiceUtility.Models;
using LANBERO.UI.Templates.Services.Interfaces;
using System.Linq;
using System.Threading.Tasks;
using DataContext.Shared.Library.Interfaces;

namespace LANBERO.UI.Templates.PageModels
{
    public abstract class ModelViewPageModel<TKey, TView> : ServicePageModel<ServiceResult<IPaginate<TView>>> where TView : new()
    {
        public ModelViewPageModel()
        {
        }

        [BindProperty(SupportsGet = true)]
        public TKey Id { get; set; }

        [BindProperty(SupportsGet = true)]
        public TView ViewModel { get; set; }

        [BindProperty(SupportsGet = true)]
        public int? PageNumber { get; set; }


        public abstract Task<ServiceResult<TView>> GetPageModel(TKey key);

        public abstract Task<ServiceResult<IPaginate<TView>>> GetModelList(int? page);

        protected abstract Task<ServiceResult<TKey>> PatchAsync(TView model);

        protected abstract Task<ServiceResult<TKey>> AddNewAsync(TView model);

        /// <summary>
        /// The key alone chooses between update and insert. For example, with int keys 0 calls
        /// AddNewAsync and 5 calls PatchAsync. PatchAsync does not receive the key, so
        /// implementations read the bound Id instead.
        /// </summary>
        public virtual async Task<ServiceResult<TKey>> PostPageModel(TView model, TKey key)
        {
            if (key != null && !key.Equals(default(TKey)))
            {
                return await this.PatchAsync(model);
            }

            return await this.AddNewAsync(model);
        }

        public virtual async Task<IActionResult> OnPost()
        {
            return await this.HandlePagePost(this.ViewModel);
        }

        protected virtual async Task<IActionResult> HandlePagePost(TView inputModel)
        {
            var result = await this.PostPageModel(inputModel, this.Id);

            if (!result.Succeeded)
            {
                // The description of the first error coded "UI-ERROR" is shown. Otherwise a
                // generic message is used.
                string errorMessage = result.Errors.FirstOrDefault(x => x.Code == "UI-ERROR")?.Description ?? "Unable to complete request";
                this.TempData["ErrorMessage"] = errorMessage ?? "";
                return Page();
            }

            this.TempData["SuccessMessage"] = "Request completed";

            // Redirecting to the same page with a GET means a browser refresh will not post the
            // form again.
            return RedirectToPage();
        }

        protected override async Task LoadPageModel()
        {
            // Route names ending in "Index" load only the paged list.
            if (this.RouteData.Values["page"].ToString().EndsWith("Index"))
            {
                this.PagedViewModel = await this.GetModelList(this.PageNumber);
                return;
            }

            if (this.Id == null || this.Id.Equals(default(TKey)))
            {
                // With no key the page is a blank create form. Clearing ModelState drops errors
                // left over from binding ViewModel on GET, so the empty form does not show
                // validation messages.
                this.ModelState.Clear();
                return;
            }

            var modelResult = await this.GetPageModel(this.Id);

            // When the record cannot be loaded, the bound ViewModel stays as it is.
            if (modelResult == null || !modelResult.Succeeded)
                return;

            this.ViewModel = modelResult.Data;
        }
    }
}
