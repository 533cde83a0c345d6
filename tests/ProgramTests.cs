/*
 * Tests run the checker end to end by loading its assembly, invoking its entry point with no
 * arguments and capturing the console output as non-empty lines. Each test seeds registry values
 * and files, runs Main, and compares the printed report. A static constructor points Mono's
 * registry at a fresh temporary folder before any registry access. Dispose removes everything that
 * was seeded, but in the user store it removes only the branch the test itself created.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace checkInstallation
{
    // Runs the program's own Main under Mono, whose registry is kept in files: LocalMachine in a
    // temporary folder, CurrentUser in the user's own store. Files are made where the program looks.
    public class ProgramTests : IDisposable
    {
        static readonly string Machine = Path.Combine(Path.GetTempPath(), "checkInstallation-" + Guid.NewGuid()) + "/";
        const string TokenKey = "Software\\Microsoft\\Speech\\Voices\\TokenEnums\\Acapela Multimedia";
        static readonly string ParamsFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Quavinia\\SpeechOver\\params0.xml";
        static readonly string AcapelaDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + "\\Quavinia\\Acapela Multimedia";
        /// <summary>
        /// Set only when the test creates the first missing level of the token key, so Dispose
        /// deletes from that level down and leaves any levels that already existed.
        /// </summary>
        string createdUserKey = null;

        static ProgramTests()
        {
            // Doing this in the static constructor makes it come before any registry access by the
            // tests or by Main.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Machine);
        }

        public ProgramTests()
        {
            // Recreated for each test because Dispose deletes it, and xUnit builds a new instance
            // per test.
            Directory.CreateDirectory(Machine);
        }

        public void Dispose()
        {
            // Passing false tolerates a test that seeded no machine values.
            Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE", false);
            if (createdUserKey != null)
            {
                Registry.CurrentUser.DeleteSubKeyTree(createdUserKey);
            }
            File.Delete(ParamsFile);
            if (Directory.Exists(AcapelaDir))
            {
                Directory.Delete(AcapelaDir);
            }
            // Recursive, because tests write dll files inside this folder.
            Directory.Delete(Machine, true);
        }

        static string[] Run()
        {
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            // An empty input reader lets the program's final key wait return at once instead of
            // blocking.
            Console.SetIn(new StringReader(""));
            Assembly.Load("checkInstallation").EntryPoint.Invoke(null, new object[] { new string[0] });
            // Dropping empty entries keeps blank lines from shifting the positions that Skip and
            // Take rely on.
            return output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        static void SetMachineValue(string key, string name, string value)
        {
            // CreateSubKey opens the key if it exists and builds any missing parents, and using
            // closes the handle.
            using (RegistryKey created = Registry.LocalMachine.CreateSubKey(key))
            {
                created.SetValue(name, value);
            }
        }

        [Fact]
        public void NothingInstalledReportsEachCheckMissing()
        {
            string[] lines = Run();

            Assert.Equal(new[] { "CommonApplicationData: /usr/share  Exists: True", "ProgramFiles:   Exists: False", "CommonProgramFiles:   Exists: False", "params file doesn't exist", "Acapela install dir doesn't exist", "acapela registry doesn't exist", "acapela token registry doesn't exist", "PowerPoint not installed.", "no EngineGUID registry exists", "no EnumGUID registry exists", "Press any key to exit." }, lines);
        }

        [Fact]
        public void InstalledReportsEachCheckFound()
        {
            SetMachineValue("SOFTWARE\\QUAVINIA\\Acapela TTS Multimedia 6", "Version", "6");
            RegistryKey parent = Registry.CurrentUser;
            string[] parts = TokenKey.Split('\\');
            // Walks the key one level at a time and stops at the first level missing from its
            // parent. For example, if Software exists but Microsoft does not, the cleanup path
            // becomes Software\Microsoft.
            for (int i = 0; createdUserKey == null; parent = parent.OpenSubKey(parts[i++]))
            {
                // Mono makes "Software" when it is opened, so each level is looked for among its parent's subkeys.
                if (!parent.GetSubKeyNames().Contains(parts[i], StringComparer.OrdinalIgnoreCase))
                {
                    createdUserKey = string.Join("\\", parts, 0, i + 1);
                }
            }
            Registry.CurrentUser.CreateSubKey(TokenKey).Close();
            Directory.CreateDirectory(AcapelaDir);
            File.WriteAllText(ParamsFile, "<params/>");
            // The install path is the temporary folder itself, so the dll written next lies inside
            // it.
            SetMachineValue("SOFTWARE\\Microsoft\\Office\\11.0\\PowerPoint\\InstallRoot", "Path", Machine);
            File.WriteAllText(Machine + "\\AcaTtsSapi5.dll", "");
            SetMachineValue("SOFTWARE\\Classes\\CLSID\\{42F8843F-2838-41b5-AF4C-3F1F83E27DBE}\\InprocServer32", "", "C:\\AcaTtsSapi5.dll");
            SetMachineValue("SOFTWARE\\Classes\\CLSID\\{C8BA1706-5029-400a-A67F-BD28A213791B}\\InprocServer32", "", "C:\\AcaEnum.dll");

            string[] lines = Run();

            // Skip(3) drops the three folder header lines, whose values depend on the host.
            Assert.Equal(new[] { "params file exists", "Acapela install dir exists", "acapela registry exists", "acapela token registry exists", "PowerPoint 2003 installed at: " + Machine, "AcaTtsSapi5.dll exists", "EngineGUID ref: C:\\AcaTtsSapi5.dll", "EnumGUID ref: C:\\AcaEnum.dll", "Press any key to exit." }, lines.Skip(3));
        }

        [Fact]
        public void PowerPointXPComesFirst()
        {
            // Two version roots are seeded, and the expected output reports the 10.0 entry and
            // looks for the dll under its path, so the dll placed under the 12.0 path counts as
            // missing.
            SetMachineValue("SOFTWARE\\Microsoft\\Office\\10.0\\PowerPoint\\InstallRoot", "Path", Machine + "XP");
            SetMachineValue("SOFTWARE\\Microsoft\\Office\\12.0\\PowerPoint\\InstallRoot", "Path", Machine);
            File.WriteAllText(Machine + "\\AcaTtsSapi5.dll", "");

            string[] lines = Run();

            // Skip(7) passes the three header lines and the four missing-item lines that come
            // before the install check.
            Assert.Equal(new[] { "PowerPoint XP installed at: " + Machine + "XP", "AcaTtsSapi5.dll doesn't exist" }, lines.Skip(7).Take(2));
        }
    }
}
