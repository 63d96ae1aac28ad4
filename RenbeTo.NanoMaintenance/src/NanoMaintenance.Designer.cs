namespace RenbeTo.NanoMaintenance {
	/// <summary>
	/// The strings of DlgNanoFlashManager, from the embedded RenbeTo.NanoMaintenance.NanoMaintenance.resources
	/// (NanoMaintenance.resx). Inside this namespace the name NanoMaintenance binds to this class.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCode]
	internal class NanoMaintenance {
		private static System.Resources.ResourceManager resourceMan;
		private static System.Globalization.CultureInfo resourceCulture;

		internal NanoMaintenance() {
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager {
			get {
				if (resourceMan == null) {
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager("RenbeTo.NanoMaintenance.NanoMaintenance", typeof(NanoMaintenance).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}

		internal static string BaseErrorSuffixStr {
			get { return ResourceManager.GetString("BaseErrorSuffixStr", resourceCulture); }
		}

		internal static string BaseIDMismatchPrompt {
			get { return ResourceManager.GetString("BaseIDMismatchPrompt", resourceCulture); }
		}

		internal static string BaseOnlyUpdateSuccessful1Str {
			get { return ResourceManager.GetString("BaseOnlyUpdateSuccessful1Str", resourceCulture); }
		}

		internal static string BaseOnlyUpdateSuccessful2Str {
			get { return ResourceManager.GetString("BaseOnlyUpdateSuccessful2Str", resourceCulture); }
		}

		internal static string BootloaderAlreadyRunning1Str {
			get { return ResourceManager.GetString("BootloaderAlreadyRunning1Str", resourceCulture); }
		}

		internal static string BootloaderAlreadyRunning2Str {
			get { return ResourceManager.GetString("BootloaderAlreadyRunning2Str", resourceCulture); }
		}

		internal static string BootloaderAlreadyRunning3Str {
			get { return ResourceManager.GetString("BootloaderAlreadyRunning3Str", resourceCulture); }
		}

		internal static string BootloaderAlreadyRunning4Str {
			get { return ResourceManager.GetString("BootloaderAlreadyRunning4Str", resourceCulture); }
		}

		internal static string CheckIfBootloaderRunningStr {
			get { return ResourceManager.GetString("CheckIfBootloaderRunningStr", resourceCulture); }
		}

		internal static string ConnectedToBootloaderStr {
			get { return ResourceManager.GetString("ConnectedToBootloaderStr", resourceCulture); }
		}

		internal static string ConnectedToPassthroughStr {
			get { return ResourceManager.GetString("ConnectedToPassthroughStr", resourceCulture); }
		}

		internal static string ConnectingToBootloaderStr {
			get { return ResourceManager.GetString("ConnectingToBootloaderStr", resourceCulture); }
		}

		internal static string ConnectingToPassthroughStr {
			get { return ResourceManager.GetString("ConnectingToPassthroughStr", resourceCulture); }
		}

		internal static string DisconnectedFromBootloaderStr {
			get { return ResourceManager.GetString("DisconnectedFromBootloaderStr", resourceCulture); }
		}

		internal static string DisconnectedFromPassthroughStr {
			get { return ResourceManager.GetString("DisconnectedFromPassthroughStr", resourceCulture); }
		}

		internal static string DisconnectingFromBootloaderStr {
			get { return ResourceManager.GetString("DisconnectingFromBootloaderStr", resourceCulture); }
		}

		internal static string DisconnectingFromPassthroughStr {
			get { return ResourceManager.GetString("DisconnectingFromPassthroughStr", resourceCulture); }
		}

		internal static string DisconnectionFailureFromBootloaderStr {
			get { return ResourceManager.GetString("DisconnectionFailureFromBootloaderStr", resourceCulture); }
		}

		internal static string DisconnectionFailureFromPassthroughStr {
			get { return ResourceManager.GetString("DisconnectionFailureFromPassthroughStr", resourceCulture); }
		}

		internal static string DisplayErrorSuffixStr {
			get { return ResourceManager.GetString("DisplayErrorSuffixStr", resourceCulture); }
		}

		internal static string EnteredBootloaderModeStr {
			get { return ResourceManager.GetString("EnteredBootloaderModeStr", resourceCulture); }
		}

		internal static string EnteringBootloaderModeStr {
			get { return ResourceManager.GetString("EnteringBootloaderModeStr", resourceCulture); }
		}

		internal static string EraseFwCompleteStr {
			get { return ResourceManager.GetString("EraseFwCompleteStr", resourceCulture); }
		}

		internal static string ErasingFwStr {
			get { return ResourceManager.GetString("ErasingFwStr", resourceCulture); }
		}

		internal static string ErrorConnectionStr {
			get { return ResourceManager.GetString("ErrorConnectionStr", resourceCulture); }
		}

		internal static string ErrorFwEraseStr {
			get { return ResourceManager.GetString("ErrorFwEraseStr", resourceCulture); }
		}

		internal static string ErrorFwVerifyStr {
			get { return ResourceManager.GetString("ErrorFwVerifyStr", resourceCulture); }
		}

		internal static string ErrorFwWriteStr {
			get { return ResourceManager.GetString("ErrorFwWriteStr", resourceCulture); }
		}

		internal static string ErrorInvalidSfxFileStr {
			get { return ResourceManager.GetString("ErrorInvalidSfxFileStr", resourceCulture); }
		}

		internal static string ErrorSetBootloaderModeStr {
			get { return ResourceManager.GetString("ErrorSetBootloaderModeStr", resourceCulture); }
		}

		internal static string ErrorUnknownStr {
			get { return ResourceManager.GetString("ErrorUnknownStr", resourceCulture); }
		}

		internal static string ErrorUpdateExeExecutionStr {
			get { return ResourceManager.GetString("ErrorUpdateExeExecutionStr", resourceCulture); }
		}

		internal static string ExistingBaseFwVersionStr {
			get { return ResourceManager.GetString("ExistingBaseFwVersionStr", resourceCulture); }
		}

		internal static string ExistingDisplayFwVersionStr {
			get { return ResourceManager.GetString("ExistingDisplayFwVersionStr", resourceCulture); }
		}

		internal static string FilenameErrorStr {
			get { return ResourceManager.GetString("FilenameErrorStr", resourceCulture); }
		}

		internal static string FlashUpdateAbortedStr {
			get { return ResourceManager.GetString("FlashUpdateAbortedStr", resourceCulture); }
		}

		internal static string FlashUpdateCancelledStr {
			get { return ResourceManager.GetString("FlashUpdateCancelledStr", resourceCulture); }
		}

		internal static string FlashUpdateCompletedSuccessStr {
			get { return ResourceManager.GetString("FlashUpdateCompletedSuccessStr", resourceCulture); }
		}

		internal static string FlashUpdateStartingStr {
			get { return ResourceManager.GetString("FlashUpdateStartingStr", resourceCulture); }
		}

		internal static string GettingDeviceConfigurationStr {
			get { return ResourceManager.GetString("GettingDeviceConfigurationStr", resourceCulture); }
		}

		internal static string MissingFileStr {
			get { return ResourceManager.GetString("MissingFileStr", resourceCulture); }
		}

		internal static string NewBaseFwVersionStr {
			get { return ResourceManager.GetString("NewBaseFwVersionStr", resourceCulture); }
		}

		internal static string NewDisplayFwVersionStr {
			get { return ResourceManager.GetString("NewDisplayFwVersionStr", resourceCulture); }
		}

		internal static string PassthroughErrorSuffixStr {
			get { return ResourceManager.GetString("PassthroughErrorSuffixStr", resourceCulture); }
		}

		internal static string PermissionsErrorStr {
			get { return ResourceManager.GetString("PermissionsErrorStr", resourceCulture); }
		}

		internal static string PowerCyclePrompt {
			get { return ResourceManager.GetString("PowerCyclePrompt", resourceCulture); }
		}

		internal static string PowerCycleToProgramDisplay1Str {
			get { return ResourceManager.GetString("PowerCycleToProgramDisplay1Str", resourceCulture); }
		}

		internal static string PowerCycleToProgramDisplay2Str {
			get { return ResourceManager.GetString("PowerCycleToProgramDisplay2Str", resourceCulture); }
		}

		internal static string PressOkSolidLight {
			get { return ResourceManager.GetString("PressOkSolidLight", resourceCulture); }
		}

		internal static string ProcessingSfxStr {
			get { return ResourceManager.GetString("ProcessingSfxStr", resourceCulture); }
		}

		internal static string ProgrammingBaseApplicationStr {
			get { return ResourceManager.GetString("ProgrammingBaseApplicationStr", resourceCulture); }
		}

		internal static string ProgrammingBasePassthroughStr {
			get { return ResourceManager.GetString("ProgrammingBasePassthroughStr", resourceCulture); }
		}

		internal static string ProgrammingDisplayStr {
			get { return ResourceManager.GetString("ProgrammingDisplayStr", resourceCulture); }
		}

		internal static string QueryIfUpdateBaseStr {
			get { return ResourceManager.GetString("QueryIfUpdateBaseStr", resourceCulture); }
		}

		internal static string QueryIfUpdateBaseWhenDisplayErrorStr {
			get { return ResourceManager.GetString("QueryIfUpdateBaseWhenDisplayErrorStr", resourceCulture); }
		}

		internal static string QueryIfUpdateDisplayStr {
			get { return ResourceManager.GetString("QueryIfUpdateDisplayStr", resourceCulture); }
		}

		internal static string StartButtonAltTextStr {
			get { return ResourceManager.GetString("StartButtonAltTextStr", resourceCulture); }
		}

		internal static string StatusAreaStartupTextStr {
			get { return ResourceManager.GetString("StatusAreaStartupTextStr", resourceCulture); }
		}

		internal static string StatusTextDelimeterStr {
			get { return ResourceManager.GetString("StatusTextDelimeterStr", resourceCulture); }
		}

		internal static string UpdateErrorTitleStr {
			get { return ResourceManager.GetString("UpdateErrorTitleStr", resourceCulture); }
		}

		internal static string UpdatePackageNotFoundStr {
			get { return ResourceManager.GetString("UpdatePackageNotFoundStr", resourceCulture); }
		}

		internal static string UpdateSuccessfulMsgBoxStr {
			get { return ResourceManager.GetString("UpdateSuccessfulMsgBoxStr", resourceCulture); }
		}

		internal static string UpdateUnsuccessfulMgsBoxStr {
			get { return ResourceManager.GetString("UpdateUnsuccessfulMgsBoxStr", resourceCulture); }
		}

		internal static string UpdateUnsuccessfulNoRetryMgsBoxStr {
			get { return ResourceManager.GetString("UpdateUnsuccessfulNoRetryMgsBoxStr", resourceCulture); }
		}

		internal static string VerifyFwCompleteStr {
			get { return ResourceManager.GetString("VerifyFwCompleteStr", resourceCulture); }
		}

		internal static string VerifyingFwStr {
			get { return ResourceManager.GetString("VerifyingFwStr", resourceCulture); }
		}

		internal static string WarningNoPassthroughConnectionStr {
			get { return ResourceManager.GetString("WarningNoPassthroughConnectionStr", resourceCulture); }
		}

		internal static string WritingFwCompleteStr {
			get { return ResourceManager.GetString("WritingFwCompleteStr", resourceCulture); }
		}

		internal static string WritingFwStr {
			get { return ResourceManager.GetString("WritingFwStr", resourceCulture); }
		}
	}
}
