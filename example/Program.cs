using System;
using t38modemConfig;

namespace Example
{
    class Program
    {
        static void Main(string[] args)
        {
            // With no argument the serial is empty.
            string serial = args.Length > 0 ? args[0] : "";
            string url = Environment.GetEnvironmentVariable("CHECK_SERIAL_URL");
            if (url != null)
            {
                utility.urlCheckSerial = url;
            }
            Console.WriteLine("demo: " + utility.isDemo());
            Console.WriteLine("trial days left: " + utility.ggDemo());
            Console.WriteLine("processor id: " + utility.getID());
            Console.WriteLine("key: " + utility.getKey(serial));
            if (args.Length > 1)
            {
                Console.WriteLine("key valid: " + utility.verifyKey(serial, args[1]));
            }
            string response, description;
            bool valid = utility.verifySerialOnline(serial, out response, out description);
            Console.WriteLine("serial valid online: " + valid + " (" + response + ") " + description);
        }
    }
}
