// Stands in for the phone: the device that starts the app's Android head, runs its main loop, shows
// its screen as text and turns typed commands into a user's taps, typing and the world's events.
//
//   dotnet run --project stubs/Phone -- --server http://127.0.0.1:5080 --data DIR
//
// Standard output carries the screens, each ended by the prompt "> "; the device log (what the app
// writes to the console, logcat) goes to standard error.
using System;
using System.IO;
using System.Text;

namespace Phone
{
    static class Program
    {
        static int Main(string[] args)
        {
            string server = null, data = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--server": server = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                }
            }
            if (server == null || data == null)
            {
                Console.Error.WriteLine("usage: Phone --server URL --data DIR");
                return 2;
            }

            // The device's storage: the app's Personal/MyDocuments folders and preference files live under HOME.
            data = Directory.CreateDirectory(data).FullName;
            Environment.SetEnvironmentVariable("HOME", data);
            // .NET gives Personal/MyDocuments as HOME/Documents, and Templates as HOME/Templates, only once they exist.
            Directory.CreateDirectory(Path.Combine(data, "Documents"));
            Directory.CreateDirectory(Path.Combine(data, "Templates"));

            var screen = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true };
            Console.SetOut(Console.Error);

            // Before App is touched: its static initialisers and constructor already call the server.
            Addresses.PointAt(server);

            var device = new Device(server, data, screen);
            return device.Run(Console.In);
        }
    }
}
