/*
 * Returns the given JSON converters as a list, unchanged; with no arguments the list is empty.
 */
namespace LANBERO.UI.Templates.Services;

using Newtonsoft.Json;
using LANBERO.UI.Templates.Services.Interfaces;

public class HttpClientServiceConverters : IHttpClientServiceConverters
{
    public IList<JsonConverter> GetConverters(params JsonConverter[] converters) => converters.ToList();
}
