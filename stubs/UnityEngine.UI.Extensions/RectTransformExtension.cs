// Stand-in for RectTransformExtension of the Unity UI Extensions package (not available here): where a rectangle's
// pivot lies in another's space, as an anchored position there.
namespace UnityEngine.UI.Extensions
{
    public static class RectTransformExtension
    {
        public static Vector2 switchToRectTransform(this RectTransform _from, RectTransform _to)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_to, _from.v2ScreenCenter, null, out Vector2 v2LocalPoint);
            return _to.anchoredPosition + v2LocalPoint;
        }
    }
}
