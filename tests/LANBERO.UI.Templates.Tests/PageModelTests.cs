/*
 * Tests the other page model bases with pages whose service calls return fixed results: loading a
 * list or one record, post outcomes and their TempData messages, basic get pages, parallel calls
 * and the request id on the error pages.
 */
using DataContext.Shared.Library.Interfaces;
using LANBERO.UI.Templates.PageModels;
using LANBERO.UI.Templates.PageModels.ViewModels;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Logging.Abstractions;
using ServiceUtility.Models;

namespace LANBERO.UI.Templates.Tests;

public class PageModelTests
{
    /// <summary>
    /// The one error that refused posts return; its description is what the pages show.
    /// </summary>
    private static readonly ServiceError UiError = new() { Code = "UI-ERROR", Description = "Name is required" };

    /// <summary>
    /// Returns an Item whose Id is the key and a page whose Index is the page number asked for, so
    /// a test can see which call was made and with what.
    /// </summary>
    private sealed class ViewPage : GetViewPageModel<int, Item>
    {
        public ServiceResult<int> PostResult { get; set; } = new();

        public override Task<ServiceResult<Item>> GetPageModel(int key) =>
            Task.FromResult(new ServiceResult<Item> { Succeeded = true, Data = new Item { Id = key } });

        public override Task<ServiceResult<IPaginate<Item>>> GetModelList(int? page) =>
            Task.FromResult(new ServiceResult<IPaginate<Item>> { Succeeded = true, Data = new PaginateViewModel<Item> { Index = page ?? 0 } });

        /// <summary>
        /// Post returns whatever PostResult the test set.
        /// </summary>
        public override Task<ServiceResult<int>> PostPageModel(Item model, int key) => Task.FromResult(PostResult);
    }

    private sealed class SingleViewPage : ModelViewPageModel<Item>
    {
        public ServiceResult<bool> PostResult { get; set; } = new();

        public override Task<ServiceResult<Item>> GetPageModel() =>
            Task.FromResult(new ServiceResult<Item> { Succeeded = true, Data = new Item { Name = "loaded" } });

        public override Task<ServiceResult<bool>> PostPageModel(Item model) => Task.FromResult(PostResult);
    }

    /// <summary>
    /// Overrides HandlePageGet, whose result OnGet returns.
    /// </summary>
    private sealed class MissingPage : BasicGetPageModel
    {
        protected override Task<IActionResult> HandlePageGet() => Task.FromResult<IActionResult>(NotFound());
    }

    /// <summary>
    /// Exposes the protected ParallelCallAPI to the test.
    /// </summary>
    private sealed class ParallelPage : BasePageModel
    {
        public Task Run(params Task[] tasks) => ParallelCallAPI(tasks);
    }

    [Fact]
    public async Task GetViewPageListsOnIndexLoadsByIdAndPosts()
    {
        // On an Index route the page lists with PageNumber, so Index comes back as 4.
        var list = new ViewPage { PageNumber = 4 }.OnRoute("/Items/Index");
        await list.OnGet();
        Assert.Equal(4, list.PagedViewModel.Data!.Index);

        // On any other route it loads by Id instead.
        var one = new ViewPage { Id = 5 }.OnRoute("/Items/Show");
        await one.OnGet();
        Assert.Equal(5, one.ViewModel.Id);

        // A failed result keeps the page and shows the error; a successful one redirects with the
        // success message.
        var refused = new ViewPage { PostResult = new ServiceResult<int>().AddError(UiError) }.OnRoute("/Items/Show");
        Assert.IsType<PageResult>(await refused.OnPost());
        Assert.Equal("Name is required", refused.TempData["ErrorMessage"]);

        var saved = new ViewPage { PostResult = new ServiceResult<int> { Succeeded = true } }.OnRoute("/Items/Show");
        Assert.IsType<RedirectToPageResult>(await saved.OnPost());
        Assert.Equal("Request completed", saved.TempData["SuccessMessage"]);
    }

    [Fact]
    public async Task SingleViewPageLoadsAndPosts()
    {
        // The single-record page loads without any key.
        var page = new SingleViewPage().OnRoute("/Profile");
        Assert.IsType<PageResult>(await page.OnGet());
        Assert.Equal("loaded", page.PageViewModel.Name);

        var refused = new SingleViewPage { PostResult = new ServiceResult<bool>().AddError(UiError) }.OnRoute("/Profile");
        Assert.IsType<PageResult>(await refused.OnPost());
        Assert.Equal("Name is required", refused.TempData["ErrorMessage"]);

        var saved = new SingleViewPage { PostResult = new ServiceResult<bool> { Succeeded = true } }.OnRoute("/Profile");
        Assert.IsType<RedirectToPageResult>(await saved.OnPost());
        Assert.Equal("Request completed", saved.TempData["SuccessMessage"]);
    }

    [Fact]
    public async Task BasicGetPagesGiveANewViewModelOrWhatHandlePageGetGives()
    {
        // With no override the page gives a new view model and the page result.
        var page = new BasicGetPageModel<Item>();
        Assert.IsType<PageResult>(await page.OnGet());
        Assert.NotNull(page.PageViewModel);

        Assert.IsType<PageResult>(await new BasicGetPageModel().OnGet());
        Assert.IsType<NotFoundResult>(await new MissingPage().OnGet());
    }

    [Fact]
    public async Task ParallelCallRethrowsAFailureOnlyAfterEveryTaskHasFinished()
    {
        // The slow task must be done once the failure surfaces, showing that the call waits for
        // every task.
        var slow = Task.Delay(100);

        // The first task has already failed before the call starts.
        await Assert.ThrowsAsync<InvalidOperationException>(() => new ParallelPage().Run(Task.FromException(new InvalidOperationException()), slow));

        Assert.True(slow.IsCompleted);
    }

    [Fact]
    public void ErrorPagesShowTheRequestId()
    {
        var notFound = new Error404Model(NullLogger<Error404Model>.Instance).OnRoute("/Error404");
        var failed = new Error500Model(NullLogger<Error500Model>.Instance).OnRoute("/Error500");
        // Both pages take the request's trace identifier as their id.
        notFound.HttpContext.TraceIdentifier = failed.HttpContext.TraceIdentifier = "trace-1";

        notFound.OnGet();
        failed.OnGet();

        // A non-empty id is shown.
        Assert.Equal(("trace-1", true), (notFound.RequestId, notFound.ShowRequestId));
        Assert.Equal(("trace-1", true), (failed.RequestId, failed.ShowRequestId));
    }
}
