/*
 * Tests both call forms of HttpClientService against FakeBackend: the url forms return the read
 * value or throw with the body, and the context forms return status, value and the failure's
 * error. It also checks headers, bodies, methods and which named client is created.
 */
using System.Net;
using LANBERO.UI.Templates.Contexts;
using LANBERO.UI.Templates.Services;
using ServiceUtility.Models;

namespace LANBERO.UI.Templates.Tests;

public class HttpClientServiceTests
{
    [Fact]
    public async Task UrlFormsGiveTheValueAndThrowWithTheBodyOnAFailedStatus()
    {
        // Only DELETE fails, with 404 and the body "gone".
        var backend = new FakeBackend(request => request.Method == HttpMethod.Delete
            ? FakeBackend.Answer(HttpStatusCode.NotFound, "gone")
            : FakeBackend.Answer(HttpStatusCode.OK, "42"));
        var service = backend.Service();

        // The tuple becomes a request header, checked on the first request.
        Assert.Equal(42, await service.GetAsync<int>("n", "url-forms", ("X-Trace", "t1")));
        Assert.Equal(42, await service.PostAsync<int>("n", new { A = 1 }, "url-forms"));
        Assert.Equal(42, await service.PatchAsync<int>("n", new { A = 2 }, "url-forms"));
        // The thrown exception's message is the raw response body.
        var failure = await Assert.ThrowsAsync<Exception>(() => service.DeleteAsync<int>("n", "url-forms"));

        Assert.Equal("gone", failure.Message);
        Assert.Equal("t1", backend.Sent[0].Request.Headers.GetValues("X-Trace").Single());
        Assert.Equal("""{"A":1}""", backend.Sent[1].Body);
        Assert.Equal(HttpMethod.Patch, backend.Sent[2].Request.Method);
        // All four calls share one client, created once for the key.
        Assert.Equal("url-forms", backend.ClientNames.Single());
    }

    [Fact]
    public async Task ContextFormsGiveTheStatusTheValueAndTheErrorOfAFailure()
    {
        // Only PUT fails, with a 400 and a ServiceResult error body.
        var backend = new FakeBackend(request => request.Method == HttpMethod.Put
            ? FakeBackend.Answer(HttpStatusCode.BadRequest, """{"Errors":[{"Code":"UI-ERROR","Description":"bad"}]}""")
            : FakeBackend.Answer(HttpStatusCode.OK, "5"));
        var service = backend.Service();
        // The model is already HttpContent, and the POST body is its form encoding a=b rather than
        // JSON.
        var context = HttpRequestContext.Builder.SetUrl("n").SetModel(new FormUrlEncodedContent(new Dictionary<string, string> { ["a"] = "b" }));

        var results = new[]
        {
            await service.GetAsync<int>(context),
            await service.PostAsync<int>(context),
            await service.PatchAsync<int>(context),
            await service.DeleteAsync<int>(context),
        };
        var failed = await service.PutAsync<int>(context);

        Assert.All(results, result => Assert.Equal((HttpStatusCode.OK, 5), (result.StatusCode, result.Value)));
        Assert.Equal(new[] { "GET", "POST", "PATCH", "DELETE", "PUT" }, backend.Sent.Select(s => s.Request.Method.Method));
        Assert.Equal("a=b", backend.Sent[1].Body);
        // No client key is set, so the one client requested is named SimpleClient.
        Assert.Equal("SimpleClient", backend.ClientNames.Single());
        // On failure Value stays the default, 0 for int, and the error is read into FailureResult.
        Assert.Equal((HttpStatusCode.BadRequest, 0), (failed.StatusCode, failed.Value));
        Assert.Equal("bad", failed.FailureResult!.Errors.Single().Description);
    }

    [Fact]
    public async Task AFailedStatusIsAFailureAlsoWhenTheBodyCarriesReferenceIds()
    {
        // The body starts with a $id reference marker, as Newtonsoft.Json writes when it keeps
        // references.
        const string body = """{"$id":"1","Errors":[{"Code":"UI-ERROR","Description":"bad"}]}""";
        var service = new FakeBackend(HttpStatusCode.BadRequest, body).Service();

        // Though the body parses as ServiceResult<bool>, the 400 status still throws with the body
        // as message.
        var failure = await Assert.ThrowsAsync<Exception>(() => service.GetAsync<ServiceResult<bool>>("n", "reference-ids"));
        // The context form leaves Value null and still reads the error.
        var failed = await service.PatchAsync<ServiceResult<bool>>(HttpRequestContext.Builder.SetUrl("n").SetClientKey("reference-ids"));

        Assert.Equal(body, failure.Message);
        Assert.Null(failed.Value);
        Assert.Equal("bad", failed.FailureResult!.Errors.Single().Description);
    }
}
