/*
 * Pairs a raw HTTP response with an optionally deserialized typed body.
 */
namespace Shared.Models;

public class HttpResponseWrapper<T> : HttpResponseWrapper
{
    public T ResponseObject { get; set; }
}
public class HttpResponseWrapper
{
    public HttpResponseMessage HttpResponseMessage { get; set; }
}
