// Stand-in for the maker's DataContext.Shared.Library package, which no registry serves: only
// the members that the library calls.
namespace DataContext.Shared.Library.Interfaces;

/// <summary>
/// One page of items, with its place among all pages.
/// </summary>
public interface IPaginate<T>
{
    int Index { get; }

    int Size { get; }

    int Count { get; }

    int Pages { get; }

    IList<T> Items { get; }
}
