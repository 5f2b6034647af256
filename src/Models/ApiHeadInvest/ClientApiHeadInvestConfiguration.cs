/*
 * Holds a base URL plus a username and password as plain settings.
 */
namespace IXTEREN.Integracoes.Models.ApiHeadInvest
{
    public class ClientApiHeadInvestConfiguration
    {
        public string UrlApi { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
