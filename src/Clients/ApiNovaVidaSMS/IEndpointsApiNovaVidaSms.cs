/*
 * Refit routes for the SMS service: the token call sends only a body, while the unit send also
 * needs an Authorization header.
 */
using System.Threading.Tasks;
using IXTEREN.Integracoes.Models.ApiNovaVidaSMS;
using Refit;

namespace IXTEREN.Integracoes.Clients.ApiNovaVidaSMS
{
    public interface IEndpointsApiNovaVidaSms
    {
        [Post("/api/sms/v2/GerarToken")]
        Task<ApiResponse<TokenResponse>> GerarTokenAsync([Body] GerarTokenRequest payload);

        /// <summary>
        /// The authorization string is sent exactly as given, so the caller must supply any scheme
        /// prefix it needs.
        /// </summary>
        [Post("/api/sms/v2/EnvioSmsUnitario")]
        Task<ApiResponse<EnvioSmsUnitarioResponse>> EnviarSmsUnitarioAsync([Header("Authorization")] string authorization, [Body] EnvioSmsUnitarioRequest payload);
    }
}
