// Stand-in for the POS host's plug-in API (namespace Resto.Front.Api), which no registry serves.
// It holds only the members the plug-in calls; the host hands in the printer and the view manager.
using System;
using System.Xml.Linq;

namespace Resto.Front.Api
{
	public static class PluginContext
	{
		public static PluginLog Log { get; } = new PluginLog();
	}

	/// <summary>
	/// Writes each line to standard error.
	/// </summary>
	public sealed class PluginLog
	{
		public void Info(string message)
		{
			Console.Error.WriteLine("INFO  " + message);
		}

		public void Error(string message)
		{
			Console.Error.WriteLine("ERROR " + message);
		}
	}

	public interface IReceiptPrinter
	{
		void Print(Data.Cheques.ReceiptSlip slip);
	}
}

namespace Resto.Front.Api.Data.Cheques
{
	public class ReceiptSlip
	{
		public XElement Doc { get; set; }
	}
}

namespace Resto.Front.Api.Exceptions
{
	public class PaymentActionFailedException : Exception
	{
		public PaymentActionFailedException(string message) : base(message)
		{
		}
	}
}

namespace Resto.Front.Api.UI
{
	public interface IViewManager
	{
		/// <summary>
		/// Asks the cashier a question; true for yes.
		/// </summary>
		bool AskYesNo(string question);
	}
}
