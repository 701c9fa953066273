using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;

namespace IXRARIX.Licensing
{
    static class UpdateManager
    {
        internal static void CheckForUpdates()
        {
            try
            {
                if (LicenseeInformation.License == LicenseType.Educational)
                    return;
                if (PushCommunications.HadRecentMessage())
                    return;

                RegistryKey UpdatesKey = Registry.CurrentUser.OpenSubKey(@"Software\IXRARIX\Updates");
                string Suppress = "";
                if (UpdatesKey != null)
                    Suppress = (string)UpdatesKey.GetValue("SuppressCheck");

                if (!string.IsNullOrEmpty(Suppress))
                    return;

                int majorText;
                int buildText;
                if (!GetVersionsFromString(Product.Information.BuildNumber, out majorText, out buildText))
                    return;

                const string UpdateLocation = "https://www.vendor.example/ftp/install/IXRARIXUpdater.txt";
                string buildsString = GetTextFile(UpdateLocation);
                if (string.IsNullOrWhiteSpace(buildsString))
                    return;

                string[] lines = Regex.Split(buildsString, "\r\n|\r|\n");
                foreach (string line in lines)
                {
                    if (string.IsNullOrWhiteSpace(line))
                        continue;
                    string[] words = Regex.Split(line, "\t");

                    if (words.Length < 2)
                        continue;

                    if (Product.Information.UpdateID != words[0])
                        continue;

                    int majorUpdate;
                    int buildUpdate;
                    if (!GetVersionsFromString(words[1], out majorUpdate, out buildUpdate))
                        continue;

                    if (majorUpdate != majorText)
                        continue;

                    if (buildText >= buildUpdate)
                        continue;

                    string caption = $"IXRARIX {Product.Information.Name}";
                    string message = "Please update " + caption + " to build number " + words[1] + 
                        " at your convenience. Do you wish to run the 'IXRARIX Updater' now?";

                    MessageBoxResult result = MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);

                    if (MessageBoxResult.Yes == result)
                        LaunchIXRARIXUpdater();
                    else
                        PushCommunications.SetUpdateMessage("Update build " + words[1] + " is now available. Please visit www.vendor.example or run the 'IXRARIX Updater' to install this update.");
                }
            }
            catch(Exception e)
            {
                Log.Error("Exception thrown in CheckForUpdates: " + e.Message);
            }
        }

        public static void LaunchIXRARIXUpdater()
        {
            const string UpdaterFilename = @"IXRARIX\IXRARIXUpdater.exe";
            string updaterFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string updaterPath = Path.Combine(updaterFolder, UpdaterFilename);
            if (!File.Exists(updaterPath))
            {
                string updaterFolder8664 = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                updaterPath = Path.Combine(updaterFolder8664, UpdaterFilename);
            }

            if (File.Exists(updaterPath))
            {
                try
                {
                    Process UpdaterProcess = new Process();
                    UpdaterProcess.StartInfo.FileName = updaterPath;
                    UpdaterProcess.Start();
                }
                catch (Exception) { LaunchIXRARIX(); }
            }
            else
                LaunchIXRARIX();
        }

        private static void LaunchIXRARIX()
        {
            Process proc = new Process();
            proc.StartInfo.FileName = "Explorer.exe";
            proc.StartInfo.Arguments = "https://www.vendor.example/downloads";
            proc.Start();
        }

        private static bool GetVersionsFromString(string versionString, out int major, out int build)
        {
            major = -1;
            build = -1;
            var versionFromString = new Version(versionString);
            major = versionFromString.Major;
            build = versionFromString.Build;

            if (major < 0 || build < 0)
                return (false);

            return (true);
        }


        private static string GetTextFile(string httpPath)
        {
            string fileText = null;

            if (!string.IsNullOrWhiteSpace(httpPath))
            {
                WebClient client = new WebClient();
                fileText = new StreamReader(client.OpenRead(httpPath)).ReadToEnd();
            }

            return fileText;
        }
    }
}
