// Stand-in for fastJSON's Reflection class: only the GenericGetter delegate that
// src/fastJSON/Delegates.cs names (reads a member's value from an object).
namespace fastJSON
{
	public sealed class Reflection
	{
		public delegate object GenericGetter(object obj);
	}
}
