/*
 * Builds the JSON converter list for HttpClientService from the converters given.
 */
namespace LANBERO.UI.Templates.Services.Interfaces;

using Newtonsoft.Json;

public interface IHttpClientServiceConverters
{
    IList<JsonConverter> GetConverters(params JsonConverter[] converters);
}
