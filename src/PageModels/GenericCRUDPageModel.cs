/*
 * Provides the same paged-list, read, create and update HTTP calls as the constructor-configured
 * CRUD base. Here the endpoint and client key are read from an APIEndpointAttribute on the model
 * type. A model type without that attribute, or with blank values in it, fails when the page model
 * is constructed. Every request afterwards uses those two values unchanged. Updates send the bound
 * Id in the URL and report it back as the resulting key.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using LANBERO.UI.Templates.PageModels;
using Microsoft.AspNetCore.Mvc;
using ServiceUtility.Models;
using LANBERO.UI.Templates.Services.Interfaces;
using LANBERO.UI.Templates.Contexts;
using LANBERO.UI.Templates.Extensions;
using DataContext.Shared.Library.Interfaces;
using System.Reflection;
using LANBERO.Domain.Service.Attributes;
using LANBERO.UI.Templates.Converters;

namespace LANBERO.UI.Templates.PageModels
{
    /// <summary>
    /// The page's responses are marked as not to be stored by any cache.
    /// </summary>
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    public class GenericCRUDPageModel<TModel, TKey> : ModelViewPageModel<TKey, TModel> where TModel : new()
    {
        protected readonly IHttpClientService httpClientService;
        protected readonly string endpoint;
        protected readonly string apiHttpKey;

        public GenericCRUDPageModel(IHttpClientService httpClientService) : base()
        {
            this.httpClientService = httpClientService ?? throw new ArgumentNullException(nameof(httpClientService));
            this.httpClientService.AddConverters(new PaginationConverter());

            // A missing attribute turns into empty strings here, and the checks below then reject
            // them with ArgumentException.
            var attribute = GetAttribute();
            this.apiHttpKey = attribute?.APIKey ?? string.Empty;
            this.endpoint = attribute?.EndPoint ?? string.Empty;

            // After these checks, both fields are non-blank for the lifetime of the instance.
            if (string.IsNullOrWhiteSpace(endpoint))
                throw new ArgumentException($"'{nameof(endpoint)}' cannot be null or whitespace.", nameof(endpoint));

            if (string.IsNullOrWhiteSpace(apiHttpKey))
                throw new ArgumentException($"'{nameof(apiHttpKey)}' cannot be null or whitespace.", nameof(apiHttpKey));
        }

        APIEndpointAttribute GetAttribute()
        {
            // The attribute is looked up on TModel itself, so one attribute per model type sets up
            // every page built over it. No attribute yields null.
            return (APIEndpointAttribute)Attribute.GetCustomAttribute(typeof(TModel), typeof(APIEndpointAttribute));
        }

        public async override Task<ServiceResult<IPaginate<TModel>>> GetModelList(int? page)
        {
            // A null page becomes page 1, and the filter is always empty. For example, page 3
            // gives "{endpoint}?page=3&filter=".
            var result = await this.httpClientService.GetAsync<ServiceResult<IPaginate<TModel>>>(HttpRequestContext.Builder
                .SetUrl($"{endpoint}?page={page ?? 1}&filter=")
                .SetClientKey(apiHttpKey));

            // A failed call gives an empty result rather than null.
            return result.ContextResult ?? new ServiceResult<IPaginate<TModel>>();
        }

        public async override Task<ServiceResult<TModel>> GetPageModel(TKey key)
        {
            var result = await this.httpClientService.GetAsync<ServiceResult<TModel>>(HttpRequestContext.Builder
                .SetUrl($"{endpoint}/{key}")
                .SetClientKey(apiHttpKey));

            // A failed call gives an empty result rather than null, and LoadPageModel then skips
            // setting ViewModel.
            return result.ContextResult ?? new ServiceResult<TModel>();
        }

        protected async override Task<ServiceResult<TKey>> AddNewAsync(TModel model)
        {
            var result = await this.httpClientService.PostAsync<ServiceResult<TKey>>(HttpRequestContext.Builder
                .SetUrl($"{endpoint}")
                .SetModel(model)
                .SetClientKey(apiHttpKey));

            // When the body is missing, the errors in FailureResult are passed on so that
            // HandlePagePost can show a UI-ERROR description.
            return result.ContextResult ?? new ServiceResult<TKey>().AddError(result.FailureResult.Errors.ToArray());
        }

        protected async override Task<ServiceResult<TKey>> PatchAsync(TModel model)
        {
            // The URL targets the bound Id rather than a key inside the model.
            var result = await this.httpClientService.PatchAsync<ServiceResult<bool>>(HttpRequestContext.Builder
                .SetUrl($"{endpoint}/{Id}")
                .SetModel(model)
                .SetClientKey(apiHttpKey));
            // When no result comes back, the failure's errors are returned, as in AddNewAsync.
            if (result.ContextResult == null)
                return new ServiceResult<TKey>().AddError(result.FailureResult.Errors.ToArray());
            // The returned bool sets the success flag, so a false payload counts as a failure.
            result.ContextResult.Succeeded = result.ContextResult.Data;

            // The bool result is recast to the key type carrying the current Id.
            return result.GetResult().CloneTo(Id);
        }
    }
}
