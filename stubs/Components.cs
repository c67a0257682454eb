// Stand-in for Unity's rendering, UI, animation, audio, 2D physics and event-system components
// (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems): plain state, each telling it in ToString.
// No picture or sound is made; the 2D triggers are sent by the player loop in Engine.cs.
namespace UnityEngine {

	public class Sprite : Object { }

	public class SpriteRenderer : Component {
		public Color color = new Color(1, 1, 1, 1);
		public override string ToString() => "SpriteRenderer " + (Color32)color;
	}

	public class Animator : Behaviour {
		public string trigger { get; private set; }
		public void SetTrigger(string name) => trigger = name;
		public void Rebind() => trigger = null;
		public override string ToString() => "Animator trigger " + trigger;
	}

	public class AudioSource : Behaviour {
		public float volume = 1;
		public override string ToString() => "AudioSource volume " + volume;
	}

	public class TrailRenderer : Component {
		public void Clear() { }
	}

	public class Collider2D : Behaviour { }

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		public Vector2 offset;
		internal Vector3 center => transform.position + transform.rotation * offset;
		public override string ToString() => "CircleCollider2D radius " + radius;
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text = "";
		public override string ToString() => $"Text \"{text}\"";
	}

	public class RawImage : Component {
		public Color color = new Color(1, 1, 1, 1);
		public override string ToString() => "RawImage " + (Color32)color;
	}
}

namespace UnityEngine.EventSystems {

	public class PointerEventData {
		public Vector2 delta;
	}

	public interface IDragHandler {
		void OnDrag(PointerEventData eventData);
	}
}
