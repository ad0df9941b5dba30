// Stand-ins for UnityEngine.Input, Screen, Cursor and AudioListener (Unity is not available here). The screen is
// 1920 x 1080 and the mouse stays where the start puts it (the middle of the screen at first).
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get; set; } = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
    }

    public static class Screen
    {
        public const int width = 1920;
        public const int height = 1080;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }
}
