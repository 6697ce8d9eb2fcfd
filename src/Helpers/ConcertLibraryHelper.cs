/*
 * Wraps the static COMConcertLibrary API for a serial payment terminal. LoadLibrary loads the
 * native DLL and starts the link, and the Check methods turn its error and transaction-status
 * codes into log lines, throwing PaymentActionFailedException for anything but success. Port,
 * logging flag and log folder come from Settings once, when the class is first used.
 * ConfigureLibraryLog and ClosePortAndLog set up logging and stop the library, GetPaymentType
 * picks sale or refund, and GetBytes flattens a send structure into its unmanaged byte layout.
 */
using System;
using com.ingenico.cli.comconcert;
using Resto.Front.Api;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.GlobalPayPlugin.Properties;

namespace Resto.Front.Api.GlobalPayPlugin.Helpers
{
	internal static class ConcertLibraryHelper
	{
		/// <summary>
		/// These are static readonly, so the settings are read once at type initialization;
		/// changing them later in the same process has no effect here.
		/// </summary>
		private static readonly uint _comPort = (uint)Settings.Default.ComPort;
		private static readonly int _enable_log = Settings.Default.EnableLogs ? 1 : 0;
		/// <summary>
		/// A null or empty LogPath falls back to a built-in default folder.
		/// </summary>
		private static readonly string _logPath = string.IsNullOrEmpty(Settings.Default.LogPath) ? "%appdata%\\iiko\\CashServer\\Logs" : Settings.Default.LogPath;

		internal static COMConcertLibrary.ConcertErrMsg LoadLibrary()
		{
			COMConcertLibrary.LoadLibrary("lib\\ComConcert.dll");
			// The returned code is not checked here; CheckConnectionAndLog interprets this kind of
			// code.
			return COMConcertLibrary.ConcertStart_(_comPort, 9600u, 7u, 2u, 0u, 1u);
		}

		/// <summary>
		/// Only A_OK returns normally. Port-open and parameter errors throw with their resource
		/// text, and any other code throws "UNKNOWN ERROR"; each case is logged first.
		/// </summary>
		internal static void CheckConnectionAndLog(COMConcertLibrary.ConcertErrMsg message)
		{
			switch (message)
			{
				case COMConcertLibrary.ConcertErrMsg.A_OK:
					PluginContext.Log.Info("Open COM OK");
					break;
				case COMConcertLibrary.ConcertErrMsg.E_OPENING_PORT:
					PluginContext.Log.Info(Resources.CannotOpenPort);
					throw new PaymentActionFailedException(Resources.CannotOpenPort);
				case COMConcertLibrary.ConcertErrMsg.E_WRONG_PARAMETER:
					PluginContext.Log.Info(Resources.WrongParameter);
					throw new PaymentActionFailedException(Resources.WrongParameter);
				default:
					PluginContext.Log.Info("UNKNOWN ERROR");
					throw new PaymentActionFailedException("UNKNOWN ERROR");
			}
		}

		/// <summary>
		/// This follows the same pattern for exchange results: A_OK logs and returns, while each
		/// listed transport failure and any unlisted code is logged and thrown.
		/// </summary>
		internal static void CheckResponseAndLog(COMConcertLibrary.ConcertErrMsg response)
		{
			switch (response)
			{
				case COMConcertLibrary.ConcertErrMsg.A_OK:
					PluginContext.Log.Info(Resources.None);
					break;
				case COMConcertLibrary.ConcertErrMsg.E_PORT_CLOSE:
					PluginContext.Log.Info(Resources.PortNotOpen);
					throw new PaymentActionFailedException(Resources.PortNotOpen);
				case COMConcertLibrary.ConcertErrMsg.E_CORRUPT_DATA:
					PluginContext.Log.Info(Resources.CorruptedData);
					throw new PaymentActionFailedException(Resources.CorruptedData);
				case COMConcertLibrary.ConcertErrMsg.E_SEND_FAILED:
					PluginContext.Log.Info(Resources.SendFailed);
					throw new PaymentActionFailedException(Resources.SendFailed);
				case COMConcertLibrary.ConcertErrMsg.E_SEND_ABORT:
					PluginContext.Log.Info(Resources.SendAborted);
					throw new PaymentActionFailedException(Resources.SendAborted);
				case COMConcertLibrary.ConcertErrMsg.E_RECEIVE_FAILED:
					PluginContext.Log.Info(Resources.ReceiveFailed);
					throw new PaymentActionFailedException(Resources.ReceiveFailed);
				case COMConcertLibrary.ConcertErrMsg.E_TIMEOUT:
					PluginContext.Log.Info(Resources.TimeoutError);
					throw new PaymentActionFailedException(Resources.TimeoutError);
				default:
					PluginContext.Log.Info("UNKNOWN ERROR");
					throw new PaymentActionFailedException("UNKNOWN ERROR");
			}
		}

