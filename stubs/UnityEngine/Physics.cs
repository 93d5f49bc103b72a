// Stand-in for the Unity engine, not Unity itself: 2D bodies, collisions and the orthographic camera.
// There is no contact detection: the host sends OnCollisionEnter2D with a Collision2D it builds.
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool simulated = true;

        // An impulse adds force / mass to the velocity, and every body's mass is 1.
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;
    }

    public class Collision2D
    {
        public Rigidbody2D rigidbody;
        public Vector2 relativeVelocity;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Engine.Objects.SelectMany(o => o.Components).OfType<Camera>().FirstOrDefault();

        float PixelsPerUnit => Screen.height / 2.0f / orthographicSize;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 Offset = position - transform.position;
            return new Vector3(Offset.x * PixelsPerUnit + Screen.width / 2.0f, Offset.y * PixelsPerUnit + Screen.height / 2.0f, Offset.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position +
            new Vector3((position.x - Screen.width / 2.0f) / PixelsPerUnit, (position.y - Screen.height / 2.0f) / PixelsPerUnit, position.z);
    }
}
