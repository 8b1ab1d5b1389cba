// Stand-in helper for the sign-in stand-ins: like the real SDKs, they answer on a later frame, so
// their callbacks wait here and run in the next Update of a hidden object that outlives scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook {
	internal class Later : MonoBehaviour {
		static readonly List<Action> queue = new List<Action>();
		static Later runner;

		public static void Run(Action action) {
			queue.Add(action);
			if (!runner) {
				GameObject go = new GameObject("SignInCallbacks");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<Later>();
			}
		}

		void Update() {
			Action[] due = queue.ToArray();
			queue.Clear();
			foreach (Action action in due) {
				action();
			}
		}
	}
}