		/// <summary>
		/// Only SUCCEEDED returns. A decline first prints the configured error slip with order,
		/// date and table, so if that printing throws, its exception replaces the decline message;
		/// cancelled, request-received and any other status throw without printing.
		/// </summary>
		internal static void CheckResponseStatusAndLog(
			int order,
			IReceiptPrinter printer,
			DateTime date,
			string table,
			COMConcertLibrary.ConcertTxnStatus status)
		{
			switch (status)
			{
				case COMConcertLibrary.ConcertTxnStatus.STPOS_TRANS_STATUS_DECLINED:
					PrintHelper.PrintErrorCheque(order, date, table, printer);
					throw new PaymentActionFailedException("Transaction failed");
				case COMConcertLibrary.ConcertTxnStatus.STPOS_TRANS_STATUS_CANCELLED:
					throw new PaymentActionFailedException("Transaction cancelled");
				case COMConcertLibrary.ConcertTxnStatus.STPOS_TRANS_STATUS_REQUEST_RECEIVED:
					throw new PaymentActionFailedException("Transaction is not complete - RequestReceived");
				case COMConcertLibrary.ConcertTxnStatus.STPOS_TRANS_STATUS_SUCCEEDED:
					PluginContext.Log.Info("Transaction Status - succesful");
					break;
				default:
					throw new PaymentActionFailedException("Error");
			}
		}

		internal static void ClosePortAndLog()
		{
			// A failed stop is logged but not thrown.
			if (COMConcertLibrary.ConcertStop_() == COMConcertLibrary.ConcertErrMsg.A_OK)
			{
				PluginContext.Log.Info("Close COM OK");
				return;
			}
			PluginContext.Log.Info("UNKNOWN ERROR");
		}

		internal static void ConfigureLibraryLog()
		{
			COMConcertLibrary.ConcertLog_SetPath_(_logPath);
			COMConcertLibrary.ConcertLog_((uint)_enable_log);
		}

		internal static byte GetPaymentType(bool refund)
		{
			byte result;

			if (refund)
			{
				PluginContext.Log.Info("REFUND");
				result = (byte)COMConcertLibrary.ConcertPayType.STPOS_PAY_CREDIT_REFUND;
			}
			else
			{
				PluginContext.Log.Info("PAY");
				result = (byte)COMConcertLibrary.ConcertPayType.STPOS_PAY_CREDIT_SALE;
			}
			return result;
		}

		/// <summary>
		/// The structure is copied into unmanaged memory and read back, so the array follows the
		/// marshalled layout and the length given by Marshal.SizeOf rather than the managed layout.
		/// </summary>
		internal static byte[] GetBytes(COMConcertLibrary.SerialPortSend str)
		{
			int size = System.Runtime.InteropServices.Marshal.SizeOf(str);
			byte[] arr = new byte[size];
			IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
			System.Runtime.InteropServices.Marshal.StructureToPtr(str, ptr, true);
			System.Runtime.InteropServices.Marshal.Copy(ptr, arr, 0, size);
			System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
			return arr;
		}
	}
}
