/*
 * Holds the parameterless callback type used by Unlock and Timeline.
 */
namespace Util
{
	public class Delegate
	{
		public delegate void NoArg ();
	}
}
