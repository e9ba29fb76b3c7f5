// Stand-in for the Unity engine's physics types: they hold their values; there is no physics engine.
// Contacts are not computed: whoever plays the physics (the start, a test) sets the held values
// (WheelCollider.isGrounded, a Collision's collider and contacts) and sends OnCollisionEnter and the like.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public float steerAngle;
		/// <summary>Wheel turning speed, revolutions per minute. Nothing is simulated, so it stays as set (0 at first).</summary>
		public float rpm { get; set; }
		/// <summary>Whether the wheel touches the ground. Nothing is simulated, so it stays as set (false at first).</summary>
		public bool isGrounded { get; set; }

		/// <summary>No ground contact is computed, so there is never a hit to report.</summary>
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = default(WheelHit);
			return false;
		}
	}

	public struct WheelHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public bool isKinematic;
		public Vector3 centerOfMass;
		public RigidbodyConstraints constraints;
		float maxAngularVelocity = 7f;

		public void SetMaxAngularVelocity(float a) { maxAngularVelocity = a; ClampAngular(); }

		/// <summary>Changes the velocity as the force would over one fixed step; nothing else moves (no simulation).</summary>
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			velocity += VelocityChange(force, mode);
			ApplyConstraints();
		}

		/// <summary>The force at a world point: it changes the velocity, and its moment about the centre of mass
		/// changes the angular velocity (taken with a unit inertia per unit of mass).</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			if (isKinematic) return;
			velocity += VelocityChange(force, mode);
			angularVelocity += VelocityChange(Vector3.Cross(position - worldCenterOfMass, force), mode);
			ApplyConstraints();
		}

		/// <summary>A push away from an explosion at position, fading linearly to nothing at radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			if (isKinematic) return;
			Vector3 away = worldCenterOfMass - explosionPosition;
			float distance = away.magnitude;
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			AddForce(away.normalized * (explosionForce * falloff), ForceMode.Force);
		}

		/// <summary>A torque in world axes; changes the angular velocity (unit inertia per unit of mass).</summary>
		public void AddTorque(Vector3 torque)
		{
			if (isKinematic) return;
			angularVelocity += VelocityChange(torque, ForceMode.Force);
			ApplyConstraints();
		}

		/// <summary>A torque in the body's own axes; changes the angular velocity (unit inertia per unit of mass).</summary>
		public void AddRelativeTorque(Vector3 torque)
		{
			if (isKinematic) return;
			angularVelocity += VelocityChange(transform.rotation * torque, ForceMode.Force);
			ApplyConstraints();
		}

		/// <summary>The velocity of a world point that moves with the body.</summary>
		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
		}

		Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		Vector3 VelocityChange(Vector3 f, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: return f * (Time.fixedDeltaTime / m);
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				case ForceMode.Impulse: return f / m;
				default: return f;
			}
		}

		void ApplyConstraints()
		{
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0f;
			ClampAngular();
		}

		void ClampAngular()
		{
			if (angularVelocity.sqrMagnitude > maxAngularVelocity * maxAngularVelocity)
				angularVelocity = angularVelocity.normalized * maxAngularVelocity;
		}
	}

	/// <summary>What OnCollisionEnter receives; whoever plays the physics fills it in.</summary>
	public class Collision
	{
		public Collider collider { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	/// <summary>Scene queries. There is no physics scene, so they find nothing.</summary>
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
	}

	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112,
		FreezeAll = 126,
	}
}
