namespace COM_A.Properties
{
    /// <summary>
    /// The program's user settings; Form1 saves them when it closes.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());
    }
}
