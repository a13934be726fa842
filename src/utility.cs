/*
 * Tracks a trial or licence state. It reads a registry flag for demo mode and counts the trial
 * days left from a marker file's creation time. It builds and checks keys that tie a serial to the
 * first processor ID reported by WMI. getKey turns each serial character plus the matching ID
 * character into a three-digit number, and verifyKey reverses that through splitKey.
 * verifySerialOnline sends the serial to a web service and reads the reply's XML.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;

namespace t38modemConfig
{
    class utility
    {
        public static string keyRegistry = @"HKEY_LOCAL_MACHINE\SOFTWARE\Galrinia\T38 modem";
        public static string verification = "verification";
        public static string serial = "serial";
        public static string urlCheckSerial = "https://www.galrinia.it:444/check_serial.php?serial_number=";

        public static string getTestFile()
        {
            return Environment.SystemDirectory + "\\t38modem.txt";
            
        }
        public static bool isDemo()
        {
            // GetValue returns the default "1" when the key exists but the value is absent, and
            // null when the key itself is missing; both count as demo.
            string isDemo= (string)Microsoft.Win32.Registry.GetValue(keyRegistry, verification, "1");
           
            if (isDemo == null)
            {
                return true;
            }
            else if (isDemo == "1")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Trial days left out of 15, counted in whole days since the test file was created:
        /// created 4.5 days ago gives 15 - 4 = 11, and the result goes negative after expiry. Any
        /// exception yields the full 15.
        /// </summary>
        public static int ggDemo()
        {
            DateTime myCreationTime;
            int expire;
            try
            {
           myCreationTime = System.IO.File.GetCreationTime(getTestFile());
            expire = 15 - (int)(System.DateTime.Now - myCreationTime).TotalDays;
            }
            catch
            {
                expire = 15;
            }
            return expire;
            
        }
        /// <summary>
        /// Uses only the first Win32_Processor instance; an empty collection or any WMI failure
        /// gives an empty string.
        /// </summary>
        public static string getID()
        {
            string Id = string.Empty;
            try
            {

                ManagementClass mc = new ManagementClass("win32_processor");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    Id = mo.Properties["processorID"].Value.ToString();
                    break;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }

            return Id;
        }
        /// <summary>
        /// Example: serial char 'A' (65) plus ID char '0' (48) gives "113". Serial positions past
        /// the end of the ID are paired with 'x' (120).
        /// </summary>
        public static string getKey(string serial)
        {
            string key = "";
            string id = getID();
            int j =0;
            int len = id.Length;

            foreach (char i in serial)
            {
                char val = 'x';
                if (j < len )
                {
                    val = id.ElementAt(j);
                }
                // Adding two chars gives an int, and "D3" zero-pads it to three digits so splitKey
                // can cut fixed-width groups.
                key += (i + val).ToString("D3");
                j++;
            }
            return key;
        }

        public static bool verifySerialOnline(string serial, out string response, out string description)
        {
            // An empty serial means the user keeps the trial, so no request is sent.
            if(serial=="")
            {
                response = "";
                description = "Thank you,\ncontinue to trial product!";
                return true;
            }
            try
            {
                string url = urlCheckSerial+serial;
                WebClient wC = new WebClient();
                wC.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
                Stream responseStream = wC.OpenRead(url);

                // Open the stream using a StreamReader for easy access.
                StreamReader reader = new StreamReader(responseStream);
                // Read the content.
                string responseFromServer = reader.ReadToEnd();
                // Close the response.
                responseStream.Close();
                reader.Close();


                // The reply must have a root with "response" and "description" children; a parse
                // failure or a missing element falls into the catch below.
                XDocument xmlDoc = XDocument.Parse(responseFromServer);
                response = xmlDoc.Root.Element("response").Value;
                description = xmlDoc.Root.Element("description").Value;
                if (response != "ok")
                {
                     return false;
                }
                return true;



            }
            catch (Exception)
            {
                response = "error";
                description = "general error, is internet connection online?\n verify internet connection and try again";
                return false;
            }
        }
        /// <summary>
        /// Group j minus serial char j must equal ID char j, or 'x' past the ID's end: "113" - 'A'
        /// = 48 = '0'. Extra groups are ignored; fewer groups than serial chars make vals[j] throw.
        /// </summary>
        public static bool verifyKey(string serial, string key)
        {
            if (serial == null | key == null)
            {
                return false;
            }
                string id = getID();
            int lenId = id.Length;
            int j = 0;
            string[] vals = splitKey(key);
            foreach (char i in serial)
            {
                 
                char id_val = 'x'; 

                int sub = Int32.Parse(vals[j]) - i;
                if (j < lenId)
                {
                    id_val = id.ElementAt(j);
                }
                if (id_val != sub)
                {
                    return false;
                }
                j++;
            }
            return true;
        }
        /// <summary>
        /// Inserts a space before every third character and then splits, so "113120" becomes
        /// ["113","120"]. A trailing short group stays as its own element.
        /// </summary>
        public static string[] splitKey (string input)
        {
            var output = "";
            for (int i = 0; i < input.Length; i++)
            {
                if (i % 3 == 0 && i != 0)
                {
                    output += " ";
                }

                output += input[i];
            }

            return output.Split(' ');
        }



    }
}
