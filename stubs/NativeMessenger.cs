// Stand-in for the device's native alert: the message is logged and kept (lastAlert), and the alert
// is closed at once, which runs the callback.
using System;
using UnityEngine;

public static class NativeMessenger
{
    public static string lastAlert;

    public static void ShowAlert(string message, Action closed)
    {
        lastAlert = message;
        Debug.Log("Alert: " + message);
        if (closed != null) closed();
    }
}
