using System.Drawing;

namespace Z_SYNC
{
    /// <summary>
    /// The options saved in ConfigInfo.json. The enums follow the order of the cbLanguage and
    /// cbSkin items; a new instance holds skin 0 and its colours.
    /// </summary>
    public class ConfigInfo
    {
        public enum LanguageType { English, Korean, Chinese }

        public enum SkinType { Dark, Light }

        public LanguageType Language = LanguageType.English;
        public SkinType Skin = SkinType.Dark;
        public Color TextColor = Color.FromArgb(208, 208, 208);
        public Color AccentColor = Color.FromArgb(242, 102, 59);
    }
}
