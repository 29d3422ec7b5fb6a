// Stand-in for Unity's physics, camera and navigation. Every Collider is a sphere (the shape
// stand-in); there is no navigation mesh: an agent walks in a straight line.
using System;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public struct Ray
    {
        private Vector3 m_direction;
        public Vector3 origin;
        public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + m_direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>The nearest hit among enabled colliders on active objects whose layer is in the
        /// mask; a ray that starts inside a sphere does not hit it.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (var c in Host.FindAll<Collider>())
            {
                if (!c.isActiveAndEnabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 centre = c.transform.position + c.transform.rotation * c.center;
                Vector3 toCentre = centre - ray.origin;
                if (toCentre.magnitude <= c.radius) continue;
                float along = Vector3.Dot(toCentre, ray.direction);
                float miss2 = Vector3.Dot(toCentre, toCentre) - along * along;
                if (along < 0 || miss2 > c.radius * c.radius) continue;
                float distance = along - (float)Math.Sqrt(c.radius * c.radius - miss2);
                if (distance > maxDistance || distance >= hitInfo.distance) continue;
                Vector3 point = ray.GetPoint(distance);
                hitInfo = new RaycastHit { point = point, normal = (point - centre).normalized, collider = c, distance = distance };
            }
            return hitInfo.collider != null;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>Through a pinhole at the camera's transform.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            float x = (pos.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height;
            float y = (pos.y / Screen.height * 2 - 1) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    public class NavMeshAgent : Behaviour
    {
        private bool hasDestination;
        private Vector3 m_destination;
        public float speed = 3.5f;
        public float stoppingDistance;
        public Vector3 velocity;

        public Vector3 destination { get { return m_destination; } set { SetDestination(value); } }

        /// <summary>
        /// Every destination is accepted and true returned; Unity's agent returns false when it
        /// cannot place the request on a navigation mesh.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            m_destination = target;
            hasDestination = true;
            return true;
        }

        /// <summary>Straight-line distance to the destination; 0 before one is set.</summary>
        public float remainingDistance { get { return hasDestination ? Vector3.Distance(transform.position, m_destination) : 0; } }

        /// <summary>
        /// Full speed is reached in one step and the transform is never turned; Unity's agent
        /// speeds up by its acceleration and by default rotates to face its movement.
        /// </summary>
        internal void Step(float deltaTime)
        {
            float left = remainingDistance - stoppingDistance;
            if (left <= 0) { velocity = Vector3.zero; return; }
            Vector3 direction = (m_destination - transform.position).normalized;
            velocity = direction * speed;
            transform.position += direction * Math.Min(left, speed * deltaTime);
        }
    }
}
