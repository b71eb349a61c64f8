// Stand-in for Unity's UnityEngine.Events (UnityEvent.Invoke) and UnityEngine.EventSystems.UIBehaviour.
namespace UnityEngine.Events
{
	/// <summary>The listeners a scene wires up are not known to the stand-in and no script adds any, so Invoke calls nothing.</summary>
	public class UnityEvent
	{
		public void Invoke() { }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
}
