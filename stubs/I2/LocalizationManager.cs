// Stand-in for I2 Localization's LocalizationManager (I2.Loc): the current language code and
// GetTranslation. No translation source ships here, so a term translates to itself.
namespace I2.Loc
{
    /// <summary>
    /// Current language and term lookup.
    /// </summary>
    public static class LocalizationManager
    {
        /// <summary>
        /// Code of the current language ("en", "ja", "zh-CN", ...). Empty until one is set, as with
        /// no language source to pick the device language from.
        /// </summary>
        public static string CurrentLanguageCode { get; set; } = string.Empty;

        static LocalizationManager()
        {
            // A fresh world starts with no language chosen.
            UnityEngine.EngineHost.WorldReset += () => CurrentLanguageCode = string.Empty;
        }

        /// <summary>
        /// Translation of a term in the current language; without a translation source, the term itself.
        /// </summary>
        public static string GetTranslation(string term)
        {
            return term;
        }
    }
}
