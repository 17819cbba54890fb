/*
 * Model binder providers that make a value declared as TBase bind as the concrete TTarget. When
 * the declared type matches, a provider builds TTarget's metadata and its default binder. It
 * stores the pair in a one-entry dictionary keyed by TTarget and constructs a binder around that
 * dictionary. For any other type it returns null, so MVC tries its next provider. BaseModelBinder
 * then binds the request as TTarget with the stored pair and copies the result back to the
 * original context.
 */
namespace LANBERO.UI.Templates.Providers.ModelBinders;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;

public class BaseEntityBinderProvider<TBase, TTarget, TBinder> : IModelBinderProvider
where TBinder : IModelBinder
{
    public IModelBinder? GetBinder(ModelBinderProviderContext context)
    {
        if (context == null)
        {
            throw new ArgumentNullException(nameof(context));
        }

        // Only an exact type match is handled; a subclass of TBase or a nullable variant falls
        // through to null.
        if (context.Metadata.ModelType == typeof(TBase))
        {
            var binders = new Dictionary<Type, (ModelMetadata, IModelBinder)>();

            var subclassMetadata = context.MetadataProvider.GetMetadataForType(typeof(TTarget));
            binders[typeof(TTarget)] = (
                subclassMetadata,
                context.CreateBinder(subclassMetadata));

            // TBinder needs a public constructor that takes this dictionary, as BaseModelBinder
            // has; otherwise Activator throws when the binder is requested.
            var binder = Activator.CreateInstance(typeof(TBinder), binders);

            return (TBinder)binder;
        }

        return null;
    }
}

public class BaseEntityBinderProvider<TBase, TTarget> : IModelBinderProvider
{
    public IModelBinder? GetBinder(ModelBinderProviderContext context)
    {
        if (context == null)
        {
            throw new ArgumentNullException(nameof(context));
        }

        if (context.Metadata.ModelType == typeof(TBase))
        {
            var binders = new Dictionary<Type, (ModelMetadata, IModelBinder)>();

            var subclassMetadata = context.MetadataProvider.GetMetadataForType(typeof(TTarget));
            binders[typeof(TTarget)] = (
                subclassMetadata,
                context.CreateBinder(subclassMetadata));

            var binder = Activator.CreateInstance(typeof(BaseModelBinder<TTarget>), binders);

            return (BaseModelBinder<TTarget>)binder;
        }

        return null;
    }
}

public class BaseModelBinder<TTarget> : IModelBinder
{
    private readonly Dictionary<Type, (ModelMetadata, IModelBinder)> binders;

    public BaseModelBinder(Dictionary<Type, (ModelMetadata, IModelBinder)> binders)
    {
        this.binders = binders;
    }

    public async Task BindModelAsync(ModelBindingContext bindingContext)
    {
        if (bindingContext == null)
        {
            throw new ArgumentNullException(nameof(bindingContext));
        }

        // This throws KeyNotFoundException if the dictionary has no TTarget entry; both providers
        // above always add that entry.
        var (modelMetadata, binder) = binders[typeof(TTarget)];
        // The new context carries TTarget's metadata but the same value provider and model name,
        // so the inner binder reads the same request keys as the original.
        var newBindingContext = DefaultModelBindingContext.CreateBindingContext(
            bindingContext.ActionContext,
            bindingContext.ValueProvider,
        modelMetadata,
        bindingInfo: null,
        bindingContext.ModelName);

        await binder.BindModelAsync(newBindingContext);
        bindingContext.Result = newBindingContext.Result;

        if (newBindingContext.Result.IsModelSet)
        {
            // Setting the ValidationState ensures properties on derived types are correctly
            // validated during complex type model binding.
            bindingContext.ValidationState[newBindingContext.Result.Model] = new ValidationStateEntry
            {
                Metadata = modelMetadata
            };
        }
    }
}
