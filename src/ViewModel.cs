/*
 * Holds one string property that starts with fixed default text.
 */
using System.Runtime.CompilerServices;

namespace Lanvidex
{
	public class ViewModel
	{
		public string Value
		{
			get;
			set;
		}

		public ViewModel()
		{
			Value = "Text to be displayed in label";
		}
	}
}
