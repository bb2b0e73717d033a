namespace WireEditor
{
    /// <summary>
    /// WireCanvas上のヒットチェックのタイプ
    /// </summary>
    public enum HitType
    {
        /// <summary>
        /// Tells whether a hit on the canvas landed on an anchor or on a line.
        /// </summary>
        HIT_ANCHOR,              // アンカー上
        HIT_LINE                 // ライン上
    }
}
