// Stand-in for UnityEngine's rendering objects: Texture, Sprite, Material (keeps its values by name),
// Renderer, Camera, Animator (records triggers), and the render pipeline assets and GraphicsSettings.
// Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        /// <summary>The "_Color" property.</summary>
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetColor(string name, Color value) => colors[name] = value;

        public void SetFloat(string name, float value) => floats[name] = value;

        public void SetTexture(string name, Texture value) => textures[name] = value;

        public Color GetColor(string name) => colors.GetValueOrDefault(name);

        public float GetFloat(string name) => floats.GetValueOrDefault(name);

        public Texture GetTexture(string name) => textures.GetValueOrDefault(name);
    }

    public class Renderer : Component
    {
        /// <summary>Four blank materials to begin with, since scenes are not written.</summary>
        public Material[] materials = { new Material(), new Material(), new Material(), new Material() };

        public Material material { get => materials[0]; set => materials[0] = value; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first Camera of the loaded scene; when there is none, a blank "Main Camera" object with one is made.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.objects)
                {
                    Camera found = go.InWorld ? go.Existing<Camera>() : null;
                    if (found != null)
                    {
                        return found;
                    }
                }
                return new GameObject("Main Camera").AddComponent<Camera>();
            }
        }
    }

    public class Animator : Behaviour
    {
        public List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
    }
}

namespace UnityEngine.Rendering
{
    public class RenderPipelineAsset : Object
    {
    }

    public static class GraphicsSettings
    {
        public static RenderPipelineAsset renderPipelineAsset { get; set; }
    }
}

namespace UnityEngine.Experimental.Rendering.LightweightPipeline
{
    public class LightweightPipelineAsset : UnityEngine.Rendering.RenderPipelineAsset
    {
    }
}
