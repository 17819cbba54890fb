// Stand-in for the REST back end that the library's pages call, which cannot be had here: a
// minimal API that keeps the records of any api/{resource} in memory, answering ServiceResults.
// Start it with --urls http://127.0.0.1:5080.
using System.Text.Json.Nodes;
using ServiceUtility.Models;

const int PageSize = 10;
var store = new Dictionary<string, List<JsonObject>>(StringComparer.OrdinalIgnoreCase);
var app = WebApplication.CreateBuilder(args).Build();

List<JsonObject> Records(string resource) =>
    store.TryGetValue(resource, out var records) ? records : store[resource] = new List<JsonObject>();

// A record whose name is empty is refused with an error whose text the pages show.
ServiceError? Refusal(JsonObject record) => string.IsNullOrWhiteSpace(record["name"]?.ToString())
    ? new ServiceError { Code = "UI-ERROR", Description = "The name is required." }
    : null;

app.MapGet("api/{resource}", (string resource, int? page, string? filter) =>
{
    lock (store)
    {
        var matches = Records(resource)
            .Where(r => string.IsNullOrEmpty(filter) || r.Any(p => p.Value?.ToString().Contains(filter, StringComparison.OrdinalIgnoreCase) == true))
            .ToList();
        var index = Math.Max(page ?? 1, 1);
        var items = matches.Skip((index - 1) * PageSize).Take(PageSize).Select(r => r.DeepClone()).ToList();
        return new ServiceResult<object>
        {
            Succeeded = true,
            Data = new { Index = index, Size = PageSize, Count = matches.Count, Pages = (matches.Count + PageSize - 1) / PageSize, Items = items },
        };
    }
});

app.MapGet("api/{resource}/{id:int}", (string resource, int id) =>
{
    lock (store)
    {
        var record = Records(resource).FirstOrDefault(r => (int?)r["id"] == id);
        return new ServiceResult<JsonNode> { Succeeded = record != null, Data = record?.DeepClone() };
    }
});

app.MapPost("api/{resource}", (string resource, JsonObject record) =>
{
    if (Refusal(record) is { } error)
        return Results.BadRequest(new ServiceResult<int>().AddError(error));
    lock (store)
    {
        var records = Records(resource);
        var id = records.Count == 0 ? 1 : records.Max(r => (int)r["id"]!) + 1;
        record["id"] = id;
        records.Add(record);
        return Results.Ok(new ServiceResult<int> { Succeeded = true, Data = id });
    }
});

app.MapPatch("api/{resource}/{id:int}", (string resource, int id, JsonObject record) =>
{
    if (Refusal(record) is { } error)
        return new ServiceResult<bool>().AddError(error);
    lock (store)
    {
        var records = Records(resource);
        var index = records.FindIndex(r => (int)r["id"]! == id);
        if (index >= 0)
        {
            record["id"] = id;
            records[index] = record;
        }
        return new ServiceResult<bool> { Succeeded = true, Data = index >= 0 };
    }
});

app.Run();
