// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): an int kept XOR-ed with a
// random key, and prefs that keep their ints in a small file, one "key=value" a line.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CodeStage.AntiCheat.ObscuredTypes {

	public struct ObscuredInt {
		int key, hidden;

		public static implicit operator ObscuredInt(int value) {
			int key = System.Random.Shared.Next();
			return new ObscuredInt { key = key, hidden = value ^ key };
		}

		public static implicit operator int(ObscuredInt value) => value.hidden ^ value.key;
		public override string ToString() => ((int)this).ToString();
	}

	public static class ObscuredPrefs {
		/// <summary>The file of the prefs, in the working folder; tests point it at a fresh one.</summary>
		public static string path = "prefs.txt";

		static Dictionary<string, int> Read() => !File.Exists(path) ? new Dictionary<string, int>() :
			File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));

		public static int GetInt(string key, int defaultValue) => Read().TryGetValue(key, out int value) ? value : defaultValue;

		public static void SetInt(string key, int value) {
			Dictionary<string, int> prefs = Read();
			prefs[key] = value;
			File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}
}
