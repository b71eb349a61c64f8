// Stand-in for Unity's built-in components the scripts touch: SpriteRenderer, Canvas, AudioSource (no rendering, no sound).
namespace UnityEngine
{
	public class SpriteRenderer : Component
	{
		public int sortingOrder;
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Canvas : Component
	{
		public int sortingOrder;
	}

	/// <summary>Keeps its clip, volume and loop flag; Play/Stop only set isPlaying.</summary>
	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
