// Stand-in for the host that Unity's player is: it adds VersionChecker to a new GameObject, as the first
// scene does, runs frames at a fixed step in real time, and between frames reads commands from standard
// input. When it ends it runs the exit callbacks, as Unity does.
using System;
using System.Globalization;
using System.Threading;
using dorlatro.bike.unity;
using dorlatro.login.unity;
using UnityEngine;

public static class Program
{
    const string Help =
        "commands: button NAME (L_UP L_DOWN L_LEFT L_RIGHT R_UP R_DOWN R_LEFT R_RIGHT) | speed N | steer N |\n" +
        "          key NAME | click X Y | type TEXT | wait SECONDS | pause | resume | screen | quit";

    public static int Main(string[] args)
    {
        if (Array.IndexOf(args, "--no-bike-service") >= 0) BikeAPI.ServiceInstalled = false;
        Console.WriteLine(Help);
        new GameObject("First scene").AddComponent<VersionChecker>();
        Host.Frame();

        string line;
        // Unlike Unity's player, which runs frames all the time, no frame runs while this loop
        // waits for a line, so game time stands still between commands and moves only by the
        // frames a command asks for.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            string arg = words.Length > 1 ? words[1] : string.Empty;
            try
            {
                if (!Command(words[0], arg)) break;
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("? " + e.Message + "\n" + Help);
            }
        }
        Host.Shutdown();
        return 0;
    }

    static bool Command(string verb, string arg)
    {
        switch (verb)
        {
            case "button":
                if (global::Main.g_bikeInput == null) { Console.WriteLine("the bike input is not up yet"); break; }
                BikeAPI.PressButton(global::Main.g_bikeInput.getEBikeButtonValue((eBikeButton)Enum.Parse(typeof(eBikeButton), arg, true)));
                Frames(1);
                break;
            case "speed": BikeAPI.SpeedValue = int.Parse(arg); Frames(1); break;
            case "steer": BikeAPI.TurnValue = int.Parse(arg); Frames(1); break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Frames(1); break;
            case "click":
                string[] xy = arg.Split(' ');
                GUI.Click(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                Frames(1);
                break;
            case "type":
                if (!LoginAPI.TypeText(arg) && !TouchScreenKeyboard.TypeText(arg)) Console.WriteLine("no text box is open");
                Frames(1);
                break;
            // The wait is rounded up to whole frames, each advancing game time by exactly
            // Host.FrameStep rather than by measured real time.
            case "wait": Frames((int)Math.Ceiling(float.Parse(arg, CultureInfo.InvariantCulture) / Host.FrameStep)); break;
            case "pause": Host.Pause(true); break;
            case "resume": Host.Pause(false); break;
            case "screen":
                Console.WriteLine("---- screen " + Screen.width + "x" + Screen.height + " ----");
                foreach (GUIDrawn d in GUI.Drawn) Console.WriteLine(d);
                if (LoginAPI.Waiting != null) Console.WriteLine("Overlay  platform sign-in box: waiting for a name (type NAME)");
                if (TouchScreenKeyboard.Current != null) Console.WriteLine("Overlay  on-screen keyboard: \"" + (TouchScreenKeyboard.Current.secure ? new string('*', (TouchScreenKeyboard.Current.text ?? "").Length) : TouchScreenKeyboard.Current.text) + "\" (type TEXT)");
                Console.WriteLine("----");
                break;
            case "quit": return false;
            default: throw new ArgumentException("unknown command " + verb);
        }
        return true;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Host.QuitRequested; i++)
        {
            Host.Frame();
            Thread.Sleep((int)(Host.FrameStep * 1000));
        }
    }
}
