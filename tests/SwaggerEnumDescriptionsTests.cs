/*
 * Builds and starts a real web app with the enum description helper and an XML comments source,
 * then generates its v1 OpenAPI document and checks the descriptions on enum schemas and enum
 * query parameters. Each test builds its own app, so the tests share no state.
 */
using System.Xml.XPath;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.Swagger;
using Xunit;

namespace NorleZo.Services.Shared.Tests;

public enum Estado { A = 0, B = 5 }

public enum Color { Rojo = 1, Azul = 2 }

public enum Vacio { }

public record Item(Estado Estado, Color Color, Vacio Vacio, int Cantidad);

public class SwaggerEnumDescriptionsTests
{
    /// <summary>
    /// Only Color has a summary, which is why Color's expected description alone starts with text
    /// before the member list.
    /// </summary>
    private const string Xml = "<doc><members><member name=\"T:NorleZo.Services.Shared.Tests.Color\"><summary>Color</summary></member></members></doc>";

    /// <summary>
    /// Genera el documento "v1" de una aplicación que registra el helper como lo hace un servicio.
    /// </summary>
    private static async Task<OpenApiDocument> GetSwaggerAsync()
    {
        var builder = WebApplication.CreateBuilder();
        builder.Services.AddEndpointsApiExplorer();
        builder.Services.AddSwaggerGen(c =>
        {
            c.IncludeXmlComments(() => new XPathDocument(new StringReader(Xml)));
            SwaggerEnumDescriptions.Add(c);
        });

        await using var app = builder.Build();
        // Port 0 lets the system pick a free port, so parallel test apps don't collide.
        app.Urls.Add("http://127.0.0.1:0");
        // Returning Item pulls Color and Vacio into the schemas even though no parameter uses
        // them.
        app.MapGet("/items", (Estado estado, int cantidad) => new Item(estado, Color.Rojo, default, cantidad));
        await app.StartAsync();
        var document = app.Services.GetRequiredService<ISwaggerProvider>().GetSwagger("v1");
        await app.StopAsync();
        return document;
    }

    [Fact]
    public async Task EnumSchemas_ListTheirMembers()
    {
        var schemas = (await GetSwaggerAsync()).Components.Schemas;

        // Each member is written as its numeric value in brackets, then its name, joined by comma
        // and space; B shows 5, its declared value, not its position.
        Assert.Equal("[0] = A, [5] = B", schemas["Estado"].Description);
        Assert.Equal("Color ([1] = Rojo, [2] = Azul)", schemas["Color"].Description);
        // An enum with no members and a non-enum record both keep a null description.
        Assert.Null(schemas["Vacio"].Description);
        Assert.Null(schemas["Item"].Description);
    }

    [Fact]
    public async Task EnumParameters_ListTheirMembers()
    {
        var parameters = (await GetSwaggerAsync()).Paths["/items"].Operations[OperationType.Get].Parameters;

        // Enum query parameters get the same list as the schema, while the int parameter gets
        // none.
        Assert.Equal("[0] = A, [5] = B", parameters.Single(p => p.Name == "estado").Description);
        Assert.Null(parameters.Single(p => p.Name == "cantidad").Description);
    }
}
