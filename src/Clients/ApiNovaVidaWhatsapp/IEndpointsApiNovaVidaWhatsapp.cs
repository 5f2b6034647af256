/*
 * Refit route for one WhatsApp send: a POST with the request model as its body and an
 * Authorization header passed verbatim per call.
 */
using System.Threading.Tasks;
using IXTEREN.Integracoes.Models.ApiNovaVidaWhatsapp;
using Refit;

namespace IXTEREN.Integracoes.Clients.ApiNovaVidaWhatsapp
{
    public interface IEndpointsApiNovaVidaWhatsapp
    {
        [Post("/api/v1/whatsapp/send")]
        Task<ApiResponse<WhatsappSendResponse>> EnviarWhatsappAsync([Header("Authorization")] string authorization, [Body] WhatsappSendRequest payload);
    }
}
