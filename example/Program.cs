// The start: does the engine's part and no more. It builds the scene, runs the frames and reads
// commands from standard input, one a line (see README).
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;

public static class Program
{
    public static void Main()
    {
        Scene.Build();
        Loop.StartScene();
        Loop.Frame();
        string line;
        while (!Loop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Command(line.Trim(), true));
        }
    }

    /// <summary>
    /// Runs one command; paced, the frames of a wait take their game time on the clock too, so
    /// that a copy on the other end of the network has time to answer.
    /// </summary>
    public static string Command(string line, bool paced)
    {
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string argument = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        switch (verb)
        {
            case "click":
                GameObject target = GameObject.Find(argument);
                if (target == null) return "no object " + argument;
                Loop.Click(target);
                break;
            case "key":
                Loop.Key(argument);
                break;
            case "press":
                Loop.Press(argument);
                Loop.Frame();
                return Loop.Pressed ? string.Empty : "nothing to press: " + argument;
            case "touch":
                Touches(argument.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                return string.Empty;
            case "wait":
                float seconds = float.Parse(argument, CultureInfo.InvariantCulture);
                for (float t = 0; t < seconds; t += Time.deltaTime)
                {
                    Loop.Frame();
                    if (paced) Thread.Sleep((int)(Time.deltaTime * 1000));
                    if (Loop.QuitRequested) break;
                }
                return string.Empty;
            case "screen":
                return Loop.Screen();
            case "":
                break;
            default:
                return "unknown command: " + line;
        }
        Loop.Frame();
        return string.Empty;
    }

    /// <summary>
    /// touch swipe X0 Y0 X1 Y1 (one finger), touch pinch D0 D1 (two fingers, from distance D0 to
    /// D1 around the screen's centre), touch tap X Y (a double tap); one frame a touch phase.
    /// </summary>
    static void Touches(string[] words)
    {
        float[] v = Array.ConvertAll(words[1..], w => float.Parse(w, CultureInfo.InvariantCulture));
        Vector2 centre = new Vector2(Screen.width / 2, Screen.height / 2);
        switch (words[0])
        {
            case "swipe":
                Vector2 from = new Vector2(v[0], v[1]), to = new Vector2(v[2], v[3]);
                Finger(TouchPhase.Began, from, Vector2.zero, 1);
                for (int i = 1; i <= 5; i++)
                {
                    Finger(TouchPhase.Moved, from + (to - from) * (i / 5f), (to - from) / 5f, 1);
                }
                Finger(TouchPhase.Ended, to, Vector2.zero, 1);
                break;
            case "pinch":
                for (int i = 1; i <= 5; i++)
                {
                    float d = v[0] + (v[1] - v[0]) * i / 5f, step = (v[1] - v[0]) / 10f;
                    Loop.Touch(Touch(TouchPhase.Moved, centre - new Vector2(d / 2, 0), new Vector2(-step, 0), 1),
                               Touch(TouchPhase.Moved, centre + new Vector2(d / 2, 0), new Vector2(step, 0), 1));
                    Loop.Frame();
                }
                break;
            case "tap":
                Finger(TouchPhase.Began, new Vector2(v[0], v[1]), Vector2.zero, 1);
                Finger(TouchPhase.Ended, new Vector2(v[0], v[1]), Vector2.zero, 1);
                Finger(TouchPhase.Began, new Vector2(v[0], v[1]), Vector2.zero, 2);
                Finger(TouchPhase.Ended, new Vector2(v[0], v[1]), Vector2.zero, 2);
                break;
        }
        Loop.Frame();
    }

    static void Finger(TouchPhase phase, Vector2 position, Vector2 delta, int taps)
    {
        Loop.Touch(Touch(phase, position, delta, taps));
        Loop.Frame();
    }

    static Touch Touch(TouchPhase phase, Vector2 position, Vector2 delta, int taps)
    {
        return new Touch { phase = phase, position = position, deltaPosition = delta, tapCount = taps };
    }
}
