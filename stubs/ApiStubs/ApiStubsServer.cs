// Montagem do servidor substituto e o que as rotas das APIs têm em comum (tokens emitidos, corpo de erro).
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace ApiStubs;

public static class ApiStubsServer
{
    /// <summary>
    /// Cria o servidor com as rotas de todas as APIs; chaves e dados vêm de appsettings.json e Data/ ao lado do executável.
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ContentRootPath = AppContext.BaseDirectory
        });
        WebApplication app = builder.Build();

        BrarenixRoutes.Map(app);
        GuardianRoutes.Map(app);
        HeadInvestRoutes.Map(app);
        NovaVidaSmsRoutes.Map(app);
        NovaVidaWhatsappRoutes.Map(app);
        SolveraRoutes.Map(app);

        return app;
    }

    /// <summary>
    /// Corpo de erro no formato que os clients leem: {"detail": ...}.
    /// </summary>
    public static IResult Detail(int statusCode, object detail) => Results.Json(new { detail }, statusCode: statusCode);

    /// <summary>
    /// O texto de um valor JSON, ou null quando não é texto.
    /// </summary>
    public static string? Texto(JsonNode? node) => node is JsonValue value && value.TryGetValue(out string? texto) ? texto : null;

    /// <summary>
    /// O número de um valor JSON, ou null quando não é número.
    /// </summary>
    public static double? Numero(JsonNode? node) => node is JsonValue value && value.TryGetValue(out double numero) ? numero : null;

    /// <summary>
    /// Se o texto é base64 válido e o conteúdo decodificado começa com os bytes dados.
    /// </summary>
    public static bool Base64ComecaCom(string? base64, ReadOnlySpan<byte> inicio)
    {
        try
        {
            return Convert.FromBase64String(base64 ?? string.Empty).AsSpan().StartsWith(inicio);
        }
        catch (FormatException)
        {
            return false;
        }
    }

    public static bool IsDigits([NotNullWhen(true)] string? value, int minLength, int maxLength) =>
        value is not null && value.Length >= minLength && value.Length <= maxLength && value.All(char.IsAsciiDigit);

    /// <summary>
    /// CPF (11 dígitos) ou CNPJ (14 dígitos) com os dígitos verificadores corretos.
    /// </summary>
    public static bool DocumentoValido(string? documento, int tamanho) =>
        IsDigits(documento, tamanho, tamanho)
        && documento.Distinct().Count() > 1
        && DigitosVerificadores(documento[..^2]) == documento[^2..];

    /// <summary>
    /// Os dois dígitos verificadores (módulo 11) do corpo de um CPF (9 dígitos) ou CNPJ (12 dígitos).
    /// </summary>
    public static string DigitosVerificadores(string corpo)
    {
        // CPF: pesos crescentes a partir de 2; CNPJ: pesos de 2 a 9 em ciclo, da direita para a esquerda.
        int ciclo = corpo.Length == 9 ? 10 : 8;
        string numero = corpo;
        for (int vez = 0; vez < 2; vez++)
        {
            int soma = 0;
            for (int i = 0; i < numero.Length; i++)
                soma += (numero[numero.Length - 1 - i] - '0') * (2 + i % ciclo);

            int resto = soma % 11;
            numero += resto < 2 ? "0" : (11 - resto).ToString();
        }

        return numero[^2..];
    }
}

/// <summary>
/// Tokens emitidos por uma API; só um token daqui é aceito no "Bearer" dessa API.
/// </summary>
public sealed class IssuedTokens
{
    private readonly ConcurrentDictionary<string, bool> _tokens = new();

    public string Issue()
    {
        string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
        _tokens[token] = true;
        return token;
    }

    public bool IsBearer(string? authorization) =>
        authorization is not null
        && authorization.StartsWith("Bearer ", StringComparison.Ordinal)
        && _tokens.ContainsKey(authorization["Bearer ".Length..]);
}
