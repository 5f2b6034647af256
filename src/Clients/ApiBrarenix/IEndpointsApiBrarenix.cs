/*
 * Refit routes for the CNPJ lookups: each is a GET with the cnpj argument placed in the path, and
 * ApiResponse carries status and error details instead of throwing.
 */
using System.Threading.Tasks;
using IXTEREN.Integracoes.Models.ApiBrarenix;
using Refit;

namespace IXTEREN.Integracoes.Clients.ApiBrarenix
{
    public interface IEndpointsApiBrarenix
    {
        [Get("/consulta/{cnpj}")]
        Task<ApiResponse<CnpjCompletoResponse>> ConsultarCnpjCompletoAsync([AliasAs("cnpj")] string cnpj);

        [Get("/consulta/raiz/{cnpj}")]
        Task<ApiResponse<CnpjRaizResponse>> ConsultarCnpjRaizAsync([AliasAs("cnpj")] string cnpj);
    }
}
