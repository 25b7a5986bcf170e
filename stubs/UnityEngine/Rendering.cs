// Stand-in for UnityEngine's Renderer, SpriteRenderer and Camera (state only, nothing is drawn; the camera maps
// screen and world points as an orthographic one does).
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; }

        /// <summary>The enabled camera tagged "MainCamera" on an active object, else the first such camera.</summary>
        public static Camera main
        {
            get
            {
                var cams = Engine.FindObjects<Camera>().Where(c => c.enabled).ToList();
                return cams.FirstOrDefault(c => c.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }

        /// <summary>Screen pixels (origin bottom left) to the world point at the camera's depth plus <c>z</c>.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unitsPerPixel, c.y + (position.y - Screen.height / 2f) * unitsPerPixel, c.z + position.z);
        }
    }
}
