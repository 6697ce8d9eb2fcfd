// Stand-in for the card terminal's COMConcertLibrary (a device on a serial port). It plays the terminal:
// the connection, the card and the outcome are set through its public static members, and the receipt
// XML is computed from the request. Only the members the plug-in calls are here.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace com.ingenico.cli.comconcert
{
	public static class COMConcertLibrary
	{
		public enum ConcertErrMsg
		{
			A_OK,
			E_OPENING_PORT,
			E_WRONG_PARAMETER,
			E_PORT_CLOSE,
			E_CORRUPT_DATA,
			E_SEND_FAILED,
			E_SEND_ABORT,
			E_RECEIVE_FAILED,
			E_TIMEOUT
		}

		public enum ConcertTxnStatus
		{
			STPOS_TRANS_STATUS_SUCCEEDED,
			STPOS_TRANS_STATUS_DECLINED,
			STPOS_TRANS_STATUS_CANCELLED,
			STPOS_TRANS_STATUS_REQUEST_RECEIVED
		}

		public enum ConcertPayType : byte
		{
			STPOS_PAY_CREDIT_SALE,
			STPOS_PAY_CREDIT_REFUND
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SerialPortSend
		{
			public int Amount;
			public int Currency;
			public byte PayType;
			public int EposNumber;
		}

		/// <summary>
		/// What happens at the terminal; the example and the tests set these.
		/// </summary>
		public static bool Connected = true;
		public static string CardNumber = "4929000000006781";
		public static bool SignatureCard;
		public static ConcertTxnStatus Outcome = ConcertTxnStatus.STPOS_TRANS_STATUS_SUCCEEDED;

		private static readonly Random _random = new Random();
		private static bool _open;
		private static SerialPortSend? _request;
		private static string _logPath;
		private static bool _log;
		private static int _txn;
		private static int _sales;
		private static int _refunds;
		private static long _salesSum;
		private static long _refundsSum;

		public static void LoadLibrary(string path)
		{
			// The stand-in has no DLL to load.
		}

		public static ConcertErrMsg ConcertStart_(uint port, uint speed, uint dataBits, uint parity, uint flowControl, uint stopBits)
		{
			if (port == 0 || speed == 0)
				return ConcertErrMsg.E_WRONG_PARAMETER;
			// A serial port that is already open can't be opened again.
			if (!Connected || _open)
				return ConcertErrMsg.E_OPENING_PORT;
			_open = true;
			return ConcertErrMsg.A_OK;
		}

		public static ConcertErrMsg ConcertStop_()
		{
			if (!_open)
				return ConcertErrMsg.E_PORT_CLOSE;
			_open = false;
			_request = null;
			return ConcertErrMsg.A_OK;
		}

		public static void ConcertLog_SetPath_(string path)
		{
			_logPath = path;
		}

		public static void ConcertLog_(uint enable)
		{
			_log = enable == 1;
		}

		public static ConcertErrMsg ConcertSend_(byte[] request)
		{
			if (!_open)
				return ConcertErrMsg.E_PORT_CLOSE;
			if (request == null || request.Length != Marshal.SizeOf<SerialPortSend>())
				return ConcertErrMsg.E_CORRUPT_DATA;
			SerialPortSend sent = MemoryMarshal.Read<SerialPortSend>(request);
			if (!Enum.IsDefined((ConcertPayType)sent.PayType))
				return ConcertErrMsg.E_CORRUPT_DATA;
			_request = sent;
			Log("REQUEST " + (ConcertPayType)sent.PayType + " " + sent.Amount + " currency " + sent.Currency + " epos " + sent.EposNumber);
			return ConcertErrMsg.A_OK;
		}

		/// <summary>
		/// The stand-in's answer is ready at once, so it never waits for the timeout; with no request
		/// sent there is nothing to wait for.
		/// </summary>
		public static ConcertErrMsg ConcertReceive_(uint timeout, out ConcertTxnStatus status, out string receipt)
		{
			status = Outcome;
			receipt = null;
			if (_request == null)
				return ConcertErrMsg.E_TIMEOUT;
			SerialPortSend request = _request.Value;
			_request = null;
			bool refund = request.PayType == (byte)ConcertPayType.STPOS_PAY_CREDIT_REFUND;
			if (status == ConcertTxnStatus.STPOS_TRANS_STATUS_SUCCEEDED)
			{
				receipt = Receipt(request, refund);
				if (refund)
				{
					_refunds++;
					_refundsSum += request.Amount;
				}
				else
				{
					_sales++;
					_salesSum += request.Amount;
				}
			}
			Log("ANSWER " + status + " " + receipt);
			return ConcertErrMsg.A_OK;
		}

		/// <summary>
		/// The succeeded sales and refunds since the last report; the report starts the count again.
		/// </summary>
		public static ConcertErrMsg ConcertReport_(out string report)
		{
			report = null;
			if (!_open)
				return ConcertErrMsg.E_PORT_CLOSE;
			report = new XElement("CREDIT_CARD_RECEIPT", new XElement("RECEIPT", new XAttribute("STYPE", "REPORT"),
				Line("1", "SALES", "SALES " + _sales + " " + Major(_salesSum)),
				Line("2", "REFUNDS", "REFUNDS " + _refunds + " " + Major(_refundsSum)),
				Line("3", "NET", "NET " + Major(_salesSum - _refundsSum)))).ToString();
			_sales = _refunds = 0;
			_salesSum = _refundsSum = 0;
			Log("REPORT " + report);
			return ConcertErrMsg.A_OK;
		}

		private static string Receipt(SerialPortSend request, bool refund)
		{
			string pan = CardNumber.Substring(0, 4) + "*" + CardNumber.Substring(CardNumber.Length - 4);
			string authCode = _random.Next(1000000).ToString("D6");
			int txn = ++_txn;
			XElement slip(string type) => new XElement("RECEIPT", new XAttribute("STYPE", type),
				Line("1", "PAN", pan, CardNumber.Length),
				Line("2", "TRANSACTION TYPE", refund ? "REFUND" : "SALE"),
				Line("3", "TOTAL", "TOTAL " + Major(request.Amount)),
				Line("16", "CVM RESULT", SignatureCard ? "SIGNATURE VERIFIED" : "PIN VERIFIED"),
				Line("20", "MESSAGE", "AUTH CODE: " + authCode),
				Line("21", "TRANSACTION NUMBER", "TXN " + txn));
			return new XElement("CREDIT_CARD_RECEIPT", slip("MERCHANT"), slip("CUSTOMER")).ToString();
		}

		private static XElement Line(string id, string name, string text, int length = 0)
		{
			return new XElement("LF", new XAttribute("ID", id), new XAttribute("ID_NAME", name),
				new XAttribute("LEN", length > 0 ? length : text.Length), text);
		}

		private static string Major(long minor)
		{
			return (minor / 100m).ToString("0.00", CultureInfo.InvariantCulture);
		}

		private static void Log(string line)
		{
			if (!_log)
				return;
			string folder = Environment.ExpandEnvironmentVariables(_logPath ?? "").Replace('\\', Path.DirectorySeparatorChar);
			Directory.CreateDirectory(folder);
			File.AppendAllText(Path.Combine(folder, "concert.log"), line + Environment.NewLine);
		}
	}
}
