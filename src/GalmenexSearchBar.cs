/*
 * Declares a SearchBar subclass that adds no behavior of its own.
 */
using Xamarin.Forms;

namespace Lanvidex
{
	public class GalmenexSearchBar : SearchBar
	{
		public GalmenexSearchBar()
		{
		}
	}
}
