// Stand-in for the app's web service (feature toggles and the card endpoints) and for ID-porten, which can't be
// reached here. Usage: dotnet run -- <data file> --urls http://127.0.0.1:5080
MinGjenvinningService.Service.Create(args[0], args.Skip(1).ToArray()).Run();
