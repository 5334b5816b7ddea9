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
            Vector2 local = new Vector2(
                System.MathF.Round((worldPos.x - rect.position.x) / rect.localScale.x),
                System.MathF.Round((worldPos.y - rect.position.y) / rect.localScale.y));
            Vector2 anchor = (anchorMin + anchorMax) * 0.5f - new Vector2(0.5f, 0.5f);
            anchor = new Vector2(anchor.x * rect.rect.width, anchor.y * rect.rect.height);
            return new Vector2[] { local - anchor, local };
        }
        #endregion
    }
}
