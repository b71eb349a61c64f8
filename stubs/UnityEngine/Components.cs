// Stand-in for Unity's built-in components the scripts touch: SpriteRenderer, Canvas, AudioSource (no rendering, no sound).
namespace UnityEngine
{
	public class Renderer : Component
	{
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder;
	}

	/// <summary>Keeps its clip, volume and loop flag; Play/Stop only set isPlaying.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
