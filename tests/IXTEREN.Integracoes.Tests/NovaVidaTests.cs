/*
 * Tests the NovaVida SMS and WhatsApp clients against the ApiStubs server. SMS needs two calls in
 * order: GerarTokenAsync with the configured user, password and client, then
 * EnviarSmsUnitarioAsync with the token's EffectiveToken. WhatsApp is created with a fixed
 * configured token and sends text with an optional base64 attachment, whose mimetype may be passed
 * or left empty. Client-side argument checks throw ArgumentException, while server refusals come
 * back as the T1 error text.
 */
using System;
using System.Threading.Tasks;
using IXTEREN.Integracoes.Clients.ApiNovaVidaSMS;
using IXTEREN.Integracoes.Clients.ApiNovaVidaWhatsapp;
using Xunit;

namespace IXTEREN.Integracoes.Tests;

[Collection(ApiStubsCollection.Name)]
public class NovaVidaTests
{
    /// <summary>
    /// Short base64 contents used as attachments in the WhatsApp cases; only their names tell the
    /// tests apart.
    /// </summary>
    private static readonly string Jpeg = Convert.ToBase64String(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10 });
    private static readonly string Png = Convert.ToBase64String(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A });

    private readonly ApiStubsFixture _stubs;

    public NovaVidaTests(ApiStubsFixture stubs) => _stubs = stubs;

    /// <summary>
    /// A new WhatsApp client per call, authenticated with the NovaVidaWhatsapp:Token setting.
    /// </summary>
    private INovaVidaWhatsappClient Whatsapp() =>
        NovaVidaWhatsappClientFactory.Create(_stubs.BaseUrl, _stubs.Settings["NovaVidaWhatsapp:Token"]!);

    [Fact]
    public async Task Sms_gera_token_e_envia_com_ele()
    {
        INovaVidaSmsClient client = NovaVidaSmsClientFactory.Create(_stubs.BaseUrl);

        var token = await client.GerarTokenAsync(
            _stubs.Settings["NovaVidaSms:Usuario"]!, _stubs.Settings["NovaVidaSms:Senha"]!, _stubs.Settings["NovaVidaSms:Cliente"]!);
        // The token must be obtained before sending; on failure its T1 text is the assertion
        // message.
        Assert.True(token.IsT0, token.IsT1 ? token.AsT1 : null);

        var envio = await client.EnviarSmsUnitarioAsync(token.AsT0.EffectiveToken!, "11987654321", "Sua proposta foi aprovada.", 1);

        Assert.True(envio.IsT0, envio.IsT1 ? envio.AsT1 : null);
        Assert.Equal("enviado", envio.AsT0.Status);
        Assert.Contains("11987654321", envio.AsT0.Mensagem);
        Assert.False(string.IsNullOrEmpty(envio.AsT0.Codigo));
    }

    [Fact]
    public async Task Sms_argumento_em_branco_e_falhas_do_servidor()
    {
        INovaVidaSmsClient client = NovaVidaSmsClientFactory.Create(_stubs.BaseUrl);

        // A blank token is refused before any request, with an ArgumentException whose message
        // starts with the SMS failure text.
        var semToken = await Assert.ThrowsAsync<ArgumentException>(() => client.EnviarSmsUnitarioAsync(" ", "11987654321", "Oi", 1));
        Assert.StartsWith("Não foi possivel enviar o SMS", semToken.Message);

        var senhaErrada = await client.GerarTokenAsync(_stubs.Settings["NovaVidaSms:Usuario"]!, "senha-errada", _stubs.Settings["NovaVidaSms:Cliente"]!);
        // A wrong password is not an exception: the server's refusal text is returned as T1.
        Assert.Equal("Usuário, senha ou cliente inválidos.", senhaErrada.AsT1);

        var tokenDesconhecido = await client.EnviarSmsUnitarioAsync("token-desconhecido", "11987654321", "Oi", 1);
        Assert.Equal("Token inválido ou expirado.", tokenDesconhecido.AsT1);
    }

    [Fact]
    public async Task Whatsapp_envia_com_mimetype_inferido_do_nome_jpg()
    {
        // With an empty mimetype and a .jpg file name, the send is expected to succeed.
        var result = await Whatsapp().EnviarWhatsappAsync("11987654321", "Segue o contrato.", "proposta-1", Jpeg, "contrato.jpg", "", "");

        Assert.True(result.IsT0, result.IsT1 ? result.AsT1 : null);
        Assert.Equal("enviado", result.AsT0.Status);
        Assert.Contains("11987654321", result.AsT0.Mensagem);
    }

    [Fact]
    public async Task Whatsapp_envia_so_texto_sem_anexo()
    {
        // Empty attachment, file name and mimetype arguments send text only.
        var result = await Whatsapp().EnviarWhatsappAsync("11987654321", "Sua proposta foi aprovada.", "proposta-2", "", "", "", "");

        Assert.True(result.IsT0, result.IsT1 ? result.AsT1 : null);
        Assert.Equal("enviado", result.AsT0.Status);
    }

    [Fact]
    public async Task Whatsapp_recusa_png_sem_mimetype_e_devolve_o_detail_do_400()
    {
        // A .png name with no mimetype throws on the client side; the next call passes image/jpeg
        // explicitly with the Png contents, so the refusal comes from the server and its 400
        // detail is returned as T1.
        await Assert.ThrowsAsync<ArgumentException>(() =>
            Whatsapp().EnviarWhatsappAsync("11987654321", "Oi", "proposta-1", Png, "contrato.png", "", ""));

        var result = await Whatsapp().EnviarWhatsappAsync("11987654321", "Oi", "proposta-1", Png, "contrato.jpg", "image/jpeg", "");

        Assert.Equal("O arquivo deve ser uma imagem JPEG em base64 com mimetype image/jpeg.", result.AsT1);
    }
}
