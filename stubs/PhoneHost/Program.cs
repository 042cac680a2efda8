// The phone's start: loads the device profile (this folder's device.profile, or the one named on the command line), launches the app and reads the user's commands, one a line.
using System;
using System.IO;

namespace PhoneHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var phone = new Phone(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "device.profile"));
            Console.WriteLine(phone.Start());
            string line;
            while (phone.Running && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                    continue;
                Console.WriteLine("> " + line.Trim());
                Console.WriteLine(phone.Do(line));
            }
            if (phone.Running)
                Console.WriteLine(phone.Close());
            return 0;
        }
    }
}
