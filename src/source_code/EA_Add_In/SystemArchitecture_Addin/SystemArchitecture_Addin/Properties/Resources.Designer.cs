namespace SystemArchitectureAddin.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SystemArchitectureAddin.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string DecryptionFailure {
            get {
                return ResourceManager.GetString("DecryptionFailure", resourceCulture);
            }
        }

        internal static string DocFileAccessError {
            get {
                return ResourceManager.GetString("DocFileAccessError", resourceCulture);
            }
        }

        internal static string DocFileOpenError {
            get {
                return ResourceManager.GetString("DocFileOpenError", resourceCulture);
            }
        }

        internal static string EncryptionFailure {
            get {
                return ResourceManager.GetString("EncryptionFailure", resourceCulture);
            }
        }

        internal static string EULAFileAccessError {
            get {
                return ResourceManager.GetString("EULAFileAccessError", resourceCulture);
            }
        }

        internal static string EULAFileOpenError {
            get {
                return ResourceManager.GetString("EULAFileOpenError", resourceCulture);
            }
        }

        internal static string FileDirLocateError {
            get {
                return ResourceManager.GetString("FileDirLocateError", resourceCulture);
            }
        }

        internal static string LicenseFileFormatError {
            get {
                return ResourceManager.GetString("LicenseFileFormatError", resourceCulture);
            }
        }

        internal static string LicenseFileHashError {
            get {
                return ResourceManager.GetString("LicenseFileHashError", resourceCulture);
            }
        }

        internal static string LicenseFileInstallationError {
            get {
                return ResourceManager.GetString("LicenseFileInstallationError", resourceCulture);
            }
        }

        internal static string LicenseFileInstalled {
            get {
                return ResourceManager.GetString("LicenseFileInstalled", resourceCulture);
            }
        }

        internal static string LicenseFileNotFound {
            get {
                return ResourceManager.GetString("LicenseFileNotFound", resourceCulture);
            }
        }

        internal static string LicenseFileReadError {
            get {
                return ResourceManager.GetString("LicenseFileReadError", resourceCulture);
            }
        }

        internal static string LicenseKeyNotFound {
            get {
                return ResourceManager.GetString("LicenseKeyNotFound", resourceCulture);
            }
        }

        internal static string LicenseKeyNotFoundInKeysFile {
            get {
                return ResourceManager.GetString("LicenseKeyNotFoundInKeysFile", resourceCulture);
            }
        }

        internal static string LicenseKeyUpdateError {
            get {
                return ResourceManager.GetString("LicenseKeyUpdateError", resourceCulture);
            }
        }

        internal static string LicenseUsageAccessError {
            get {
                return ResourceManager.GetString("LicenseUsageAccessError", resourceCulture);
            }
        }

        internal static string LicenseUsageValidationError {
            get {
                return ResourceManager.GetString("LicenseUsageValidationError", resourceCulture);
            }
        }

        internal static string OutputTabNotInit {
            get {
                return ResourceManager.GetString("OutputTabNotInit", resourceCulture);
            }
        }

        internal static string ReportToPelrelio {
            get {
                return ResourceManager.GetString("ReportToPelrelio", resourceCulture);
            }
        }

        internal static string SATechnology {
            get {
                return ResourceManager.GetString("SATechnology", resourceCulture);
            }
        }

        internal static string SystemArchitectureLibrary {
            get {
                return ResourceManager.GetString("SystemArchitectureLibrary", resourceCulture);
            }
        }

        internal static string TrialVersionExpired {
            get {
                return ResourceManager.GetString("TrialVersionExpired", resourceCulture);
            }
        }

        internal static string TrialVersionExpiresToday {
            get {
                return ResourceManager.GetString("TrialVersionExpiresToday", resourceCulture);
            }
        }

        internal static string TrialVersionRemainingDays {
            get {
                return ResourceManager.GetString("TrialVersionRemainingDays", resourceCulture);
            }
        }

        internal static string UserFileError {
            get {
                return ResourceManager.GetString("UserFileError", resourceCulture);
            }
        }

        internal static string UserFileLoadError {
            get {
                return ResourceManager.GetString("UserFileLoadError", resourceCulture);
            }
        }

        internal static string UserFileMissing {
            get {
                return ResourceManager.GetString("UserFileMissing", resourceCulture);
            }
        }

        internal static string UserFileParseError {
            get {
                return ResourceManager.GetString("UserFileParseError", resourceCulture);
            }
        }

        internal static string UserFileUpdateError {
            get {
                return ResourceManager.GetString("UserFileUpdateError", resourceCulture);
            }
        }
    }
}
