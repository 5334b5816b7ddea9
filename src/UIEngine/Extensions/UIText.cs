namespace UIEngine.Extensions
{
    /// <summary>
    /// Rich text tags for UI texts.
    /// </summary>
    public static class UIText
    {
        #region Methods
        /// <summary>
        /// e.g. "x5".StringColor("#ff0") gives "&lt;color=#ff0&gt;x5&lt;/color&gt;".
        /// </summary>
        public static string StringColor(this string text, string color)
        {
            return "<color=" + color + ">" + text + "</color>";
        }

        public static string StringSize(this string text, int size)
        {
            return "<size=" + size + ">" + text + "</size>";
        }
        #endregion
    }
}
