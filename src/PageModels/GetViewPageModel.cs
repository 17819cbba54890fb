/*
 * Abstract base for Razor pages that show either a paged list or a single record of a view type,
 * and that post edits back through an abstract save call. Id, ViewModel and PageNumber are bound
 * on both GET and POST. LoadPageModel decides between list and single record from the route's page
 * name. A POST saves ViewModel under Id. Failure puts an error message in TempData and re-renders
 * the page, while success puts a message in TempData and redirects.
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
    public abstract class GetViewPageModel<TKey, TView> : ServicePageModel<ServiceResult<IPaginate<TView>>> where TView : new()
    {
        public GetViewPageModel()
        {
        }

        /// <summary>
        /// Binding on GET lets a query or route value pick the record to load.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public TKey Id { get; set; }

        [BindProperty(SupportsGet = true)]
        public TView ViewModel { get; set; }

        [BindProperty(SupportsGet = true)]
        public int? PageNumber { get; set; }


        public abstract Task<ServiceResult<TView>> GetPageModel(TKey key);

        public abstract Task<ServiceResult<IPaginate<TView>>> GetModelList(int? page);

        /// <summary>
        /// The Id is passed alongside the model so implementations can decide how to save it.
        /// </summary>
        public abstract Task<ServiceResult<TKey>> PostPageModel(TView model, TKey key);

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

            // The redirect sends the browser back to the same page with a GET, so a refresh does
            // not post the form again.
            return RedirectToPage();
        }

        protected override async Task LoadPageModel()
        {
            // Pages whose route name ends in "Index" load only the paged list and never a single
            // record.
            if (this.RouteData.Values["page"].ToString().EndsWith("Index"))
            {
                this.PagedViewModel = await this.GetModelList(this.PageNumber);
                return;
            }

            // A null or default key, such as 0 for int, means there is no record to load, so the
            // bound ViewModel is left as it is.
            if (this.Id == null || this.Id.Equals(default(TKey)))
            {
                return;
            }

            var modelResult = await this.GetPageModel(this.Id);

            // When loading fails, ViewModel keeps whatever was bound from the request.
            if (modelResult == null || !modelResult.Succeeded)
                return;

            this.ViewModel = modelResult.Data;
        }
    }
}
