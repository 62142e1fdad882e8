using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start program: plays the engine's part for the title scene ("Logo") on the engine stand-in.
/// It builds the title's Start button, takes the tap on Start (Enter) and presses OK on a message
/// box (Enter), and prints each scene that loads and each message box's text.
/// </summary>
public static class Program
{
    public static void Main()
    {
        StartButton startButton = null;
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine("[scene] " + scene.name);
            if (scene.name == "Logo")
            {
                startButton = StandIn.Build<StartButton>("StartButton");
            }
        };
        StandIn.LoadFirstScene("Logo");

        while (!StandIn.QuitRequested)
        {
            Console.WriteLine("Press Enter to tap Start.");
            if (Console.ReadLine() == null)
            {
                return;
            }
            var scene = Application.loadedLevelName;
            startButton.OnClick();
            StandIn.RunUntil(() => Application.loadedLevelName != scene || MessageBoxText() != null, 30);
            while (MessageBoxText() != null && !StandIn.QuitRequested)
            {
                Console.WriteLine("[message] " + MessageBoxText().Replace("\n", ""));
                Console.WriteLine("Press Enter for OK.");
                Console.ReadLine();
                GameObject.Find("MessageBox(Clone)").GetComponent<MessageBox>().ClickOKButton();
                StandIn.Run(1);
            }
            if (Application.loadedLevelName == "Tutorial" || Application.loadedLevelName == "Home")
            {
                return;
            }
        }
    }

    static string MessageBoxText()
    {
        var box = GameObject.Find("MessageBox(Clone)");
        return box == null ? null : box.GetComponent<MessageBox>().messageText.text;
    }
}
