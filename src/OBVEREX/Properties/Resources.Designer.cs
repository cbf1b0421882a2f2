namespace MonitorLabel.Properties {
    /// <summary>
    /// Strongly typed access to the images in Resources.resx.
    /// </summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("MonitorLabel.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap icon_temper {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("icon_temper", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap icon_fan {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("icon_fan", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap icon_elect {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("icon_elect", resourceCulture)));
            }
        }
    }
}
