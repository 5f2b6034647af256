// Substitui as interfaces de IXTEREN.Logs.Interfaces (biblioteca IXTEREN.Logs, não disponível em registro público).
using IXTEREN.Logs.Models;

namespace IXTEREN.Logs.Interfaces
{
    /// <summary>
    /// Diz se a captura de uma regra está ligada num escopo.
    /// </summary>
    public interface ILogApiRuleStateProvider
    {
        bool IsEnabled(string scope, string ruleKey);
    }

    /// <summary>
    /// Recebe as chamadas capturadas para gravação.
    /// </summary>
    public interface ILogApiEventQueue
    {
        void Enqueue(LogApiOutgoingEvent logEvent);
    }
}
