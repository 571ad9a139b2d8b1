/*
 * Keeps the program's per-user folders and settings file in place, with two small UI helpers
 * beside them. The three path getters build on each other: the data folder sits in the user's
 * Personal folder, and Temp and Config.json sit inside it. EnsureAppData must run before
 * LoadSettings, because it creates both folders and writes default settings when the file is
 * absent. LoadSettings and SaveSettings then move one Hashtable to and from that file through
 * json.JParser.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Deployment.Application;

using Ixrodex.BolUtils.Shared;

namespace Ixrodex.BolUtils.BolPrinter.Helpers
{
    public static class ApplicationHelper
    {
        public static string GetAppDataFolderPath()
        {
            // The parts are joined with a forward slash, which Windows file APIs accept, so a
            // Personal folder of C:\Docs gives C:\Docs/BolPrinter.
            return string.Format("{0}/BolPrinter", System.Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        }

        public static string GetAppTempFolderPath()
        {
            // Model writes its resized customer photo into this folder.
            return string.Format("{0}/Temp", GetAppDataFolderPath());
        }

        public static string GetSettingsFilePath()
        {
            return string.Format("{0}/Config.json", GetAppDataFolderPath());
        }
        

        /// <summary>
        /// Keeps only the characters 0-9 and A-F. Top-row and numeric-pad digits give the same
        /// result: Keys.D7 and Keys.NumPad7 both give "7". Any other key yields an empty string, so
        /// appending the result adds nothing. A value combined with a modifier flag, such as Keys.A
        /// | Keys.Shift, matches no case and falls to default.
        /// </summary>
        public static string FromKeyCodeToValidSigFiscChar(Keys keyValue)
        {
            switch (keyValue)
            {
                case Keys.D0:
                    return "0";

                case Keys.D1:
                    return "1";

                case Keys.D2:
                    return "2";

                case Keys.D3:
                    return "3";

                case Keys.D4:
                    return "4";

                case Keys.D5:
                    return "5";

                case Keys.D6:
                    return "6";

                case Keys.D7:
                    return "7";

                case Keys.D8:
                    return "8";

                case Keys.D9:
                    return "9";

                case Keys.NumPad0:
                    return "0";

                case Keys.NumPad1:
                    return "1";

                case Keys.NumPad2:
                    return "2";

                case Keys.NumPad3:
                    return "3";

                case Keys.NumPad4:
                    return "4";

                case Keys.NumPad5:
                    return "5";

                case Keys.NumPad6:
                    return "6";

                case Keys.NumPad7:
                    return "7";

                case Keys.NumPad8:
                    return "8";

                case Keys.NumPad9:
                    return "9";

                case Keys.A:
                    return "A";

                case Keys.B:
                    return "B";

                case Keys.C:
                    return "C";

                case Keys.D:
                    return "D";

                case Keys.E:
                    return "E";

                case Keys.F:
                    return "F";

                default:
                    return "";
            }
        }

        /// <summary>
        /// Creates the data folder first, because Temp and Config.json live inside it. Existing
        /// folders and an existing file are left alone, so repeat calls change nothing.
        /// </summary>
        public static void EnsureAppData()
        {
            string appDataPath = GetAppDataFolderPath();
            if (!Directory.Exists(appDataPath))
            {
                Directory.CreateDirectory(appDataPath);
            }

            string appTempPath = GetAppTempFolderPath();
            if (!Directory.Exists(appTempPath))
            {
                Directory.CreateDirectory(appTempPath);
            }

            string settingsFilePath = GetSettingsFilePath();
            if (!File.Exists(settingsFilePath))
            {
                // Only a missing file gets defaults. An existing empty file stays as it is, and
                // LoadSettings turns it into an empty Hashtable.
                SaveSettings(PrepareDefaultSettingsFile());
            }
        }

        public static Hashtable PrepareDefaultSettingsFile()
        {
            Hashtable data = new Hashtable(4);
            data.Add("PrinterName", "Default printer");
            data.Add("PrintableDocNameForCustomer", "Cards.Default.Customer");
            data.Add("PrintableDocNameForSeason", "Cards.Default.Season");
            data.Add("PrintableDocOrientation", "Landscape");
            data.Add("BackgroundImage", "");

            return data;
        }

        /// <summary>
        /// File.OpenText throws when the file is absent, which is why EnsureAppData runs first. Any
        /// non-empty content must decode to a Hashtable, or the cast throws.
        /// </summary>
        public static Hashtable LoadSettings()
        {
            using (TextReader reader = File.OpenText(GetSettingsFilePath()))
            {
                string data = reader.ReadToEnd();
                reader.Close();

                if (string.IsNullOrEmpty(data))
                {
                    return new Hashtable();
                }
                else
                {
                    return (Hashtable)json.JParser.decode(data);
                }
            }
        }

        public static void SaveSettings(Hashtable settingsData)
        {
            // File.CreateText overwrites the file, so each save replaces every stored setting with
            // the given table.
            using (TextWriter writer = File.CreateText(GetSettingsFilePath()))
            {
                string data = json.JParser.encode(settingsData);
                writer.Write(data); writer.Close();
            }
        }

        /// <summary>
        /// Replaces the value when the key exists and adds it otherwise. This changes the table in
        /// memory only; SaveSettings must be called to persist it.
        /// </summary>
        public static void SetSettingsVariable(Hashtable settingsData, string name, object value)
        {
            if (settingsData.ContainsKey(name))
            {
                settingsData[name] = value;
            }
            else
            {
                settingsData.Add(name, value);
            }
        }

        /// <summary>
        /// On Yes, it downloads and applies the update, tells the user, then restarts the
        /// application. ApplicationDeployment.CurrentDeployment throws when the program was not
        /// network-deployed, and that exception reaches the caller.
        /// </summary>
        public static void CheckForUpdates()
        {
            ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
            UpdateCheckInfo info = ad.CheckForDetailedUpdate();

            if (info.UpdateAvailable)
            {
                DialogResult answer = MessageBox.Show("E' disponibile una versione aggiornata del programma. Procedo con l'installazione?", "Aggiornamento disponibile", MessageBoxButtons.YesNo);

                if (answer == DialogResult.Yes)
                {
                    // Aggiorno il programma
                    ad.Update();

                    MessageBox.Show("L'applicazione è stata aggiornata. Ora verrà riavviata.");

                    Application.Restart();
                }
            }
            else
            {
                MessageBox.Show("Non ci sono aggiornamenti disponibili.");
            }
        }
    }
}
