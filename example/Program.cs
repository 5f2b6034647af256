// Exemplo: uma chamada de cada client contra o servidor substituto, com as credenciais de stubs/ApiStubs/appsettings.json.
// Uso: dotnet run --project example -- http://127.0.0.1:5080
using IXTEREN.Integracoes.Clients.ApiHeadInvest;
using IXTEREN.Integracoes.Clients.ApiNovaVidaSMS;
using IXTEREN.Integracoes.Clients.ApiNovaVidaWhatsapp;
using IXTEREN.Integracoes.Models.ApiGuardian;
using IXTEREN.Integracoes.Models.ApiHeadInvest;
using IXTEREN.Integracoes.Models.ApiSolvera;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using OneOf;
using Brarenix = IXTEREN.Integracoes.Clients.ApiBrarenix.ClientFactory;
using Guardian = IXTEREN.Integracoes.Clients.ApiGuardian.ClientFactory;
using Solvera = IXTEREN.Integracoes.Clients.ApiSolvera.ClientFactory;

// Exercises each integration client against the server at the base URL given as first argument,
// with fixed sample credentials and data, printing one line per call. Most results are OneOf
// values that Mostrar prints as either a described success or the error text; HeadInvest returns a
// raw HttpResponseMessage, printed as status and body. The SMS send needs the token from
// GerarTokenAsync, and the Solvera validation needs the decision's DecisionId, so each runs only
// after its earlier call succeeded.
string baseUrl = args[0];

var brarenix = Brarenix.CreateClient(baseUrl, "brarenix-chave-local");
Mostrar("Brarenix CNPJ completo", await brarenix.ConsultarCnpjCompletoAsync("11222333000181"), r => $"{r.CnpjCompleto} {r.RazaoSocial}");
// The root query uses 11222333, the first 8 digits of the full CNPJ queried above.
Mostrar("Brarenix CNPJ raiz", await brarenix.ConsultarCnpjRaizAsync("11222333"), r => $"{r.RazaoSocial}: {r.QuantidadeEstabelecimentos} estabelecimentos, {r.QuantidadeSocios} sócios");

var guardian = Guardian.CreateClient(
    new HttpClient { BaseAddress = new Uri(baseUrl) },
    new Guardian.Options { ClientId = "guardian-cliente-local", ClientSecret = "guardian-segredo-local" },
    NullLogger.Instance);
// Only an employee collateral is sent, with an available margin of 450 against an installment of
// 300; the Collaterals initializer adds to the list the payload type already creates.
var payload = new GuardianPayload
{
    Borrower = new GuardianBorrower { DocumentNumber = "52998224725", Name = "Maria" },
    Contract = new GuardianContract { InstallmentValue = 300m },
    Collaterals = { new GuardianCollateral { CollateralType = "employee", Employee = new GuardianEmployeeCollateral { AvailableMargin = 450m } } }
};
Mostrar("Guardian ruleset", await guardian.ExecutarRulesetAsync("clt-elegibilidade", payload),
    r => $"passed={r.Passed}; " + string.Join(", ", r.Results!.Select(x => $"{x.Rule}={x.Outcome}")));

// The base URL goes in through the options' UrlApi; the HttpClient itself is given no BaseAddress.
var headInvest = new ClientApiHeadInvest(new HttpClient(), Options.Create(new ClientApiHeadInvestConfiguration
{
    UrlApi = baseUrl,
    Username = "headinvest-usuario",
    Password = "headinvest-senha"
}));
var proposta = new PropostaLayout
{
    Documento_sacado = "52998224725",
    Documento_empresa = "11222333000181",
    Dt_inicio_vinculo = new DateTimeOffset(2020, 3, 1, 0, 0, 0, TimeSpan.Zero),
    Dt_nascimento_sacado = new DateTimeOffset(1990, 5, 17, 0, 0, 0, TimeSpan.Zero),
    Dt_nascimento_empresa = new DateTimeOffset(2005, 3, 10, 0, 0, 0, TimeSpan.Zero),
    Sexo = PropostaLayout.PropostaLayoutSexo.F,
    Qtd_parcela = 24,
    Margem_disponivel = 450,
    Vl_parcela = 300,
    Vl_cessao = 5000
};
// Data = { proposta } adds to the list PropostaData already holds, and the response is printed
// whether or not it succeeded.
HttpResponseMessage resposta = await headInvest.FidcOperacaoPropostaPostAsync(new PropostaData { Data = { proposta } });
Console.WriteLine($"HeadInvest proposta: {(int)resposta.StatusCode} {await resposta.Content.ReadAsStringAsync()}");

var sms = NovaVidaSmsClientFactory.Create(baseUrl);
var token = await sms.GerarTokenAsync("novavida-usuario", "novavida-senha", "ixteren");
Mostrar("NovaVida SMS token", token, r => $"expira em {r.ExpiresIn}s");
// IsT0 marks a successful token result; on failure the send is skipped, since it needs
// EffectiveToken from that result.
if (token.IsT0)
    Mostrar("NovaVida SMS envio", await sms.EnviarSmsUnitarioAsync(token.AsT0.EffectiveToken!, "11987654321", "Sua proposta foi aprovada.", 1), r => $"{r.Status} {r.Codigo}: {r.Mensagem}");

var whatsapp = NovaVidaWhatsappClientFactory.Create(baseUrl, "novavida-whatsapp-token-local");
string jpeg = Convert.ToBase64String(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 });
Mostrar("NovaVida WhatsApp", await whatsapp.EnviarWhatsappAsync("11987654321", "Segue o contrato.", "proposta-1", jpeg, "contrato.jpg", "", ""), r => $"{r.Status} {r.Codigo}: {r.Mensagem}");

var solvera = Solvera.CreateClient(baseUrl, "solvera-chave-local", NullLogger.Instance, new Solvera.Options());
var pedido = new AutocontratacaoRequest();
pedido.Data.Key = "1234";
pedido.Data.ProposalData = new SolveraProposalData { DisbursedIssueAmount = 5000, NumberOfInstallments = 24 };
pedido.Data.WorkerData = new SolveraWorkerData { document_number = "52998224725", eligible = true, available_margin_amount = 400 };
var decisao = await solvera.DecidirAutocontratacaoAsync(pedido);
Mostrar("Solvera decisão", decisao, r => $"aprovado={r.Data!.Approved} parcela {r.Data.ValorParcelaMin}-{r.Data.ValorParcelaMax}, decision_id {r.Metadata!.DecisionId}");
// Validation runs only after a successful decision, because it must quote that decision's
// DecisionId together with the same key, 1234.
if (decisao.IsT0)
{
    var validacao = new ValidacaoPagamentoRequest();
    validacao.Data.Key = "1234";
    validacao.Data.DecisionId = decisao.AsT0.Metadata!.DecisionId!;
    validacao.Data.CcbBase64 = Convert.ToBase64String("%PDF-1.7 CCB"u8.ToArray());
    Mostrar("Solvera validação", await solvera.ValidarPagamentoAsync(validacao), r => $"validado={r.Data.Validado}: {r.Data.DescricaoValidacao}");
}

// Match calls the first function for a T result and the second for the error string, so every call
// prints exactly one line starting with its label.
static void Mostrar<T>(string chamada, OneOf<T, string> resultado, Func<T, string> descrever) =>
    Console.WriteLine(resultado.Match(r => $"{chamada}: {descrever(r)}", erro => $"{chamada}, erro: {erro}"));
