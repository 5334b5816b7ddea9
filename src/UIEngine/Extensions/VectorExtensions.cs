using UnityEngine;

namespace UIEngine.Extensions
{
    public static class VectorExtensions
    {
        #region Methods
        /// <summary>
        /// A world position in the canvas's units, rounded to whole pixels: [0] measured from the
        /// anchor point between anchorMin and anchorMax of the canvas (an anchored position), [1]
        /// from the canvas's centre.
        /// </summary>
        public static Vector2[] PixelAdjustPoint(this Vector3 worldPos, Vector2 anchorMin, Vector2 anchorMax, Canvas canvas)
        {
            RectTransform rect = canvas.GetComponent<RectTransform>();
            Vector3 scale = rect.localScale;
            Vector2 local = new Vector2(
                System.MathF.Round((worldPos.x - rect.position.x) / scale.x),
                System.MathF.Round((worldPos.y - rect.position.y) / scale.y));
            Vector2 anchor = new Vector2(
                ((anchorMin.x + anchorMax.x) * 0.5f - 0.5f) * rect.rect.width,
                ((anchorMin.y + anchorMax.y) * 0.5f - 0.5f) * rect.rect.height);
            return new Vector2[] { new Vector2(local.x - anchor.x, local.y - anchor.y), local };
        }
        #endregion
    }
}
