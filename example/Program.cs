/*
 * Wires the example site: a route table for localized page routes, Razor Pages, the named
 * HttpClient for the back end, the client service and its converters, and error pages.
 */
using Example;
using LANBERO.UI.Templates.Models;
using LANBERO.UI.Templates.Services;
using LANBERO.UI.Templates.Services.Interfaces;

var builder = WebApplication.CreateBuilder(args);

var routes = new RouteManagementService();
// Index also answers at the template "productos", since the convention below reads this table.
routes.AddRoute(new LocalRoute { Page = "/Pages/Index.cshtml", Versions = { "productos" } });
builder.Services.AddSingleton<IRouteManagementService>(routes);
builder.Services.AddRazorPages(options => options.Conventions.Add(new LocalizedPageRouteModelConvention(routes)));

// The client is registered under Product.ApiKey so pages using that key get this base address; the
// setting is read when a client is first created.
builder.Services.AddHttpClient(Product.ApiKey, client => client.BaseAddress = new Uri(builder.Configuration["Backend:BaseAddress"]!));
builder.Services.AddSingleton<IHttpClientServiceConverters, HttpClientServiceConverters>();
builder.Services.AddScoped<IHttpClientService, HttpClientService>();

var app = builder.Build();

app.UseExceptionHandler("/Error500");
// A failed status re-runs the pipeline at its own page, e.g. 404 goes to /Error404.
app.UseStatusCodePagesWithReExecute("/Error{0}");
app.MapRazorPages();

app.Run();
