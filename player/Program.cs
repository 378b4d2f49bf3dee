using System;
using UnityEngine;

/// <summary>
/// Starts the game at "Loading" and reads commands, one a line: tap PATH, down PATH, move PATH,
/// up, wait SECONDS, show. PATH is what GameObject.Find takes; DX DY after it shift the point in
/// world units.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Player.Boot();
        Host.LoadScene("Loading");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                Player.Command(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
        }
        return Host.Errors.Count == 0 ? 0 : 1;
    }
}
