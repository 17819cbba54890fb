/*
 * Record the example pages show, tied by its attribute to the back-end endpoint and named client.
 */
using LANBERO.Domain.Service.Attributes;

namespace Example;

[APIEndpoint(EndPoint = Endpoint, APIKey = ApiKey)]
public class Product
{
    public const string Endpoint = "products";

    public const string ApiKey = "Backend";

    public int Id { get; set; }

    public string? Name { get; set; }
}
