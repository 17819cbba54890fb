/*
 * Contract for a source of Newtonsoft.Json converters.
 */
namespace LANBERO.UI.Templates.Converters.Interfaces;

using Newtonsoft.Json;

public interface IViewModelConverter
{
    JsonConverter[] GetConverters();
}
