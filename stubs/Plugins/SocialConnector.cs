// Stand-in for the share-sheet plug-in (SocialConnector): it receives the post (service, text,
// address and image file), keeps the last one and prints it; nothing is sent anywhere.
using System;

public static class SocialConnector
{
    public enum ServiceType
    {
        twitter,
        facebook,
        line,
    }

    public static ServiceType LastService { get; private set; }
    public static string LastText { get; private set; }
    public static string LastImagePath { get; private set; }

    public static void PostMessage(ServiceType type, string text, string url, string imagePath)
    {
        LastService = type;
        LastText = text + url;
        LastImagePath = imagePath;
        Console.WriteLine("[share " + type + "] " + LastText + " (" + imagePath + ")");
    }
}
