/*
 * Builds a real ASP.NET Core host with Razor Pages and the partial renderer. It then checks that a
 * partial renders with a model, falls back without one, and reports the searched paths when the
 * partial is missing.
 */
using LANBERO.UI.Templates.Services;
using LANBERO.UI.Templates.Services.Interfaces;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace LANBERO.UI.Templates.Tests;

public class RendererTests
{
    [Fact]
    public async Task PartialRendersWithAndWithoutAModelAndAnUnknownOneListsTheSearchedLocations()
    {
        // Naming the test assembly as the application lets MVC find the Razor views compiled into
        // it, such as _Greeting.
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ApplicationName = typeof(RendererTests).Assembly.GetName().Name });
        builder.Services.AddRazorPages();
        builder.Services.AddTransient<IRazorPartialToStringRenderer, RazorPartialToStringRenderer>();
        var renderer = builder.Build().Services.GetRequiredService<IRazorPartialToStringRenderer>();

        Assert.Equal("Hello Ann", (await renderer.RenderPartialToStringAsync("_Greeting", "Ann")).Trim());
        Assert.Equal("Hello nobody", (await renderer.RenderPartialToStringAsync("_Greeting")).Trim());
        var missing = await Assert.ThrowsAsync<InvalidOperationException>(() => renderer.RenderPartialToStringAsync("_Missing"));
        Assert.Contains("/Views/Shared/_Missing.cshtml", missing.Message);
    }
}
