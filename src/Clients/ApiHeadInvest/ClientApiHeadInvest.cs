/*
 * Sends a proposal to HeadInvest. Each call logs in at auth/login with the configured username and
 * password, reads access_token from the login JSON and sets it as the Bearer header on the shared
 * HttpClient. It then posts the Newtonsoft-serialized PropostaData to fidc/operacao/proposta. A
 * failed login returns the login response itself, and no proposal is sent.
 */
using IXTEREN.Integracoes.Models.ApiHeadInvest;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace IXTEREN.Integracoes.Clients.ApiHeadInvest;

public class ClientApiHeadInvest : IClientApiHeadInvest
{
    private readonly HttpClient _httpClient;

    public string UrlApi { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }

    public ClientApiHeadInvest(HttpClient httpClient, IOptions<ClientApiHeadInvestConfiguration> options)
    {
        ClientApiHeadInvestConfiguration value = options.Value;
        UrlApi = value.UrlApi;
        Username = value.Username;
        Password = value.Password;
        _httpClient = httpClient;
    }

    public async Task<HttpResponseMessage> FidcOperacaoPropostaPostAsync(PropostaData propostaData)
    {
        Uri baseAddress = new(UrlApi);
        // BaseAddress is assigned only when it differs, because HttpClient refuses changes to it
        // once requests have been sent; Uri compares by value here.
        if (_httpClient.BaseAddress != baseAddress)
            _httpClient.BaseAddress = baseAddress;

        var loginData = new
        {
            username = Username,
            password = Password
        };


        HttpResponseMessage loginResponse = await _httpClient.PostAsJsonAsync("auth/login", loginData);
        if (!loginResponse.IsSuccessStatusCode)
            return loginResponse;

        string json = await loginResponse.Content.ReadAsStringAsync();
        loginResponse.Dispose();
        Dictionary<string, string>? tokenResponse = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
        // A login body without access_token throws KeyNotFoundException here.
        string jwtToken = tokenResponse!["access_token"];


        // This header stays on the HttpClient and goes with every later request it sends,
        // including the next login.
        _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", jwtToken);


        return await _httpClient.PostAsync("fidc/operacao/proposta", new StringContent(JsonConvert.SerializeObject(propostaData), System.Text.Encoding.UTF8, "application/json"));

    }
}
