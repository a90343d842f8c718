// Stands in for Unity's engine (UnityEngine): the base of the game's scripts. The player loop
// (StandInEngine) calls their Awake, OnEnable, Start, Update... and runs their coroutines and invokes.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return StandInEngine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = StandInEngine.CallByName(this, methodName, value) as IEnumerator;
			return routine == null ? null : StandInEngine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { StandInEngine.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { StandInEngine.StopCoroutines(this, c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { StandInEngine.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { StandInEngine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { StandInEngine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { StandInEngine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { StandInEngine.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { StandInEngine.CancelInvokes(this, methodName); }
		public bool IsInvoking() { return StandInEngine.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return StandInEngine.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
