/*
 * Lets Newtonsoft.Json read JSON into the interface IPaginate<T>, which it cannot create on its
 * own, by reading it into PaginateViewModel<T> with the same type argument.
 */
namespace LANBERO.UI.Templates.Converters;

using DataContext.Shared.Library.Interfaces;
using LANBERO.UI.Templates.PageModels.ViewModels;
using Newtonsoft.Json;

/// <summary>
/// Reads any IPaginate&lt;T&gt; as a PaginateViewModel&lt;T&gt;; writing is left to the default.
/// </summary>
public class PaginationConverter : JsonConverter
{
    public override bool CanWrite => false;

    /// <summary>
    /// Matches only the interface itself, e.g. IPaginate&lt;int&gt;, and not a class that
    /// implements it.
    /// </summary>
    public override bool CanConvert(Type objectType) =>
        objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(IPaginate<>);

    /// <summary>
    /// IPaginate&lt;Item&gt; is read as PaginateViewModel&lt;Item&gt;; CanConvert rejects that
    /// concrete type, so this converter is not called again for it.
    /// </summary>
    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer) =>
        serializer.Deserialize(reader, typeof(PaginateViewModel<>).MakeGenericType(objectType.GetGenericArguments()));

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer) =>
        throw new NotSupportedException();
}
