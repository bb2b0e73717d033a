/*
 * Holds shared board settings as static readonly values: grid pitch, board width and height,
 * maximum scale, and four wire colour strings made by calling ToString on WPF named colours.
 */
using System.Windows.Media;

namespace WireEditor
{
    public static class BordConstants
    {
        public static readonly int   GRID_PITCH       = 12;
        public static readonly int   BORD_WIDTH       = 1280;
        public static readonly int   BORD_HEIGHT      = 800;
        public static readonly double BORD_SCALE_MAX  = 8.0;
        public static readonly string WIRE_COLOR_FRONT    = Colors.HotPink.ToString();
        public static readonly string WIRE_COLOR_BACK     = Colors.DeepSkyBlue.ToString();
        public static readonly string WIRE_COLOR_FOCUS    = Colors.Aqua.ToString();
        public static readonly string WIRE_COLOR_BOUND    = Colors.AliceBlue.ToString();
    }
}
