// Servidor substituto das APIs externas (Brarenix, Guardian, HeadInvest, NovaVida SMS e WhatsApp, Solvera),
// todas numa porta: dotnet run --project stubs/ApiStubs -- --urls http://127.0.0.1:5080
ApiStubs.ApiStubsServer.Build(args).Run();
