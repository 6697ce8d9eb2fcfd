/*
 * Runs card sales, refunds and the session-closing report through the terminal library. Pay and
 * Refund differ only in the refund flag they pass to ProcessPayment. ProcessPayment loads the
 * library and checks the connection, sets up its log, and sends one request struct as bytes. It
 * then waits for the answer within the configured timeout, checks the status, prints the receipt
 * and returns the auth code with the card's last four digits. Each call closes the port in a
 * finally block, and the progress bar is set for the whole payment.
 */
using System;
using com.ingenico.cli.comconcert;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.GlobalPayPlugin.GlobalPay.Models;
using Resto.Front.Api.GlobalPayPlugin.Helpers;
using Resto.Front.Api.GlobalPayPlugin.Properties;
using Resto.Front.Api.UI;

namespace Resto.Front.Api.GlobalPayPlugin
{
	/// <summary>
	/// The class the host creates and calls for card payments and refunds.
	/// </summary>
	public class TerminalPlugin
	{
		/// <summary>
		/// Static, so it is shared by every instance; the signature question goes through it rather
		/// than through ProcessPayment's viewManager argument.
		/// </summary>
		internal static IViewManager _vm;

		public AuthData Pay(decimal sum, int order, string table, DateTime date, IReceiptPrinter printer, IViewManager viewManager)
		{
			return ProcessPayment(false, sum, order, table, date, printer, viewManager);
		}

		public AuthData Refund(decimal sum, int order, string table, DateTime date, IReceiptPrinter printer, IViewManager viewManager)
		{
			return ProcessPayment(true, sum, order, table, date, printer, viewManager);
		}

		/// <summary>
		/// The host calls this when the cafe session closes; with CafeSessionClosingReport on, the
		/// terminal's report is printed.
		/// </summary>
		public void OnCafeSessionClosing(IReceiptPrinter printer)
		{
			// With the setting off, nothing is loaded, opened or printed.
			if (!Settings.Default.CafeSessionClosingReport)
				return;
			// Loading and the connection check come before the try, so if they throw,
			// ClosePortAndLog is not reached.
			ConcertLibraryHelper.CheckConnectionAndLog(ConcertLibraryHelper.LoadLibrary());
			try
			{
				ConcertLibraryHelper.ConfigureLibraryLog();
				ConcertLibraryHelper.CheckResponseAndLog(COMConcertLibrary.ConcertReport_(out string report));
				PrintHelper.PrintReport(printer, report);
			}
			finally
			{
				ConcertLibraryHelper.ClosePortAndLog();
			}
		}

		private static AuthData ProcessPayment(bool refund, decimal sum, int order, string table, DateTime date, IReceiptPrinter printer, IViewManager viewManager)
		{
			// Unset in the outer finally, so the bar goes away even when loading or the connection
			// check throws.
			ProgressBarHelper.SetProgressBar(viewManager);
			try
			{
				ConcertLibraryHelper.CheckConnectionAndLog(ConcertLibraryHelper.LoadLibrary());
				try
				{
					ConcertLibraryHelper.ConfigureLibraryLog();
					var request = new COMConcertLibrary.SerialPortSend
					{
						Amount = sum.ToMoneyInt(),
						Currency = Settings.Default.Currency,
						PayType = ConcertLibraryHelper.GetPaymentType(refund),
						EposNumber = Settings.Default.EposNumber
					};
					ConcertLibraryHelper.CheckResponseAndLog(COMConcertLibrary.ConcertSend_(ConcertLibraryHelper.GetBytes(request)));
					ConcertLibraryHelper.CheckResponseAndLog(COMConcertLibrary.ConcertReceive_((uint)Settings.Default.Timeout, out var status, out var receipt));
					// The status is checked before anything is printed. The tests expect a
					// declined payment to print one error cheque and throw, and a cancelled one to
					// throw without printing.
					ConcertLibraryHelper.CheckResponseStatusAndLog(order, printer, date, table, status);
					string txn = PrintHelper.PrintCheque(printer, receipt, out bool signature, out string authCode, out string card);
					PluginContext.Log.Info("Transaction number " + txn);
					// The short-circuit asks only for signature receipts. A "no" prints the void
					// slip and fails the payment, so no auth data is returned.
					if (signature && !_vm.AskYesNo("Does the customer's signature match the card?"))
					{
						PrintHelper.PrintReciept(printer, receipt);
						throw new PaymentActionFailedException("Signature is not valid");
					}
					// Math.Max keeps Substring in range for a card string under four characters,
					// which is returned whole; "4929000000006781" gives "6781".
					return new AuthData { AuthCode = authCode, LastFour = card.Substring(Math.Max(0, card.Length - 4)) };
				}
				finally
				{
					ConcertLibraryHelper.ClosePortAndLog();
				}
			}
			finally
			{
				ProgressBarHelper.UnsetProgressBar();
			}
		}
	}
}
