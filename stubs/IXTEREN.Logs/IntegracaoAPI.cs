// Substitui o enum IntegracaoAPI da biblioteca IXTEREN.Clientes (não disponível em registro público).
namespace IXTEREN.Clientes
{
    /// <summary>
    /// Integrações externas às quais uma regra de log pode se aplicar.
    /// </summary>
    public enum IntegracaoAPI
    {
        Solvera
    }
}
