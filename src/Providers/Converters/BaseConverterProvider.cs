/*
 * Base converter provider that returns no JSON converters unless a subclass overrides
 * GetConverters.
 */
namespace LANBERO.UI.Templates.Providers.Converters;

using Newtonsoft.Json;
using LANBERO.UI.Templates.Converters.Interfaces;

public abstract class BaseConverterProvider : IViewModelConverter
{
    public virtual JsonConverter[] GetConverters() => Array.Empty<JsonConverter>();
}
