namespace LANBERO.UI.Templates.Extensions;

using ServiceUtility.Models;

public static class ServiceResultExtensions
{
    /// <summary>
    /// Gives a result with the same Succeeded and Errors that carries the key as Data.
    /// </summary>
    public static ServiceResult<TKey> CloneTo<TKey>(this ServiceResult<bool> result, TKey key)
    {
        var clone = new ServiceResult<TKey> { Succeeded = result.Succeeded, Data = key };
        clone.Errors.AddRange(result.Errors);
        return clone;
    }
}
