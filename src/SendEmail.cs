using System;
using UnityEngine;

/// <summary>
/// Opens the mail client with a feedback mail to the developers.
/// </summary>
public static class SendEmail
{
    private const string Address = "feedback@example.com";

    public static void SendEmailToUS()
    {
        string subject = Uri.EscapeDataString("Feedback");
        string body = Uri.EscapeDataString("Platform: " + Application.platform + "\n\n");
        Application.OpenURL("mailto:" + Address + "?subject=" + subject + "&body=" + body);
    }
}
