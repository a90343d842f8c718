// Stands in for Unity's engine (UnityEngine): a legacy Animation as a data holder of its play state.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		bool playing;

		public bool isPlaying { get { return playing; } }

		public bool Play() { playing = true; return true; }
		public bool Play(string animation) { playing = true; return true; }
		public void Stop() { playing = false; }
		public void Stop(string name) { playing = false; }
	}
}
