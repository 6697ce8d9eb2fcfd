// The host's part and no more: creates TerminalPlugin, prints the slips to the console, and runs a
// sale of the first argument and a refund of the second for order 1, table "1", then closes the
// cafe session.
using System;
using System.Globalization;
using Resto.Front.Api;
using Resto.Front.Api.Data.Cheques;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.GlobalPayPlugin;
using Resto.Front.Api.GlobalPayPlugin.GlobalPay.Models;
using Resto.Front.Api.UI;

namespace Example
{
	internal class ConsolePrinter : IReceiptPrinter
	{
		public void Print(ReceiptSlip slip)
		{
			foreach (var element in slip.Doc.Elements())
			{
				Console.WriteLine(element.Name == "pair"
					? (string)element.Attribute("left") + " " + (string)element.Attribute("right")
					: element.Value);
			}
			Console.WriteLine();
		}
	}

	internal class ConsoleViewManager : IViewManager
	{
		public bool AskYesNo(string question)
		{
			Console.Write(question + " (y/n) ");
			return Console.ReadLine()?.Trim().ToLowerInvariant() == "y";
		}
	}

	internal static class Program
	{
		private static void Main(string[] args)
		{
			var plugin = new TerminalPlugin();
			var printer = new ConsolePrinter();
			var viewManager = new ConsoleViewManager();
			Run("Sale", () => plugin.Pay(decimal.Parse(args[0], CultureInfo.InvariantCulture), 1, "1", DateTime.Now, printer, viewManager));
			Run("Refund", () => plugin.Refund(decimal.Parse(args[1], CultureInfo.InvariantCulture), 1, "1", DateTime.Now, printer, viewManager));
			try
			{
				plugin.OnCafeSessionClosing(printer);
			}
			catch (PaymentActionFailedException ex)
			{
				Console.WriteLine("Session closing failed: " + ex.Message);
			}
		}

		private static void Run(string name, Func<AuthData> payment)
		{
			try
			{
				var authData = payment();
				Console.WriteLine(name + ": auth code " + authData.AuthCode + ", card ending " + authData.LastFour);
			}
			catch (PaymentActionFailedException ex)
			{
				Console.WriteLine(name + " failed: " + ex.Message);
			}
		}
	}
}
