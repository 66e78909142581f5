/*
 * Subclasses the MAUI ScrollView without adding or changing any behavior.
 */
using Microsoft.Maui.Controls;

namespace RalriVio.Handlers
{
	public class FixedScrollview : ScrollView
	{
		public FixedScrollview()
		{
		}
	}
}
