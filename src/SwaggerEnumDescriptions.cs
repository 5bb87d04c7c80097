using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace NorleZo.Services.Shared;

/// <summary>
/// Amplía la documentación de Swashbuckle para listar cada valor numérico válido
/// y su nombre en las propiedades o parámetros que son <see cref="Enum"/>.
/// </summary>
public static class SwaggerEnumDescriptions
{
    /// <summary>
    /// Registra los filtros de esquema y operación en <paramref name="c"/>.
    /// </summary>
    /// <param name="c">Opciones de Swagger generadas por Swashbuckle.</param>
    public static void Add(SwaggerGenOptions c)
    {
        // Both filters are needed: the schema filter covers enum schemas, and the operation filter
        // covers operation parameters.
        c.SchemaFilter<EnumDescriptionSchemaFilter>();
        c.OperationFilter<EnumDescriptionOperationFilter>();
    }

    /// <summary>
    /// Filtro de esquemas OpenAPI que anexa a la descripción del esquema la lista de miembros del enum.
    /// </summary>
    private class EnumDescriptionSchemaFilter : ISchemaFilter
    {
        /// <inheritdoc />
        public void Apply(OpenApiSchema schema, SchemaFilterContext context)
        {
            // Only enum types are changed; every other schema passes through as is.
            if (context.Type.IsEnum)
            {
                schema.Description = _AddEnumDescription(schema.Description, context.Type);
            }
        }
    }

    /// <summary>
    /// Filtro de operaciones que aplica la misma lógica a los parámetros de la operación.
    /// </summary>
    private class EnumDescriptionOperationFilter : IOperationFilter
    {
        /// <inheritdoc />
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            // Operations without parameters have nothing to extend.
            if (operation.Parameters == null) return;

            foreach (var parameter in operation.Parameters)
            {
                // Parameters are matched by name ignoring case, and the first match wins. A
                // parameter with no matching API description is left untouched.
                var paramDescription = context.ApiDescription.ParameterDescriptions.FirstOrDefault(p => p.Name.Equals(parameter.Name, StringComparison.OrdinalIgnoreCase));

                if (paramDescription != null && paramDescription.Type.IsEnum)
                {
                    parameter.Description = _AddEnumDescription(parameter.Description, paramDescription.Type);
                }
            }
        }
    }

    /// <summary>
    /// Añade los pares <c>[valor] = Nombre</c> de cada miembro de <paramref name="enumType"/> a la descripción existente.
    /// </summary>
    /// <param name="existingDescription">Descripción ya definida o nula.</param>
    /// <param name="enumType">Tipo enum afectado.</param>
    /// <returns>Descripción extendida o la original sin cambios si no hay información adicional.</returns>
    private static string? _AddEnumDescription(string? existingDescription, Type enumType)
    {
        var enumDescription = _GetEnumDescription(enumType);

        // An enum with no members produces an empty list, so the original description, possibly
        // null, is returned unchanged.
        if (string.IsNullOrEmpty(enumDescription))
        {
            return existingDescription;
        }

        if (!string.IsNullOrEmpty(existingDescription))
        {
            // An existing description keeps its text and gets the list in parentheses, e.g.
            // "Estado ([0] = A, [5] = B)".
            return existingDescription + " (" + enumDescription + ")";
        }

        return enumDescription;
    }

    /// <summary>
    /// Construye la lista de pares numérico = nombre para todos los valores del enum.
    /// </summary>
    /// <param name="t">Tipo enum.</param>
    /// <returns>Cadena separada por comas con el formato <c>[n] = Nombre</c>.</returns>
    private static string _GetEnumDescription(Type t)
    {
        // Convert.ToInt64 gives each member's underlying number and the interpolated {v} gives its
        // name, so an enum { A = 0, B = 5 } yields "[0] = A, [5] = B".
        var pairs = Enum.GetValues(t).Cast<object>()
                        .Select(v => $"[{Convert.ToInt64(v)}] = {v}")
                        .ToList();

        return string.Join(", ", pairs);
    }
}
