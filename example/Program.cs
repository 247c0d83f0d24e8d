// The start: plays Unity's part and no more. It registers the scene table, loads "0.SceneLogo" and reads
// commands on standard input, one a line, echoing what happens:
//   wait SECONDS   run frames for that much game time
//   click PATH     a tap on that object (nothing when it is inactive or its button is disabled)
//   key NAME       a key (such as Escape) down for one frame
//   touch X Y      one finger on the screen (or moved); release lifts it
//   show [PATH]    every active object under PATH with its label text or sprite name
//   quit           ends the run, as Application.Quit does
// Log lines (NL, Debug) go to standard error.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Start
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			SceneTable.Register();
			Application.LoadLevel("0.SceneLogo");
			Host.Step();
			Console.WriteLine("started: " + Host.LoadedLevel);
			string line;
			while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
				if (!Run(line.Trim(), Console.Out)) break;
			Console.WriteLine("quit");
			return 0;
		}

		/// <summary>Runs one command; false when the run is to end.</summary>
		public static bool Run(string line, TextWriter output)
		{
			string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return true;
			string arg = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
			case "wait":
				Host.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
				output.WriteLine("time " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " scene " + Host.LoadedLevel);
				break;
			case "click":
				output.WriteLine(Click(arg));
				Host.Step();
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
				Host.Step();
				output.WriteLine("key " + arg);
				break;
			case "touch":
				string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Input.SetTouch(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
				Host.Step();
				output.WriteLine("touch " + arg);
				break;
			case "release":
				Input.ReleaseTouch();
				Host.Step();
				output.WriteLine("release");
				break;
			case "show":
				Show(arg, output);
				break;
			case "quit":
				return false;
			default:
				output.WriteLine("unknown command: " + words[0]);
				break;
			}
			return !Host.QuitRequested;
		}

		/// <summary>A tap, as NGUI delivers it: OnClick to every part of the object.</summary>
		public static string Click(string path)
		{
			GameObject go = Host.Find(path);
			if (go == null) return "no object " + path;
			if (!go.activeInHierarchy) return "inactive " + path;
			if ((go.TryGetComponent(out UIButton button) && !button.isEnabled) || (go.TryGetComponent(out UIImageButton image) && !image.isEnabled))
				return "disabled " + path;
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			return "clicked " + path;
		}

		/// <summary>The renderer: each active object under the path, indented, with what it shows.</summary>
		public static void Show(string path, TextWriter output)
		{
			if (path.Length == 0)
			{
				foreach (GameObject root in Host.Roots) Show(root, 0, output);
				return;
			}
			GameObject go = Host.Find(path);
			if (go == null) output.WriteLine("no object " + path);
			else Show(go, 0, output);
		}

		static void Show(GameObject go, int depth, TextWriter output)
		{
			if (!go.activeInHierarchy) return;
			string what = "";
			if (go.TryGetComponent(out UILabel label)) what = " \"" + label.text + "\"";
			else if (go.TryGetComponent(out UISprite sprite)) what = " [" + sprite.spriteName + "]";
			output.WriteLine(new string(' ', depth * 2) + go.name + what);
			foreach (Transform child in go.transform) Show(child.gameObject, depth + 1, output);
		}
	}
}
