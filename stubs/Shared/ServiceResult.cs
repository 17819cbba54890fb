// Stand-in for the maker's ServiceUtility package, which no registry serves: only the members
// that the library calls.
namespace ServiceUtility.Models;

/// <summary>
/// Outcome of a service call: whether it succeeded, its value and its errors.
/// </summary>
public class ServiceResult<T>
{
    public bool Succeeded { get; set; }

    public T? Data { get; set; }

    public List<ServiceError> Errors { get; } = new();

    /// <summary>
    /// Adds the errors and marks the result failed.
    /// </summary>
    public ServiceResult<T> AddError(params ServiceError[] errors)
    {
        Errors.AddRange(errors);
        Succeeded = false;
        return this;
    }
}

public class ServiceError
{
    public string? Code { get; set; }

    public string? Description { get; set; }
}
