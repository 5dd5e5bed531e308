// The console phone: starts the app with a data folder and reads commands until "quit".
using System;

namespace Phone
{
    static class Program
    {
        static void Main(string[] args)
        {
            string data = args.Length > 0 ? args[0] : "phone-data";
            using (var phone = new Phone(data))
            {
                Console.WriteLine("Stand-in phone, data folder " + phone.DataDirectory + ". Type help for the commands.");
                Console.Write(phone.Start());
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (line.Trim().Length == 0) continue;
                    Console.Write(phone.Do(line));
                }
            }
        }
    }
}
