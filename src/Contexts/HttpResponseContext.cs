namespace LANBERO.UI.Templates.Contexts;

using System.Net;
using ServiceUtility.Models;

/// <summary>
/// What HttpClientService got back: the status, the value read from the body, and on a failed
/// status the error read from the body.
/// </summary>
public class HttpResponseContext<T>
{
    public HttpStatusCode StatusCode { get; set; }

    public T? Value { get; set; }

    public T? ContextResult => Value;

    public ServiceResult<bool>? FailureResult { get; set; }

    public T? GetResult() => Value;
}
