/*
 * Main walks through a series of small demos of the common library and prints each result. It
 * builds a Guid from sixteen bytes and XORs it with itself, then creates a Counter singleton
 * twice. It round-trips a Point through an XML string. It writes and reads appSettings and
 * connectionStrings in the .config beside an empty executable in a fresh temp folder, and does the
 * same for a protected password there. Both executables are removed only after every read of them
 * is done. A Win32_Processor instance must be added to the in-memory WMI table before
 * GetHardwareInfo can find its ProcessorId.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Text;
using IXRARIO.Platform.Common;

namespace Example
{
    /// <summary>
    /// A caller's own singleton: its static constructor adds the handler that creates it.
    /// </summary>
    public class Counter : Singleton<Counter, int, Counter>
    {
        /// <summary>
        /// Set by the Initialize handler from the argument of the CreateInstance call that created
        /// the instance.
        /// </summary>
        public int Start;

        static Counter()
        {
            // The handler gets the instance slot by ref and must assign it. The SingletonTests
            // expect Created to stay false when the slot is left null.
            Initialize += (ref Singleton<Counter> instance, int start) => { instance = new Counter() { Start = start }; };
        }

        /// <summary>
        /// Returning this makes Instance yield the Counter itself, since the last type argument is
        /// the type Instance returns.
        /// </summary>
        protected override Counter GetInstance()
        {
            return this;
        }
    }

    public class Point
    {
        public int X;
        public int Y;
    }

    public static class Program
    {
        public static void Main()
        {
            // ToGuid expects exactly sixteen bytes; the ValueHelperTests expect fifteen to throw
            // ArgumentException.
            Guid id = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }.ToGuid();
            Console.WriteLine("ToGuid: " + id);
            // Each bit XORed with itself is zero, so this prints Guid.Empty.
            Console.WriteLine("XOR with itself: " + id.XOR(id));

            Counter.CreateInstance(10);
            Counter.CreateInstance(20);
            Console.WriteLine("Singleton start: " + Counter.Instance.Start);

            string xml;
            Point point;
            // The out string receives the serialized XML. Point has a public parameterless
            // constructor; the XmlHelperTests expect a type without one to fail.
            XmlHelper.SerializeToString(new Point() { X = 1, Y = 2 }, out xml);
            XmlHelper.DeserializeFromString(xml, out point);
            Console.WriteLine("XML: " + xml + " -> X=" + point.X + ", Y=" + point.Y);

            // ConfigurationHelper works on an existing executable; its .config beside it is read and written.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // The helper is given the executable's path; the file it edits is this path plus
            // ".config".
            string location = Path.Combine(folder, "app.exe");
            Directory.CreateDirectory(folder);
            // An empty file is enough, because only the .config beside it is read.
            File.WriteAllBytes(location, new byte[0]);

            // Convert.ToString turns 8080 into the stored text "8080".
            ConfigurationHelper.WriteAppSettingsValue<int>(location, "Port", 8080, Convert.ToString);
            ConfigurationHelper.WriteConnectionStringsValue(location, "Main", "Data Source=main.db");
            // "port" still finds the "Port" key, because the tests expect lookups to ignore case.
            // int.Parse turns the text back, and 0 is returned when the key is absent.
            Console.WriteLine("appSettings port: " + ConfigurationHelper.ReadAppSettingsValue<int>(location, "port", int.Parse, 0));
            Console.WriteLine("connectionStrings main: " + ConfigurationHelper.ReadConnectionStringsValue(location, "main", ""));
            Console.WriteLine(File.ReadAllText(location + ".config"));

            // On these machines DPAPI is the stand-in in stubs/, registered in the executable's .config.
            string secured = Path.Combine(folder, "secured.exe");
            File.WriteAllBytes(secured, new byte[0]);
            // Removing and re-adding the DataProtectionConfigurationProvider name makes protection
            // of a section use the Stubs class, which encrypts with AES under a key from the
            // machine name.
            File.WriteAllText(secured + ".config",
                "<configuration><configProtectedData><providers>"
                + "<remove name=\"DataProtectionConfigurationProvider\" />"
                + "<add name=\"DataProtectionConfigurationProvider\" type=\"Stubs.DataProtectionConfigurationProvider, Stubs\" />"
                + "</providers></configProtectedData></configuration>");
            // With true, the whole appSettings section is encrypted, so the file holds an
            // EncryptedData element and not "s3cret".
            ConfigurationHelper.WriteAppSettingsValue(secured, "Password", "s3cret", true);
            Console.WriteLine("protected password: " + ConfigurationHelper.ReadAppSettingsValue(secured, "Password", "", true));
            Console.WriteLine(File.ReadAllText(secured + ".config"));

            Directory.Delete(folder, true);

            // On these machines WMI is the stand-in in stubs/: the caller adds the instance first.
            ManagementClass.AddInstance("Win32_Processor", new Dictionary<string, object>() { { "ProcessorId", "BFEBFBFF000906EA" } });
            // GetHardwareInfo returns the property from the first added instance that has it.
            string processorId = HWHelper.GetHardwareInfo("Win32_Processor", "ProcessorId");
            Console.WriteLine("ProcessorId: " + processorId);
            // The hash is the MD5 of the UTF-8 bytes of the joined strings: sixteen bytes, printed
            // as hyphen-separated hex pairs.
            Console.WriteLine("Hardware hash: " + BitConverter.ToString(HWHelper.GetHardwareHash(Encoding.UTF8, processorId)));
        }
    }
}
