/*
 * Two native dialog modes: web view dialog (0) or fast-app-switch share dialog (1).
 */
using UnityEngine;

namespace NativeDialogModes {
	public enum eModes {
		WEBVIEW_DIALOG_MODE = 0,
        FAST_APP_SWITCH_SHARE_DIALOG = 1
	}
}
