using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using com.ingenico.cli.comconcert;
using Resto.Front.Api;
using Resto.Front.Api.Data.Cheques;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.GlobalPayPlugin;
using Resto.Front.Api.GlobalPayPlugin.GlobalPay.Models;
using Resto.Front.Api.GlobalPayPlugin.Properties;
using Resto.Front.Api.UI;
using Xunit;

// The terminal stand-in and the settings are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	internal static class TerminalLog
	{
		/// <summary>
		/// A fresh GUID folder per run, so a concert.log left by an earlier run cannot make the log
		/// test pass.
		/// </summary>
		internal static readonly string Folder = Path.Combine(Path.GetTempPath(), "terminal-log-" + Guid.NewGuid());

		// The library log settings are read once, so they are set before the plug-in is first used.
		[ModuleInitializer]
		internal static void Enable()
		{
			Settings.Default["EnableLogs"] = true;
			Settings.Default["LogPath"] = Folder;
		}
	}

	internal class RecordingPrinter : IReceiptPrinter
	{
		internal readonly List<ReceiptSlip> Slips = new List<ReceiptSlip>();

		public void Print(ReceiptSlip slip)
		{
			Slips.Add(slip);
		}

		/// <summary>
		/// Each slip's lines, a pair as its left and right parts joined by a space.
		/// </summary>
		internal List<string> Lines(int slip)
		{
			return Slips[slip].Doc.Elements()
				.Select(e => e.Name == "pair" ? (string)e.Attribute("left") + " " + (string)e.Attribute("right") : e.Value)
				.ToList();
		}
	}

	internal class ViewManager : IViewManager
	{
		/// <summary>
		/// False by default, so a signature question is refused unless a test sets it.
		/// </summary>
		internal bool Answer;
		internal int Asked;

		public bool AskYesNo(string question)
		{
			Asked++;
			return Answer;
		}
	}

	public class TerminalPluginTests
	{
		private readonly TerminalPlugin _plugin = new TerminalPlugin();
		private readonly RecordingPrinter _printer = new RecordingPrinter();
		private readonly ViewManager _viewManager = new ViewManager();

		/// <summary>
		/// xUnit builds a new instance for every test, so these resets run before each one.
		/// </summary>
		public TerminalPluginTests()
		{
			COMConcertLibrary.Connected = true;
			COMConcertLibrary.CardNumber = "4929000000006781";
			COMConcertLibrary.SignatureCard = false;
			COMConcertLibrary.Outcome = COMConcertLibrary.ConcertTxnStatus.STPOS_TRANS_STATUS_SUCCEEDED;
		}

		private AuthData Pay(decimal sum)
		{
			// Order 7 and table "5" are what the declined test expects on the error cheque.
			return _plugin.Pay(sum, 7, "5", new DateTime(2026, 12, 13), _printer, _viewManager);
		}

		[Fact]
		public void SalePrintsBothSlipsTwiceAndReturnsAuthData()
		{
			var authData = Pay(12.34m);

			// Four slips: the merchant and customer slips, each printed twice while PrintTwice
			// keeps its default.
			Assert.Equal(4, _printer.Slips.Count);
			var lines = _printer.Lines(0);
			Assert.Contains("4929********6781 ", lines);
			Assert.Contains("SALE ", lines);
			Assert.Contains("TOTAL 12.34", lines);
			Assert.Matches("^[0-9]{6}$", authData.AuthCode);
			Assert.Contains("AUTH CODE: " + authData.AuthCode, lines);
			Assert.Equal("6781", authData.LastFour);
			// A PIN card brings no question.
			Assert.Equal(0, _viewManager.Asked);
		}

		[Fact]
		public void RefusedSignaturePrintsTheVoidSlipAndFails()
		{
			COMConcertLibrary.SignatureCard = true;

			Assert.Throws<PaymentActionFailedException>(() => Pay(1m));

			Assert.Equal(1, _viewManager.Asked);
			// The four receipt slips plus the two void slips at indexes 4 and 5.
			Assert.Equal(6, _printer.Slips.Count);
			Assert.Contains("VOID ", _printer.Lines(4));
			Assert.Contains("SIGNATURE INVALID", _printer.Lines(5));
		}

		[Fact]
		public void AcceptedSignatureEndsThePayment()
		{
			COMConcertLibrary.SignatureCard = true;
			_viewManager.Answer = true;

			Assert.Equal("6781", Pay(1m).LastFour);
			Assert.Equal(1, _viewManager.Asked);
			// An accepted signature adds no slips beyond the usual four.
			Assert.Equal(4, _printer.Slips.Count);
		}

		[Fact]
		public void RefundSendsTheRefundPayType()
		{
			var authData = _plugin.Refund(5m, 7, "5", DateTime.Now, _printer, _viewManager);

			Assert.Contains("REFUND ", _printer.Lines(0));
			Assert.Contains("TOTAL 5.00", _printer.Lines(0));
			Assert.Equal("6781", authData.LastFour);
		}

		[Fact]
		public void DeclinedPrintsTheErrorChequeFailsAndClosesThePort()
		{
			COMConcertLibrary.Outcome = COMConcertLibrary.ConcertTxnStatus.STPOS_TRANS_STATUS_DECLINED;

			Assert.Throws<PaymentActionFailedException>(() => Pay(1m));

			var lines = _printer.Lines(0);
			Assert.Single(_printer.Slips);
			Assert.Contains("Order 7 ", lines);
			Assert.Contains("Table 5", lines);
			Assert.Contains("Transaction declined.", lines);

			// A second payment right after the failure succeeds, which shows the finally closed
			// the port.
			COMConcertLibrary.Outcome = COMConcertLibrary.ConcertTxnStatus.STPOS_TRANS_STATUS_SUCCEEDED;
			Assert.Equal("6781", Pay(1m).LastFour);
		}

		[Fact]
		public void CancelledOrUnfinishedFailsWithoutPrinting()
		{
			COMConcertLibrary.Outcome = COMConcertLibrary.ConcertTxnStatus.STPOS_TRANS_STATUS_CANCELLED;
			Assert.Equal("Transaction cancelled", Assert.Throws<PaymentActionFailedException>(() => Pay(1m)).Message);
			COMConcertLibrary.Outcome = COMConcertLibrary.ConcertTxnStatus.STPOS_TRANS_STATUS_REQUEST_RECEIVED;
			// A request that was only received is not a success either.
			Assert.Throws<PaymentActionFailedException>(() => Pay(1m));

			Assert.Empty(_printer.Slips);
		}

		[Fact]
		public void NoTerminalFailsWithTheCannotOpenPortText()
		{
			// ConcertStart_ then returns E_OPENING_PORT, and nothing may be printed.
			COMConcertLibrary.Connected = false;

			var ex = Assert.Throws<PaymentActionFailedException>(() => Pay(1m));

			Assert.Equal("Cannot open the terminal's port.", ex.Message);
			Assert.Empty(_printer.Slips);
		}

		[Fact]
		public void PrintSettingsDecideHowOftenSlipsArePrinted()
		{
			try
			{
				// With PrintTwice off, each of the two slips is printed once.
				Settings.Default["PrintTwice"] = false;
				Pay(1m);
				Assert.Equal(2, _printer.Slips.Count);

				Settings.Default["PrintReceipt"] = false;
				var authData = Pay(1m);
				// With PrintReceipt off, the count stays at 2, yet the auth data still comes back.
				Assert.Equal(2, _printer.Slips.Count);
				Assert.Equal("6781", authData.LastFour);
			}
			finally
			{
				Settings.Default["PrintTwice"] = true;
				Settings.Default["PrintReceipt"] = true;
			}
		}

		[Fact]
		public void SessionClosingPrintsTheReportOfSalesAndRefunds()
		{
			// The first report clears counts left by earlier tests, and its slip goes to a
			// throwaway printer.
			_plugin.OnCafeSessionClosing(new RecordingPrinter());
			Pay(12.34m);
			_plugin.Refund(5m, 7, "5", DateTime.Now, _printer, _viewManager);
			_printer.Slips.Clear();

			_plugin.OnCafeSessionClosing(_printer);

			Assert.Single(_printer.Slips);
			// The sale is 1234 minor units and the refund 500, so NET is 1234 - 500 = 734, shown
			// as "7.34".
			Assert.Equal(new[] { "SALES 1 12.34", "REFUNDS 1 5.00", "NET 7.34" }, _printer.Lines(0));
			try
			{
				Settings.Default["CafeSessionClosingReport"] = false;
				_plugin.OnCafeSessionClosing(_printer);
				// Still one slip: with the report off, nothing more is printed.
				Assert.Single(_printer.Slips);
			}
			finally
			{
				Settings.Default["CafeSessionClosingReport"] = true;
			}
		}

		[Fact]
		public void TerminalLibraryLogsToTheLogPath()
		{
			Pay(2.5m);

			string log = File.ReadAllText(Path.Combine(TerminalLog.Folder, "concert.log"));
			// The amount is logged in minor units (2.5 becomes 250), and "TOTAL 2.50" comes from
			// the ANSWER line carrying the receipt.
			Assert.Contains("REQUEST STPOS_PAY_CREDIT_SALE 250 currency 826 epos 1", log);
			Assert.Contains("TOTAL 2.50", log);
		}
	}
}
