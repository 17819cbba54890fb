/*
 * Pages through, reads, creates and updates records of one model type over HTTP, sending each
 * request to a fixed endpoint with a client key that the constructor checks. List and
 * single-record reads turn a missing response body into an empty result. Create and update turn it
 * into a result that carries the failure's errors. The update reports the bound Id back as its
 * key, because the service returns only a success flag.
 */
using Microsoft.AspNetCore.Components;
using ServiceUtility.Models;
using LANBERO.UI.Templates.Services;
using LANBERO.UI.Templates.Services.Interfaces;
using LANBERO.UI.Templates.Contexts;
using LANBERO.Domain.Service.Attributes;
using System;
using System.Linq;
using System.Threading.Tasks;
using DataContext.Shared.Library.Interfaces;
using LANBERO.UI.Templates.Converters;
using LANBERO.UI.Templates.Extensions;

namespace LANBERO.UI.Templates.PageModels
{
    /// <summary>
    /// The endpoint and key come in through the constructor, so each subclass has to pass its own
    /// values to this base.
    /// </summary>
    public class CrudBasePageModel<TKey, TModel> : ModelViewPageModel<TKey, TModel> where TModel : new()
    {
        protected readonly IHttpClientService httpClientService;
        protected readonly string endpoint;
        protected readonly string apiHttpKey;

        public CrudBasePageModel(
            IHttpClientService httpClientService,
            string endpoint,
            string apiHttpKey) : base()
        {
            // Blank values are rejected here, so every request URL and client key below has a
            // non-empty base.
            if (string.IsNullOrWhiteSpace(endpoint))
                throw new ArgumentException($"'{nameof(endpoint)}' cannot be null or whitespace.", nameof(endpoint));
            if (string.IsNullOrWhiteSpace(apiHttpKey))
                throw new ArgumentException($"'{nameof(apiHttpKey)}' cannot be null or whitespace.", nameof(apiHttpKey));

            this.httpClientService = httpClientService ?? throw new ArgumentNullException(nameof(httpClientService));
            this.apiHttpKey = apiHttpKey;
            this.endpoint = endpoint;

            // The pagination converter is registered on the shared client so that IPaginate
            // responses can be deserialized.
            this.httpClientService.AddConverters(new PaginationConverter());
        }

        public async override Task<ServiceResult<IPaginate<TModel>>> GetModelList(int? page)
        {
            // A null page becomes page 1, and the filter is always sent empty. For example, page
            // null gives "{endpoint}?page=1&filter=".
            var result = await this.httpClientService.GetAsync<ServiceResult<IPaginate<TModel>>>(HttpRequestContext.Builder
                .SetUrl($"{endpoint}?page={page ?? 1}&filter=")
                .SetClientKey(apiHttpKey));

            // A failed call gives a default result rather than null, so callers can check its
            // fields without a null test.
            return result.ContextResult ?? new ServiceResult<IPaginate<TModel>>();
        }

        public async override Task<ServiceResult<TModel>> GetPageModel(TKey key)
        {
            var result = await this.httpClientService.GetAsync<ServiceResult<TModel>>(HttpRequestContext.Builder
                .SetUrl($"{endpoint}/{key}")
                .SetClientKey(apiHttpKey));

            return result.ContextResult ?? new ServiceResult<TModel>();
        }

        protected async override Task<ServiceResult<TKey>> AddNewAsync(TModel model)
        {
            var result = await this.httpClientService.PostAsync<ServiceResult<TKey>>(HttpRequestContext.Builder
                .SetUrl($"{endpoint}")
                .SetModel(model)
                .SetClientKey(apiHttpKey));

            // With no body, the errors from FailureResult are copied onto a new key result, so the
            // failure still reaches HandlePagePost.
            return result.ContextResult ?? new ServiceResult<TKey>().AddError(result.FailureResult.Errors.ToArray());
        }

        protected async override Task<ServiceResult<TKey>> PatchAsync(TModel model)
        {
            // The record to update is chosen by the bound Id property, not by anything inside the
            // model.
            var result = await this.httpClientService.PatchAsync<ServiceResult<bool>>(HttpRequestContext.Builder
                .SetUrl($"{endpoint}/{Id}")
                .SetModel(model)
                .SetClientKey(apiHttpKey));
            // When no result comes back, the failure's errors are returned, as in AddNewAsync.
            if (result.ContextResult == null)
                return new ServiceResult<TKey>().AddError(result.FailureResult.Errors.ToArray());
            // The service's bool payload becomes the success flag, so a false from the endpoint
            // counts as a failed update.
            result.ContextResult.Succeeded = result.ContextResult.Data;

            // The bool result is turned into a key-typed result that carries the current Id, which
            // is what PostPageModel callers expect.
            return result.GetResult().CloneTo(Id);
        }
    }
}
