using System;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Hosts the rooms scene: runs the frames, prints the log and the visible texts, and delivers
    /// taps typed as "&lt;object name&gt; &lt;method&gt; [argument]".
    /// </summary>
    public static class Program
    {
        const float StepSeconds = 1f;

        static TextWriter output;
        static MainSceneParts scene;
        static int printedLogs;

        public static int Main(string[] args)
        {
            // The engine echoes its log to the console; here it is printed from Engine.Logs.
            output = Console.Out;
            Console.SetOut(TextWriter.Null);

            Engine.Reset();
            string folder = Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N"));
            string bundles = Path.Combine(folder, "Bundles");
            // No text tables are shipped: the phrase tables are not found there.
            Application.streamingAssetsPath = Path.Combine(folder, "StreamingAssets");
            Application.persistentDataPath = Path.Combine(folder, "Data");
            Directory.CreateDirectory(Application.streamingAssetsPath);
            Directory.CreateDirectory(Application.persistentDataPath);
            MainScene.WriteBundles(bundles);

            // A player who has been through the first-run tutorial.
            PlayerPrefs.SetInt("TutorialCompleted", 0);

            scene = MainScene.Create(bundles);
            Step("start");
            output.WriteLine("Type taps as '<object name> <method> [argument]', e.g. 'Kitchen OnPress'.");

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                Tap(line);
                Step(line);
            }

            Engine.Run(3f);
            Step("end");
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
            return 0;
        }

        static void Tap(string line)
        {
            string[] words = line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2)
            {
                output.WriteLine("A tap is '<object name> <method> [argument]'");
                return;
            }
            // A room button is a copy of its prefab, so "Kitchen" finds "Kitchen(Clone)".
            GameObject target = GameObject.Find(words[0]) ?? GameObject.Find(words[0] + "(Clone)");
            if (target == null)
            {
                output.WriteLine("No active object named " + words[0]);
                return;
            }
            int number;
            if (words.Length < 3)
            {
                target.SendMessage(words[1]);
            }
            else if (int.TryParse(words[2], out number))
            {
                target.SendMessage(words[1], number);
            }
            else
            {
                target.SendMessage(words[1], words[2]);
            }
        }

        // Runs the frames, giving downloads real time to arrive, then prints what is new in the log
        // and every visible text.
        static void Step(string title)
        {
            int frames = (int)(StepSeconds / Engine.FrameLength);
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
                Thread.Sleep(2);
            }

            output.WriteLine();
            output.WriteLine("=== " + title + " (game time " + Time.time.ToString("f2") + " s)");
            for (; printedLogs < Engine.Logs.Count; printedLogs++)
            {
                output.WriteLine("log: " + Engine.Logs[printedLogs]);
            }
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                output.WriteLine(PathOf(text.transform) + ": " + text.text);
            }
            // What the room shows from its bundles: the weather view and the girl.
            if (scene.RoomView.activeInHierarchy)
            {
                StringBuilder shown = new StringBuilder();
                foreach (Transform part in new[] { scene.Weather, scene.Graphics })
                {
                    foreach (Transform child in part)
                    {
                        shown.Append(" " + PathOf(child));
                    }
                }
                output.WriteLine("room shows:" + (shown.Length > 0 ? shown.ToString() : " nothing from its bundles"));
            }
        }

        static string PathOf(Transform transform)
        {
            StringBuilder path = new StringBuilder(transform.name);
            for (Transform parent = transform.parent; parent != null; parent = parent.parent)
            {
                path.Insert(0, parent.name + "/");
            }
            return path.ToString();
        }
    }
}
