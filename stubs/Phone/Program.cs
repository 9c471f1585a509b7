// The phone stand-in's console: `dotnet run --project stubs/Phone -- <data folder>`, then typed commands.
// The app runs in a process of its own (PhoneProcess), started as `Phone --app <data folder> [--offline]`.
using System;

namespace SyneTro.Phone
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Phone <data folder>");
                return 2;
            }
            if (args[0] == "--app" && args.Length > 1)
                return PhoneProcess.Serve(args[1], args.Length > 2 && args[2] == "--offline");
            var phone = new PhoneProcess(args[0]);
            phone.Shown += line => Console.WriteLine("[phone] " + line);
            phone.Start();
            Console.WriteLine(phone.Screen());
            string command;
            while ((command = Console.ReadLine()) != null)
            {
                if (command.Trim() == "quit")
                    break;
                Console.WriteLine(phone.Execute(command));
            }
            phone.Stop();
            return 0;
        }
    }
}
