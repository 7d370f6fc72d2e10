// The stand-in phone's start: `dotnet run --project stubs/Phone -- BACKEND_URL`, then one command
// a line on standard input.
using System;

namespace Phone
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var phone = new Phone(args.Length > 0 ? args[0] : null);
            Console.Write(phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                Console.Write(phone.Run(line));
        }
    }
}
