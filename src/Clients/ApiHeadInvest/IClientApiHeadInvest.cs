/*
 * Posts proposal data and returns the raw HttpResponseMessage, so callers check status and read
 * the body.
 */
using System.Net.Http;
using System.Threading.Tasks;
using IXTEREN.Integracoes.Models.ApiHeadInvest;

namespace IXTEREN.Integracoes.Clients.ApiHeadInvest
{
    public interface IClientApiHeadInvest
    {
        Task<HttpResponseMessage> FidcOperacaoPropostaPostAsync(PropostaData propostaData);
    }
}
