/*
 * Sends one WhatsApp message whose attachment is given as base64 content plus file name and MIME
 * type; yields the send response or a string, and takes no token argument.
 */
using System.Threading.Tasks;
using IXTEREN.Integracoes.Models.ApiNovaVidaWhatsapp;
using Microsoft.Extensions.Logging;
using OneOf;
using Refit;

namespace IXTEREN.Integracoes.Clients.ApiNovaVidaWhatsapp
{
    public interface INovaVidaWhatsappClient
    {
        Task<OneOf<WhatsappSendResponse, string>> EnviarWhatsappAsync(
            string telefone,
            string mensagem,
            string idCustom,
            string base64,
            string originalname,
            string mimetype,
            string centrocusto);
    }
}
