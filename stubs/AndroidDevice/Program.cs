// Stand-in for the phone's screen and touch: prints the app's screen and reads one command a line.
using System;

namespace AndroidDevice
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (var device = Device.Start())
            {
                Console.WriteLine(device.Screen);
                Console.Error.WriteLine($"(device folder: {device.DataDir}; commands: tap, type, pick, row, menu, page, marker, date, button, drawer, back, screen, quit)");
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0) continue;
                    if (line == "quit" || line == "exit") break;
                    Console.WriteLine(device.Run(line));
                }
            }
            return 0;
        }
    }
}
