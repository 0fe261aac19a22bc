namespace RenneNex.MELLETRA.UI.Win.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ResLabels {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("RenneNex.MELLETRA.UI.Win.Properties.ResLabels", typeof(ResLabels).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static string DictionarySettings_FilterLabel {
            get {
                return ResourceManager.GetString("DictionarySettings_FilterLabel");
            }
        }
        
        internal static string MoreResults {
            get {
                return ResourceManager.GetString("MoreResults");
            }
        }
    }
}
