#pragma warning disable 1591

namespace BP_Xamarin {
    
    
    /// <summary>
    /// Class containing all references to the resources.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public class Resource {

        static Resource() {
            Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public static void UpdateIdValues() {
        }
        
        public class Array {
            
            // aapt resource value: 0x7f040000
            public const int articleNum = 2130968576;
            
            static Array() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Array() {
            }
        }

        public class Attribute {
            
            static Attribute() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
        
        public class Drawable {
            
            // aapt resource value: 0x7f020000
            public const int Icon = 2130837504;
            
            // aapt resource value: 0x7f020001
            public const int monoandroidsplash = 2130837505;
            
            static Drawable() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public class Id {
            
            // aapt resource value: 0x7f070004
            public const int tvDate = 2131165188;
            
            // aapt resource value: 0x7f070007
            public const int tvPerex = 2131165191;
            
            // aapt resource value: 0x7f070005
            public const int webview = 2131165189;
            
            // aapt resource value: 0x7f070003
            public const int tvHeadline = 2131165187;
            
            // aapt resource value: 0x7f070002
            public const int nextB = 2131165186;
            
            // aapt resource value: 0x7f070001
            public const int previousB = 2131165185;
            
            // aapt resource value: 0x7f070000
            public const int footer = 2131165184;
            
            // aapt resource value: 0x7f070009
            public const int fragment_container = 2131165193;
            
            // aapt resource value: 0x7f070008
            public const int openBrowser = 2131165192;
            
            // aapt resource value: 0x7f070006
            public const int urlLayout = 2131165190;
            
            static Id() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public class Layout {
            
            // aapt resource value: 0x7f030000
            public const int buttonsLayout_footer = 2130903040;
            
            // aapt resource value: 0x7f030001
            public const int articleFragment_layout = 2130903041;
            
            // aapt resource value: 0x7f030002
            public const int Main = 2130903042;
            
            static Layout() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
        public class String {
            
            // aapt resource value: 0x7f050000
            public const int app_name = 2131034112;
            
            // aapt resource value: 0x7f050004
            public const int loading_data = 2131034116;
            
            // aapt resource value: 0x7f050006
            public const int next_button = 2131034118;
            
            // aapt resource value: 0x7f050003
            public const int noInternet = 2131034115;
            
            // aapt resource value: 0x7f050001
            public const int pre_art_number = 2131034113;
            
            // aapt resource value: 0x7f050002
            public const int pre_art_number_summary = 2131034114;
            
            // aapt resource value: 0x7f050005
            public const int previous_button = 2131034117;
            
            // aapt resource value: 0x7f050007
            public const int url_article = 2131034119;
            
            // aapt resource value: 0x7f050008
            public const int url_button = 2131034120;
            
            static String() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
        }
        
        public class Style {
            
            // aapt resource value: 0x7f060000
            public const int Mono_Android_Theme_Splash = 2131099648;
            
            static Style() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
    }
}
#pragma warning restore 1591
