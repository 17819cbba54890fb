// Stand-in for the maker's LANBERO.Domain.Service package, which no registry serves: only the
// members that the library calls.
namespace LANBERO.Domain.Service.Attributes;

/// <summary>
/// Names the back-end endpoint of a record type and the key of the HttpClient that reaches it.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class APIEndpointAttribute : Attribute
{
    public string? EndPoint { get; set; }

    public string? APIKey { get; set; }
}
