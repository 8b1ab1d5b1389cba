// Stand-in for the Unity engine's scripting base classes: Behaviour, MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;

namespace UnityEngine {
	public class Behaviour : Component {
		[SerializeField] bool isEnabled = true;
		/// <summary>
		/// The setter only stores the flag, whereas Unity also calls OnEnable or OnDisable when it
		/// changes.
		/// </summary>
		public bool enabled { get => isEnabled; set => isEnabled = value; }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Call { owner = this, method = methodName, due = Time.time + time });
	}

	public sealed class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal Func<bool> waitUntil;
		internal int frame;
		internal bool done;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
