/*
 * Extension for testing whether a Unity component is of type T.
 */
namespace DG.Tweening {
	public static class DOTweenAnimationExtensions {
		public static bool IsSameOrSubclassOf<T>(this UnityEngine.Component t) {
			return t is T;
		}
	}
}
