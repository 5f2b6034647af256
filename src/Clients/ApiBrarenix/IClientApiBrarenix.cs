/*
 * Declares the CNPJ lookup contract, full and by root; each call yields either the typed response
 * model or a string instead.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OneOf;

namespace IXTEREN.Integracoes.Clients.ApiBrarenix
{
    public interface IClientApiBrarenix
    {
        Task<OneOf<IXTEREN.Integracoes.Models.ApiBrarenix.CnpjCompletoResponse, string>> ConsultarCnpjCompletoAsync(string cnpj);
        Task<OneOf<IXTEREN.Integracoes.Models.ApiBrarenix.CnpjRaizResponse, string>> ConsultarCnpjRaizAsync(string cnpj);
    }
}
