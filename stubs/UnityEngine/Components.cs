// Stand-in for the Unity engine: the built-in components and assets the scripts use. Nothing is
// rendered or played, and there is no physics engine: a Rigidbody only moves by its velocity.
using System;

namespace UnityEngine {

public class Rigidbody : Component {
	public Vector3 velocity, angularVelocity;
	public float mass = 1, drag;
	public bool useGravity = true;
}

public class Collider : Component {
	public Rigidbody attachedRigidbody {
		get {
			for (Transform t = transform; t != null; t = t.parent)
				if (t.rigidbody) return t.rigidbody;
			return null;
		}
	}
}

public class WheelCollider : Collider {
	/// <summary>Set by the host: whether the car's wheels touch ground.</summary>
	public static bool groundContact = true;
	public Vector3 center;
	public float radius = 0.5f, suspensionDistance = 0.2f, rpm;

	public bool GetGroundHit(out WheelHit hit) {
		hit = new WheelHit();
		if (!groundContact || !gameObject.activeInHierarchy) return false;
		hit.normal = transform.up;
		hit.point = transform.position - hit.normal * radius;
		return true;
	}
}

public static class Physics {
	public static Vector3 gravity = new Vector3(0, -9.81f, 0);
	// There is no geometry, so a ray never hits.
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) {
		hit = new RaycastHit();
		return false;
	}
}

public class AudioClip : Object { }

public class AudioSource : Behaviour {
	public bool isPlaying { get; private set; }
	public void Play() => isPlaying = true;
	public void Stop() => isPlaying = false;
	public void PlayOneShot(AudioClip clip) { }
}

public class GUIText : Behaviour {
	public string text = "";
	public int fontSize;
}

public class Camera : Behaviour {
	public float fieldOfView = 60;
}

public class Texture : Object {
	public int width = 64, height = 64;
}

public class Texture2D : Texture {
	public Texture2D(int width, int height) { this.width = width; this.height = height; }
}

public class Material : Object { }

public static class RenderSettings {
	public static Material skybox;
}

public static class iPhoneSettings {
	public static bool screenCanDarken = true;
}
}
