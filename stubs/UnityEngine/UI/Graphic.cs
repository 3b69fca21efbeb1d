// Stand-in for UnityEngine.UI.Graphic, Image and Text and UnityEngine.RectTransform's sizeDelta (Unity engine), written for the game's scripts.
// CrossFadeAlpha/CrossFadeColor ease the colour itself over the duration, in the graphic's own Update.
namespace UnityEngine
{
    public partial class RectTransform
    {
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        Material mat;
        Color from, to; float length, elapsed = -1; bool unscaled, rgb, alpha;

        public virtual Material material { get => mat ??= new Material(Shader.Find("UI/Default")); set => mat = value; }
        public RectTransform rectTransform => transform as RectTransform;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
            => Fade(new Color(color.r, color.g, color.b, alpha), duration, ignoreTimeScale, false, true);
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
            => Fade(targetColor, duration, ignoreTimeScale, true, useAlpha);

        // A new fade replaces a running one; zero duration, or an inactive graphic, takes the target at once.
        void Fade(Color target, float duration, bool ignoreTimeScale, bool rgb, bool alpha)
        {
            from = color; to = target; length = duration; elapsed = 0; unscaled = ignoreTimeScale; this.rgb = rgb; this.alpha = alpha;
            if (duration <= 0 || !isActiveAndEnabled) Apply(1f);
        }

        void Apply(float k)
        {
            Color c = Color.Lerp(from, to, k);
            color = new Color(rgb ? c.r : color.r, rgb ? c.g : color.g, rgb ? c.b : color.b, alpha ? c.a : color.a);
            if (k >= 1f) elapsed = -1;
        }

        void Update()
        {
            if (elapsed < 0) return;
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            Apply(System.Math.Min(1f, elapsed / length));
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
