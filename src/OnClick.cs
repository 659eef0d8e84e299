using UnityEngine;

/// <summary>
///  <para>
/// described callbacks that will be received from native code after use NativeDialog.Show()
/// see IOSAbstractManager.cs -> showNativeDialog(string modeString, string title, string message, string positiveButton);
/// for more information
/// </para>
/// </summary>
public delegate void OnVoidDelegate();
