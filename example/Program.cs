/*
 * Minimal web app that passes SwaggerEnumDescriptions.Add to Swagger generation and maps one GET
 * endpoint taking an enum query value.
 */
using NorleZo.Services.Shared;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddEndpointsApiExplorer();
builder.Services.AddSwaggerGen(SwaggerEnumDescriptions.Add);

var app = builder.Build();
app.UseSwagger();
app.MapGet("/pedidos", (Estado estado) => new Pedido(1, estado));
app.Run();

public enum Estado { Pendiente = 0, Enviado = 5 }

public record Pedido(int Id, Estado Estado);
