/*
 * SMS contract: obtain a token from user, password and client, then pass a token to each
 * single-message send; both calls yield the response model or a string.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OneOf;
using Refit;
using IXTEREN.Integracoes.Models.ApiNovaVidaSMS;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace IXTEREN.Integracoes.Clients.ApiNovaVidaSMS
{
    public interface INovaVidaSmsClient
    {
        Task<OneOf<TokenResponse, string>> GerarTokenAsync(string usuario, string senha, string cliente);
        Task<OneOf<EnvioSmsUnitarioResponse, string>> EnviarSmsUnitarioAsync(string token, string telefone, string mensagem, int idCategoria);
    }
}
