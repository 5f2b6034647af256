using System.Threading;
using System.Threading.Tasks;
using IXTEREN.Integracoes.Models.ApiGuardian;
using Refit;

namespace IXTEREN.Integracoes.Clients.ApiGuardian
{
    public interface IEndpointsApiGuardian
    {
        /// <summary>
        /// The token request carries its own Authorization header, separate from the bearer used on
        /// the ruleset call; a null value leaves it to the HttpClient's default Authorization.
        /// </summary>
        [Post("/auth/api/v1/login/access-token/")]
        Task<ApiResponse<TokenResponse>> GetTokenAsync(
            [Body] TokenRequest payload,
            [Header("Authorization")] string? authorization,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Callers must pass a complete Authorization value, typically one built from the token
        /// obtained above.
        /// </summary>
        [Post("/eligibility/api/v1/rulesets/{ruleset_id}/run")]
        Task<ApiResponse<RunResponse>> ExecutarRulesetAsync(
            [Header("Authorization")] string authorization,
            [AliasAs("ruleset_id")] string rulesetId,
            [Body] GuardianPayload payload);
    }
}
