// Starts the back end's stand-in: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
ClubServer.Create(args).Run();
