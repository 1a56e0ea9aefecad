// Stand-in for the institute's sample portal: start with
//   dotnet run --project stubs/Portal -- --urls http://127.0.0.1:5080 --empfang <folder>
Portal.PortalServer.Erstelle(args).Run();
