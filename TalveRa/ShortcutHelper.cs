/*
 * Keeps one shared instance that manages the application's shortcut in the Windows startup
 * folders. Init must run first: it records the publisher and product names that every path is
 * built from, and it creates a publisher folder under local application data. Adding a shortcut
 * copies the Start menu shortcut into the per-user startup folder, and removing one deletes it
 * from both the per-user and all-users folders. Both operations catch any exception and only log
 * it.
 */
using System;
using System.IO;

namespace TalveRa
{
    class ShortcutHelper
    {
        /// <summary>
        /// The instance is created by the static initializer, and the private constructor prevents
        /// any other instances.
        /// </summary>
        private static readonly ShortcutHelper instance = new ShortcutHelper();
        public static ShortcutHelper Instance => instance;

        private const string LinkExtension = ".lnk";

        public string PublisherName { get; private set; }

        public string ProductName { get; private set; }

        private ShortcutHelper()
        {
        }

        public void Init(string publisherName, string productName)
        {
            PublisherName = publisherName;
            ProductName = productName;

            string publisherDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), PublisherName);
            if (!Directory.Exists(publisherDirectory))
            {
                Directory.CreateDirectory(publisherDirectory);
            }
        }

        /// <summary>
        /// With publisher P and product Q, this checks the per-user Programs\P\Q.lnk first and
        /// otherwise falls back to the all-users path, which is returned even if it does not exist.
        /// </summary>
        private string GetShortcutPath()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Programs);
            path = Path.Combine(path, PublisherName);
            path = Path.Combine(path, ProductName) + LinkExtension;
            if (!File.Exists(path))
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms);
                path = Path.Combine(path, PublisherName);
                path = Path.Combine(path, ProductName) + LinkExtension;
            }
            return path;
        }

        /// <summary>
        /// No publisher folder sits in between here, so the path is just Startup\Q.lnk.
        /// </summary>
        private string GetStartupShortcutPath(bool common)
        {
            string path = Environment.GetFolderPath(
                common ? Environment.SpecialFolder.CommonStartup : Environment.SpecialFolder.Startup);
            path = Path.Combine(path, ProductName) + LinkExtension;
            return path;
        }

        public void AddShortcutToStartup()
        {
            try
            {
                // Copy the start menu shortcut to the startup folder
                string shortcutPath = GetShortcutPath();
                if (File.Exists(shortcutPath))
                {
                    string startupPath = GetStartupShortcutPath(false);
                    // An existing startup shortcut is left alone, because File.Copy would throw
                    // rather than overwrite it.
                    if (!File.Exists(startupPath))
                    {
                        File.Copy(shortcutPath, startupPath);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError("AddShortcutToStartup exception: {0}", e.ToString());
            }
        }

        public void RemoveShortcutFromStartup()
        {
            try
            {
                // Remove all shortcut files
                string path = GetStartupShortcutPath(true);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                path = GetStartupShortcutPath(false);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception e)
            {
                Logger.LogError("AddShortcutToStartup exception: {0}", e.ToString());
            }
        }
    }
}
