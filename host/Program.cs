// The start: runs the game and reads one command a line from standard input (see GameHost),
// printing each answer on standard output, until "quit" or the end of input.
using System;

GameHost host = new GameHost();
host.Start();
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.Trim().Length == 0)
    {
        continue;
    }
    try
    {
        string answer = host.Execute(line);
        if (answer.Length > 0)
        {
            Console.WriteLine(answer);
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
        Console.Error.WriteLine(e);
    }
}
