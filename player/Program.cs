using System;

namespace GamePlayer
{
    /// <summary>
    /// The start: `dotnet run --project player [-- options]`, then one command a line on standard input.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var session = new Session(args);
            string line;
            while (!session.Quit && (line = Console.ReadLine()) != null)
            {
                try { session.Execute(line); }
                catch (Exception e) { Console.WriteLine("! " + e.Message); }
            }
            UnityEngine.PlayerPrefs.Save();
        }
    }
}
