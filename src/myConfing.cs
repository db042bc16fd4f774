using System.Configuration;

namespace COM_A
{
    /// <summary>
    /// Saved settings in the appSettings of the program's own config file (COM_A.exe.config).
    /// </summary>
    public static class myConfing
    {
        static Configuration Open()
        {
            return ConfigurationManager.OpenExeConfiguration(typeof(myConfing).Assembly.Location);
        }

        /// <summary>
        /// The saved value, or "" when the key was never saved.
        /// </summary>
        public static string ConfingGetValue(string key)
        {
            KeyValueConfigurationElement element = Open().AppSettings.Settings[key];
            return element == null ? "" : element.Value;
        }

        public static void SetValue(string key, string value)
        {
            Configuration config = Open();
            if (config.AppSettings.Settings[key] == null)
                config.AppSettings.Settings.Add(key, value);
            else
                config.AppSettings.Settings[key].Value = value;
            config.Save(ConfigurationSaveMode.Modified);
        }
    }
}
