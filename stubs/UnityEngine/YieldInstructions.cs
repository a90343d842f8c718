// Stands in for Unity's engine (UnityEngine): what a coroutine may yield, and the running coroutine
// itself. The player loop (StandInEngine) resumes each one when its wait is over.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float resumeTime;
		internal int yieldFrame;
		internal bool yieldedInNested;
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool activated;
		internal int requestFrame;

		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get { return activated; } }

		// As in Unity, loading stops at 0.9 while activation is held back.
		public float progress { get { return activated ? 1f : Time.frameCount > requestFrame ? 0.9f : 0f; } }
	}
}
