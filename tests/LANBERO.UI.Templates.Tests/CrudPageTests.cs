/*
 * Tests the CRUD page models against FakeBackend: listing on an Index route, loading or clearing
 * the edit form by Id, and creating or updating on post. Each test checks the requests sent and
 * the TempData message shown.
 */
using System.Net;
using LANBERO.Domain.Service.Attributes;
using LANBERO.UI.Templates.PageModels;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace LANBERO.UI.Templates.Tests;

/// <summary>
/// The list test expects "items-list", taken from this attribute, to be the client requested.
/// </summary>
[APIEndpoint(EndPoint = "items", APIKey = "items-list")]
public class Item
{
    public int Id { get; set; }

    public string? Name { get; set; }
}

/// <summary>
/// Has no APIEndpoint attribute, so the generic page refuses it.
/// </summary>
public class Unmarked { }

/// <summary>
/// Same endpoint as Item under its own client key, for posting through the page on the Index route.
/// </summary>
[APIEndpoint(EndPoint = "items", APIKey = "items-index-update")]
public class IndexItem : Item { }

public class CrudPageTests
{
    /// <summary>
    /// Edit page on /Items/Edit with a filled form and the given client key; Id defaults to 0,
    /// which the tests treat as no record.
    /// </summary>
    private static CrudBasePageModel<int, Item> EditPage(FakeBackend backend, string clientKey, int id = 0) =>
        new CrudBasePageModel<int, Item>(backend.Service(), "items", clientKey) { Id = id, ViewModel = new Item { Name = "n" } }.OnRoute("/Items/Edit");

    [Fact]
    public async Task IndexRouteListsAPageThroughTheClientNamedOnTheModel()
    {
        // The back end answers with page 2 of 2, one item per page.
        var backend = new FakeBackend(HttpStatusCode.OK, """{"Succeeded":true,"Data":{"Index":2,"Size":1,"Count":2,"Pages":2,"Items":[{"Id":2,"Name":"b"}]}}""");
        var page = new GenericCRUDPageModel<Item, int>(backend.Service()) { PageNumber = 2 }.OnRoute("/Items/Index");

        Assert.IsType<PageResult>(await page.OnGet());

        Assert.Equal("http://backend/api/items?page=2&filter=", backend.Sent.Single().Request.RequestUri!.ToString());
        // The client key comes from Item's attribute, not from any argument.
        Assert.Equal("items-list", backend.ClientNames.Single());
        Assert.Equal(2, page.PagedViewModel.Data!.Pages);
        Assert.Equal("b", page.PagedViewModel.Data.Items.Single().Name);
    }

    [Fact]
    public void ModelWithoutEndpointIsRefused()
    {
        // The constructor rejects the type at once, before any request.
        Assert.Throws<ArgumentException>(() => new GenericCRUDPageModel<Unmarked, int>(new FakeBackend(HttpStatusCode.OK, "").Service()));
    }

    [Fact]
    public async Task IdLoadsTheRecordAndNoIdGivesAClearedForm()
    {
        var backend = new FakeBackend(HttpStatusCode.OK, """{"Succeeded":true,"Data":{"Id":3,"Name":"c"}}""");
        // Id 3 gives a GET to items/3, and the record read fills ViewModel.
        var page = EditPage(backend, "items-show", 3);
        await page.OnGet();

        Assert.Equal("http://backend/api/items/3", backend.Sent.Single().Request.RequestUri!.ToString());
        Assert.Equal("c", page.ViewModel.Name);

        // With no Id the page sends nothing and clears ModelState, so the error added here is gone
        // and only the first request was sent.
        var empty = EditPage(backend, "items-show");
        empty.ModelState.AddModelError("ViewModel.Name", "required");
        await empty.OnGet();

        Assert.Empty(empty.ModelState);
        Assert.Single(backend.Sent);
    }

    [Fact]
    public async Task CreatePostsTheRecordAndShowsTheOutcome()
    {
        // Answers for three posts, in order: created, refused with a ServiceResult error, and a
        // 500 with an empty body.
        var answers = new Queue<HttpResponseMessage>(new[]
        {
            FakeBackend.Answer(HttpStatusCode.OK, """{"Succeeded":true,"Data":7}"""),
            FakeBackend.Answer(HttpStatusCode.BadRequest, """{"Succeeded":false,"Errors":[{"Code":"UI-ERROR","Description":"Name is required"}]}"""),
            FakeBackend.Answer(HttpStatusCode.InternalServerError, ""),
        });
        var backend = new FakeBackend(_ => answers.Dequeue());

        var created = EditPage(backend, "items-create");
        // Success redirects and sets SuccessMessage; the request body carries the form values as
        // JSON.
        Assert.IsType<RedirectToPageResult>(await created.OnPost());
        Assert.Equal("Request completed", created.TempData["SuccessMessage"]);
        Assert.Equal(HttpMethod.Post, backend.Sent[0].Request.Method);
        Assert.Equal("http://backend/api/items", backend.Sent[0].Request.RequestUri!.ToString());
        Assert.Contains("\"Name\":\"n\"", backend.Sent[0].Body);

        var refused = EditPage(backend, "items-create");
        // A refusal stays on the page and shows the error's description.
        Assert.IsType<PageResult>(await refused.OnPost());
        Assert.Equal("Name is required", refused.TempData["ErrorMessage"]);

        var failed = EditPage(backend, "items-create");
        Assert.IsType<PageResult>(await failed.OnPost());
        // A failure with no error body shows the generic message instead.
        Assert.Equal("Unable to complete request", failed.TempData["ErrorMessage"]);
    }

    [Fact]
    public async Task UpdatePatchesByIdAndTheReturnedBoolDecides()
    {
        // Two OK answers, then every later request gets a 400 with an error body.
        var answers = new Queue<string>(new[] { """{"Succeeded":true,"Data":false}""", """{"Succeeded":true,"Data":true}""" });
        var backend = new FakeBackend(_ => answers.TryDequeue(out var body)
            ? FakeBackend.Answer(HttpStatusCode.OK, body)
            : FakeBackend.Answer(HttpStatusCode.BadRequest, """{"Errors":[{"Code":"UI-ERROR","Description":"Name is required"}]}"""));

        var refused = EditPage(backend, "items-update", 3);
        // Data false counts as failure even though Succeeded is true.
        Assert.IsType<PageResult>(await refused.OnPost());
        Assert.Equal("Unable to complete request", refused.TempData["ErrorMessage"]);
        // An Id makes the page PATCH items/{id} instead of POST to items.
        Assert.Equal(HttpMethod.Patch, backend.Sent[0].Request.Method);
        Assert.Equal("http://backend/api/items/3", backend.Sent[0].Request.RequestUri!.ToString());

        var updated = EditPage(backend, "items-update", 3);
        Assert.IsType<RedirectToPageResult>(await updated.OnPost());
        Assert.Equal("Request completed", updated.TempData["SuccessMessage"]);

        var failed = EditPage(backend, "items-update", 3);
        // The generic page on the Index route posts too and, like the edit page, shows the back
        // end's error.
        var failedOnIndex = new GenericCRUDPageModel<IndexItem, int>(backend.Service()) { Id = 3, ViewModel = new IndexItem() }.OnRoute("/Items/Index");
        Assert.IsType<PageResult>(await failed.OnPost());
        Assert.IsType<PageResult>(await failedOnIndex.OnPost());
        Assert.Equal("Name is required", failed.TempData["ErrorMessage"]);
        Assert.Equal("Name is required", failedOnIndex.TempData["ErrorMessage"]);
    }
}
