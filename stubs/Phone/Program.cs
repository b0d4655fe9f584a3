// Stand-in for the phone: runs the app and reads typed commands (tap <text>, back, screen, quit).
var phone = Phone.Phone.Start(Console.WriteLine);
Console.WriteLine(phone.Screen());
while (Console.ReadLine() is { } line)
{
    line = line.Trim();
    try
    {
        if (phone.IsAsking) phone.Answer(line);
        else if (line == "quit") break;
        else if (line.StartsWith("tap ")) phone.Tap(line[4..].Trim());
        else if (line == "back") phone.Back();
        else if (line != "screen") { Console.WriteLine("Kommandoer: tap <tekst>, back, screen, quit"); continue; }
    }
    catch (ArgumentException e)
    {
        Console.WriteLine(e.Message);
        continue;
    }
    Console.WriteLine(phone.Screen());
}
