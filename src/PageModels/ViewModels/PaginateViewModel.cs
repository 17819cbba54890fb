namespace LANBERO.UI.Templates.PageModels.ViewModels;

using DataContext.Shared.Library.Interfaces;

/// <summary>
/// The concrete page that an IPaginate&lt;T&gt; is read into.
/// </summary>
public class PaginateViewModel<T> : IPaginate<T>
{
    public int Index { get; set; }

    public int Size { get; set; }

    public int Count { get; set; }

    public int Pages { get; set; }

    public IList<T> Items { get; set; } = new List<T>();
}
