/*
 * Sets or clears the view manager held in the static TerminalPlugin._vm field.
 */
using Resto.Front.Api.UI;

namespace Resto.Front.Api.GlobalPayPlugin.Helpers
{
	internal static class ProgressBarHelper
	{
		internal static void SetProgressBar(IViewManager viewManager)
		{
			TerminalPlugin._vm = viewManager;
		}

		internal static void UnsetProgressBar()
		{
			TerminalPlugin._vm = null;
		}
	}
}
