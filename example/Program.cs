/*
 * Reads commands from standard input and drives the game with them. Main registers the scenes,
 * prints each index and name, opens scene 0, then passes each typed line to Do and writes what it
 * returns. Do splits the line into words and finds the scene's GameControl. Depending on the first
 * word it advances time through Host, calls the car control's touch handlers, poses the car,
 * invokes a GameControl method by name, hides an object, presses Escape for one frame, or renders
 * the screen through Show.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: starts in scene 0, runs the frames and turns typed lines into the
/// touches, taps and back key of the phone.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Scenes.Register();
        for (int i = 0; i < Host.scenes.Count; i++)
        {
            Console.WriteLine("scene " + i + ": " + Host.scenes[i].name);
        }
        Host.Load(0);
        for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            try
            {
                Console.Write(Do(line));
            }
            catch (Exception exception)
            {
                // A failing command only prints its error; the loop goes on with the next line.
                Host.Report(exception);
            }
        }
    }

    public static T Find<T>()
    {
        // Returns the first component of type T in Host.objects' creation order, or null when no
        // object has one, as for GameControl while scene 0 is open.
        return Host.objects.Select(obj => obj.GetComponent<T>()).FirstOrDefault(found => found != null);
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Carries out one command and returns what it shows.
    /// </summary>
    public static string Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameControl game = Find<GameControl>();
        switch (words.FirstOrDefault())
        {
            case null:
                return "";
            case "wait":
                // Host.Run rounds seconds over the 0.02 frame time, so "wait 1" runs 50 frames.
                Host.Run(Number(words[1]));
                return "";
            case "down":
                game.carControl.PoinDown();
                return "";
            case "up":
                game.carControl.PoinUp();
                return "";
            case "drift":
                // The drift clip's pose: turned about y and moved sideways
                game.carControl.carControl.localRotation = Quaternion.Euler(0, Number(words[1]), 0);
                game.carControl.carControl.localPosition = new Vector3(words.Length > 2 ? Number(words[2]) : 0, 0, 0);
                return "";
            case "tap":
                // The second word names a public GameControl method. A third word is a 1-based
                // garage slot, so "tap Name 3" passes carGrids[2] as its one argument; without a
                // third word the method gets no arguments.
                object[] args = words.Length > 2 ? new object[] { game.carGrids[int.Parse(words[2]) - 1] } : null;
                typeof(GameControl).GetMethod(words[1]).Invoke(game, args);
                return "";
            case "hide":
                Host.objects.First(obj => obj.name == words[1]).SetActive(false);
                return "";
            case "back":
                Input.Press(KeyCode.Escape);
                Host.Frame();
                return "";
            case "show":
                return Show(game);
            default:
                return "unknown command: " + line + "\n";
        }
    }

    /// <summary>
    /// The screen: what each active object shows, under its parent's name, the car, and the tagged
    /// colliders near it.
    /// </summary>
    static string Show(GameControl game)
    {
        var screen = new StringBuilder();
        foreach (GameObject obj in Host.objects.Where(obj => obj.activeInHierarchy))
        {
            // An object shows the first of these it has: a Text's text, a Slider's value with at
            // most two decimals (0.5 as "0.5", 1 as "1"), or an Image's sprite name. An Image
            // without a sprite shows nothing.
            string shown = obj.GetComponent<Text>()?.text ?? obj.GetComponent<Slider>()?.value.ToString("0.##", CultureInfo.InvariantCulture) ?? obj.GetComponent<Image>()?.sprite?.name;
            if (shown != null)
            {
                Transform parent = obj.transform.parent;
                screen.AppendLine((parent == null ? "" : parent.gameObject.name + "/") + obj.name + ": " + shown);
            }
        }
        if (game != null)
        {
            Vector3 car = game.carControl.targetCar.position;
            screen.AppendLine(FormattableString.Invariant($"car z {car.z:0.#} speed {game.carControl.topSpeed:0.#}"));
            // With the car at the origin, a parked box at x -12, z 30 is about 32.3 away and
            // listed, while one at z 60 is about 61.2 away and left out.
            foreach (GameObject obj in Host.objects.Where(obj => obj.activeInHierarchy && obj.tag != "Untagged" && obj.GetComponent<BoxCollider>() != null))
            {
                Vector3 at = obj.transform.position;
                if (Vector3.Distance(at, car) < 60)
                {
                    screen.AppendLine(FormattableString.Invariant($"{obj.tag} x {at.x:0.#} z {at.z:0.#}"));
                }
            }
        }
        return screen.ToString();
    }
}
