/*
 * The program's settings. They are application-scoped, so that they are read from
 * EVElution.exe.config, where users change them; the defaults here match App.config.
 */
using System.Configuration;

namespace EVElution.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [ApplicationScopedSetting]
        [DefaultSettingValue("True")]
        public bool DefenseEnabled => (bool)this["DefenseEnabled"];

        [ApplicationScopedSetting]
        [DefaultSettingValue("10000")]
        public double EngagementRange => (double)this["EngagementRange"];

        [ApplicationScopedSetting]
        [DefaultSettingValue("0")]
        public int EngagementMode => (int)this["EngagementMode"];

        [ApplicationScopedSetting]
        [DefaultSettingValue("0")]
        public int MinimumStanding => (int)this["MinimumStanding"];
    }
}
