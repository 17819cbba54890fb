/*
 * Tests model binding and page routing against MVC's own infrastructure. The theory registers a
 * base-entity binder provider and binds route values to an Animal-typed model, expecting a Dog
 * back. The fact passes a route with localized versions through the page route convention and
 * checks which pages gain selectors.
 */
using LANBERO.UI.Templates.Models;
using LANBERO.UI.Templates.Providers.ModelBinders;
using LANBERO.UI.Templates.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;

namespace LANBERO.UI.Templates.Tests;

public class Animal
{
    public string? Name { get; set; }
}

public class Dog : Animal
{
    public bool Barks { get; set; }
}

public class RoutingAndBindingTests
{
    /// <summary>
    /// Covers both provider forms: one that takes only the base and target types, and one that also
    /// names the binder type.
    /// </summary>
    public static TheoryData<IModelBinderProvider> Providers => new()
    {
        new BaseEntityBinderProvider<Animal, Dog>(),
        new BaseEntityBinderProvider<Animal, Dog, BaseModelBinder<Dog>>(),
    };

    [Theory]
    [MemberData(nameof(Providers))]
    public async Task BaseTypeIsBoundAsTheTargetTypeAndOtherTypesAreLeftAlone(IModelBinderProvider provider)
    {
        // Inserting the provider at index 0 means MVC asks it before its built-in providers.
        var services = new ServiceCollection().AddLogging().AddMvc(o => o.ModelBinderProviders.Insert(0, provider)).Services.BuildServiceProvider();
        var metadataProvider = services.GetRequiredService<IModelMetadataProvider>();
        var factory = services.GetRequiredService<IModelBinderFactory>();
        var metadata = metadataProvider.GetMetadataForType(typeof(Animal));
        var binder = factory.CreateBinder(new ModelBinderFactoryContext { Metadata = metadata });
        // An empty model name means values are looked up by bare property names, Name and Barks.
        var context = DefaultModelBindingContext.CreateBindingContext(
            new ActionContext(new DefaultHttpContext { RequestServices = services }, new RouteData(), new ActionDescriptor()),
            new RouteValueProvider(BindingSource.Query, new RouteValueDictionary { ["Name"] = "Rex", ["Barks"] = "true" }),
            metadata,
            bindingInfo: null,
            modelName: "");

        await binder.BindModelAsync(context);

        var dog = Assert.IsType<Dog>(context.Result.Model);
        Assert.Equal(("Rex", true), (dog.Name, dog.Barks));
        // Metadata for Dog itself must not get the provider's binder, because only the base type
        // is redirected.
        var other = factory.CreateBinder(new ModelBinderFactoryContext { Metadata = metadataProvider.GetMetadataForType(typeof(Dog)) });
        Assert.IsNotType<BaseModelBinder<Dog>>(other);
    }

    [Fact]
    public void EachListedVersionBecomesARouteOfTheMatchingPageOnly()
    {
        var routes = new RouteManagementService();
        routes.AddRoute(new LocalRoute { Page = "/Pages/Index.cshtml", Versions = { "productos", "es/productos" } });
        var convention = new LocalizedPageRouteModelConvention(routes);
        // Each page starts with one selector that has no route template, and that selector stays
        // first.
        var index = new PageRouteModel("/Pages/Index.cshtml", "/Index") { Selectors = { new SelectorModel() } };
        var edit = new PageRouteModel("/Pages/Edit.cshtml", "/Edit") { Selectors = { new SelectorModel() } };

        convention.Apply(index);
        convention.Apply(edit);

        Assert.Equal(new[] { null, "productos", "es/productos" }, index.Selectors.Select(s => s.AttributeRouteModel?.Template));
        // No registered route names the Edit page, so it keeps only its original selector.
        Assert.Single(edit.Selectors);
    }
}
