/*
 * Builds Refit proxies for the Guardian endpoints over an HttpClient the caller supplies, so base
 * address, handlers and certificate policy are set outside this factory. Create logs the client's
 * base address and attaches a System.Text.Json serializer. CreateClient wraps that proxy in
 * ClientApiGuardian together with the given Options.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Refit;

namespace IXTEREN.Integracoes.Clients.ApiGuardian
{
    public static class ClientFactory
    {
        public sealed class Options
        {
            public string BaseUrl { get; set; } = string.Empty;

            public string ClientId { get; set; } = string.Empty;

            public string ClientSecret { get; set; } = string.Empty;

            public string Scope { get; set; } = string.Empty;

            public bool IgnoreServerCertificateErrors { get; set; }
        }

        public static IEndpointsApiGuardian Create(HttpClient httpClient)
        {
            return Create(httpClient, NullLoggerFactory.Instance.CreateLogger(nameof(ClientFactory)));
        }

        public static IEndpointsApiGuardian Create(HttpClient httpClient, ILogger logger)
        {
            if (httpClient == null)
                throw new ArgumentNullException(nameof(httpClient));

            // A null logger is replaced so the log call below can run without a check.
            if (logger == null)
                logger = NullLogger.Instance;

            logger.LogInformation("ApiGuardian client criado para {BaseUrl}",
                                  httpClient.BaseAddress);

            // Null properties are left out of serialized request bodies rather than written as
            // JSON null.
            var refitSettings = new RefitSettings
            {
                ContentSerializer = new SystemTextJsonContentSerializer(new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
                })
            };

            return RestService.For<IEndpointsApiGuardian>(httpClient, refitSettings);
        }

        public static IClientApiGuardian CreateClient(HttpClient httpClient)
        {
            // Passes a fresh Options with default values for every setting.
            return CreateClient(
                httpClient,
                new Options(),
                NullLoggerFactory.Instance.CreateLogger(nameof(ClientFactory)));
        }

        public static IClientApiGuardian CreateClient(
            HttpClient httpClient,
            Options options,
            ILogger logger)
        {
            var endpoints = Create(httpClient, logger);
            // The supplied logger is used only while building the proxy; the wrapper gets a null
            // logger.
            return new ClientApiGuardian(endpoints, options, NullLogger<ClientApiGuardian>.Instance);
        }
    }
}
