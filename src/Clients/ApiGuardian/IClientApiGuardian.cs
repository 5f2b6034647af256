/*
 * Runs a ruleset, chosen by id, against a payload and yields either the run response or a string.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OneOf;

namespace IXTEREN.Integracoes.Clients.ApiGuardian
{
    public interface IClientApiGuardian
    {
        Task<OneOf<IXTEREN.Integracoes.Models.ApiGuardian.RunResponse, string>> ExecutarRulesetAsync(string rulesetId, IXTEREN.Integracoes.Models.ApiGuardian.GuardianPayload payload);
    }
}
