namespace Z_SYNC.Properties {
    /// <summary>
    /// Strongly typed access to the images in Resources.resx.
    /// </summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Z_SYNC.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap back {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("back", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap icon_min {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("icon_min", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap icon_close {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("icon_close", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap icon_plus_big {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("icon_plus_big", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap icon_plus_small {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("icon_plus_small", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap obverex_logo {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("obverex_logo", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap logo_white {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("logo_white", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap logo_gray2 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("logo_gray2", resourceCulture)));
            }
        }
    }
}
