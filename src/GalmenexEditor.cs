/*
 * Declares an Editor subclass that adds no behavior of its own.
 */
using Xamarin.Forms;

namespace Lanvidex
{
	public class GalmenexEditor : Editor
	{
		public GalmenexEditor()
		{

		}
	}
}
