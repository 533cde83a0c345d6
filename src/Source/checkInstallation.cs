/*
 * Prints a console report on whether the parts of a speech-engine setup are present. It checks
 * three shared system folders, a parameter file and an install folder under them, and two registry
 * keys. It also finds the PowerPoint install root and checks for the engine DLL beside it, then
 * reads the InprocServer32 entries of two COM class IDs. Each check is independent and only reads;
 * nothing is created or changed. Each check prints one line to standard output, and the program
 * then waits for input so the window stays open.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace checkInstallation
{
    class Program
    {
        /// <summary>
        /// Runs the checks top to bottom in a fixed sequence and ignores any command-line
        /// arguments.
        /// </summary>
        static void Main(string[] args)
        {
            // Concatenating the enum value yields its member name, so the line reads like
            // "CommonApplicationData: <path>  Exists: True". The folder path is resolved twice,
            // once for display and once for the existence test.
            Console.WriteLine(Environment.SpecialFolder.CommonApplicationData + ": " + Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "  Exists: " + Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)));
            Console.WriteLine(Environment.SpecialFolder.ProgramFiles + ": " + Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "  Exists: " + Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)));
            Console.WriteLine(Environment.SpecialFolder.CommonProgramFiles + ": " + Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + "  Exists: " + Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles)));

            // The path is built by string concatenation with backslash separators, so this check
            // assumes Windows-style paths.
            if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Quavinia\\SpeechOver\\params0.xml"))
            {
                Console.WriteLine("params file exists");
            }
            else
            {
                Console.WriteLine("params file doesn't exist");
            }

            if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + "\\Quavinia\\Acapela Multimedia"))
            {
                Console.WriteLine("Acapela install dir exists");
            }
            else
            {
                Console.WriteLine("Acapela install dir doesn't exist");
            }
            
            RegistryKey acapelaRegistry = null;
            // OpenSubKey opens the key read-only and returns null when it is absent, which the
            // null test below relies on.
            acapelaRegistry = Registry.LocalMachine.OpenSubKey("SOFTWARE\\QUAVINIA\\Acapela TTS Multimedia 6");
            if (acapelaRegistry != null)
            {
                Console.WriteLine("acapela registry exists");
            }
            else
            {
                Console.WriteLine("acapela registry doesn't exist");
            }

            RegistryKey acapelaToken = null;
            // Unlike the other keys, this one is looked up under the current user's hive, so the
            // result depends on which account runs the program.
            acapelaToken = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Speech\\Voices\\TokenEnums\\Acapela Multimedia");
            if (acapelaToken != null)
            {
                Console.WriteLine("acapela token registry exists");
            }
            else
            {
                Console.WriteLine("acapela token registry doesn't exist");
            }
            //address AcaTtsSapi5.dll (acapela sapi5 engine)
            //\HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Office\11.0\PowerPoint\InstallRoot  (autoannot)
            //\HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Office\10.0\PowerPoint\InstallRoot  (autoannot)
            //clsid looking for
            //\HKEY_LOCAL_MACHINE\SOFTWARE\Classes\CLSID\{42F8843F-2838-41b5-AF4C-3F1F83E27DBE}
            //\HKEY_LOCAL_MACHINE\SOFTWARE\Classes\CLSID\{C8BA1706-5029-400a-A67F-BD28A213791B}

            RegistryKey ppRegistry2003 = null, ppRegistryXP = null, ppRegistry2007 = null;
            // All three Office versions are opened up front, but only the first one found is
            // reported.
            ppRegistryXP = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Office\\10.0\\PowerPoint\\InstallRoot");
            ppRegistry2003 = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Office\\11.0\\PowerPoint\\InstallRoot");
            ppRegistry2007 = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Office\\12.0\\PowerPoint\\InstallRoot");


            // The nested else branches give precedence to 10.0, then 11.0, then 12.0. With both
            // 11.0 and 12.0 present, only the 11.0 path and its DLL are reported.
            if (ppRegistryXP != null)
            {
                Console.WriteLine("PowerPoint XP installed at: " + ppRegistryXP.GetValue("Path").ToString());
                // The engine DLL is looked for directly inside the folder named by the Path value,
                // not in any subfolder.
                if (File.Exists(ppRegistryXP.GetValue("Path").ToString() + "\\AcaTtsSapi5.dll"))
                {
                    Console.WriteLine("AcaTtsSapi5.dll exists");
                }
                else
                {
                    Console.WriteLine("AcaTtsSapi5.dll doesn't exist");
                }
            }
            else
            {
                if (ppRegistry2003 != null)
                {
                    Console.WriteLine("PowerPoint 2003 installed at: " + ppRegistry2003.GetValue("Path").ToString());
                    if (File.Exists(ppRegistry2003.GetValue("Path").ToString() + "\\AcaTtsSapi5.dll"))
                    {
                        Console.WriteLine("AcaTtsSapi5.dll exists");
                    }
                    else
                    {
                        Console.WriteLine("AcaTtsSapi5.dll doesn't exist");
                    }
                }
                else
                {
                    if (ppRegistry2007 != null)
                    {
                        Console.WriteLine("PowerPoint 2007 installed at: " + ppRegistry2007.GetValue("Path").ToString());
                        if (File.Exists(ppRegistry2007.GetValue("Path").ToString() + "\\AcaTtsSapi5.dll"))
                        {
                            Console.WriteLine("AcaTtsSapi5.dll exists");
                        }
                        else
                        {
                            Console.WriteLine("AcaTtsSapi5.dll doesn't exist");
                        }
                    }
                    else
                    {
                        Console.WriteLine("PowerPoint not installed.");
                    }
                }
            }


            RegistryKey clsidRegistryAcaTTSGUID=null;
            RegistryKey clsidRegistryAcaEnumGUID = null;
            // Reading the empty-string name returns the key's default value, which for
            // InprocServer32 holds the path of the registered in-process server DLL.
            clsidRegistryAcaTTSGUID = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\CLSID\\{42F8843F-2838-41b5-AF4C-3F1F83E27DBE}\\InprocServer32");
            if (clsidRegistryAcaTTSGUID != null)
            {
                Console.WriteLine("EngineGUID ref: " + clsidRegistryAcaTTSGUID.GetValue("").ToString());
            }
            else
            {
                Console.WriteLine("no EngineGUID registry exists");
            }


            // Same lookup for the second class ID; its result does not depend on the first.
            clsidRegistryAcaEnumGUID = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\CLSID\\{C8BA1706-5029-400a-A67F-BD28A213791B}\\InprocServer32");
            if (clsidRegistryAcaEnumGUID != null)
            {
                Console.WriteLine("EnumGUID ref: " + clsidRegistryAcaEnumGUID.GetValue("").ToString());
            }
            else
            {
                Console.WriteLine("no EnumGUID registry exists");
            }


            Console.WriteLine("Press any key to exit.");
            // Blocks until a character is read from standard input, which keeps the console window
            // open.
            Console.Read();
        }
    }
}
