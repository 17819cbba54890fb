/*
 * Tests the pagination converter on an IPaginate target, and how HttpClientService merges the
 * converters it is given.
 */
using System.Net;
using DataContext.Shared.Library.Interfaces;
using LANBERO.UI.Templates.Converters;
using LANBERO.UI.Templates.PageModels.ViewModels;
using LANBERO.UI.Templates.Providers.Converters;
using LANBERO.UI.Templates.Services;
using LANBERO.UI.Templates.Services.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace LANBERO.UI.Templates.Tests;

public class ConverterTests
{
    [Fact]
    public void PaginationConverterReadsAnyIPaginateAsAPage()
    {
        // Without the converter Newtonsoft cannot create the interface; with it the JSON lands in
        // a PaginateViewModel<int>.
        var page = JsonConvert.DeserializeObject<IPaginate<int>>("""{"Index":1,"Size":2,"Count":3,"Pages":2,"Items":[1,2]}""", new PaginationConverter());

        Assert.IsType<PaginateViewModel<int>>(page);
        Assert.Equal((1, 2, 3, 2), (page.Index, page.Size, page.Count, page.Pages));
        Assert.Equal(new[] { 1, 2 }, page.Items);
    }

    [Fact]
    public void AddConvertersDropsASecondConverterOfATypeAlreadyThere()
    {
        var converters = new RecordingConverters();
        var service = new FakeBackend(HttpStatusCode.OK, "").Service(converters);

        // The second call repeats PaginationConverter, so the last list built must hold it once,
        // first, followed by StringEnumConverter.
        service.AddConverters(new PaginationConverter());
        service.AddConverters(new PaginationConverter(), new StringEnumConverter());

        Assert.Equal(new[] { typeof(PaginationConverter), typeof(StringEnumConverter) }, converters.Last.Select(c => c.GetType()));
        // A converter provider that adds nothing gives an empty array.
        Assert.Empty(new NoConverters().GetConverters());
    }

    private sealed class NoConverters : BaseConverterProvider { }

    /// <summary>
    /// Keeps the last list built; the interface is declared again so that the service's calls reach
    /// this new method rather than the base one.
    /// </summary>
    private sealed class RecordingConverters : HttpClientServiceConverters, IHttpClientServiceConverters
    {
        public IList<JsonConverter> Last { get; private set; } = new List<JsonConverter>();

        public new IList<JsonConverter> GetConverters(params JsonConverter[] converters) => Last = base.GetConverters(converters);
    }
}
