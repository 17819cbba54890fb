namespace LANBERO.UI.Templates.Models;

/// <summary>
/// A page, by its relative path, and the extra route templates it answers to.
/// </summary>
public class LocalRoute
{
    public string Page { get; set; } = string.Empty;

    public List<string> Versions { get; set; } = new();
}
