/*
 * Turns terminal receipt XML into printed slips. GetCreditCardReceipt deserializes the text, and a
 * builder for each use turns every RECEIPT into a ReceiptSlip doc of pair elements split at the
 * first space, which goes to the IReceiptPrinter. PrintCheque also pulls signature status, auth
 * code, card number and transaction number from the lines and honors the PrintReceipt and
 * PrintTwice settings. PrintErrorCheque fills the ErrorCheque template instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Resto.Front.Api.Data.Cheques;
using Resto.Front.Api.GlobalPayPlugin.GlobalPay.Models;
using Resto.Front.Api.GlobalPayPlugin.Properties;

namespace Resto.Front.Api.GlobalPayPlugin.Helpers
{
	internal static class PrintHelper
	{
		/// <summary>
		/// Prints every slip regardless of settings, using GetReceipt's line rewriting; null or
		/// empty text is only logged.
		/// </summary>
		internal static void PrintReciept(IReceiptPrinter printer, string receipt)
		{
			try
			{
				if (!string.IsNullOrEmpty(receipt))
				{
					var result = GetCreditCardReceipt(receipt);

					foreach (var reciept in result.RECEIPT)
					{
						var cheque = GetReceipt(reciept);
						printer.Print(cheque);
					}
				}
				else
				{
					PluginContext.Log.Info("Recieved reciept is null or empty");
				}
			}
			catch
			{
				throw;
			}
		}

		private static ReceiptSlip GetReceipt(RECEIPT receipt)
		{
			ReceiptSlip cheque = new ReceiptSlip
			{ Doc = new XElement("doc") };
			PluginContext.Log.Info("We have Slip for " + receipt.STYPE);
			if (receipt.LF != null)
			{
				foreach (var item in receipt.LF)
				{
					if (item.Text != null)
					{
						// A line with an asterisk and no space is padded to LEN by inserting extra
						// asterisks at the first one: "1234**5678" with LEN 16 becomes
						// "1234********5678". A non-numeric LEN, or one shorter than the text,
						// throws, and nothing here catches that per line.
						if (item.Text.Contains("*") && !item.Text.Contains(" "))
						{
							int position = item.Text.IndexOf("*");
							int remainingSymbols = int.Parse(item.LEN) - item.Text.Length;
							item.Text = item.Text.Insert(position, string.Empty.PadRight(remainingSymbols, '*'));
						}
						// Transaction type and CVM result lines are overwritten with fixed text on
						// this slip.
						if (item.ID_NAME == "TRANSACTION TYPE")
							item.Text = "VOID";
						if (item.ID_NAME == "CVM RESULT")
							item.Text = "SIGNATURE INVALID";

						PluginContext.Log.Info("Adding line " + item.ID_NAME + "-" + item.Text);
						// Left gets the first space-separated word and right gets the rest
						// rejoined with spaces: "SALE TOTAL 10.00" gives "SALE" and "TOTAL 10.00".
						cheque.Doc.Add(new XElement("pair",
								new XAttribute("left", item.Text.Split(' ')[0]),
								new XAttribute("right", item.Text.Split(' ').Length > 1 ? item.Text.Split(' ').Skip(1).Aggregate((a, b) => a += " " + b) : ""),
								new XAttribute("fit", "right")));
					}
				}
			}
			return cheque;
		}

		internal static string PrintCheque(IReceiptPrinter printer,
										   string receipt,
										   out bool signature_verification,
										   out string auth_code,
										   out string card)
		{
			// The outs start empty, so an empty receipt or missing lines leave them empty and the
			// returned transaction number blank.
			signature_verification = false;
			auth_code = "";
			card = "";
			string tid = "";
			try
			{
				if (!string.IsNullOrEmpty(receipt))
				{
					CREDIT_CARD_RECEIPT result = GetCreditCardReceipt(receipt);

					foreach (RECEIPT item in result.RECEIPT)
					{
						// The same ref variables run across all slips, so a value found in a later
						// slip overwrites an earlier one, and signature_verification stays true
						// once set.
						ReceiptSlip cheque = GetCheque(item, ref signature_verification, ref auth_code, ref card, ref tid);

						if (Settings.Default.PrintReceipt)
						{
							printer.Print(cheque);
							if (Settings.Default.PrintTwice)
							{
								printer.Print(cheque);
							}
						}
					}
				}
				else
				{
					PluginContext.Log.Info("Recieved reciept is null or empty");
				}
				return tid;
			}
			catch
			{
				throw;
			}
		}

		private static ReceiptSlip GetCheque(RECEIPT item,
										ref bool signature_verification,
										ref string auth_code,
										ref string card,
										ref string txn)
		{
			ReceiptSlip cheque = new ReceiptSlip
			{ Doc = new XElement("doc") };
			PluginContext.Log.Info("We have Slip for " + item.STYPE);
			if (item.LF != null)
			{
				foreach (var field in item.LF)
				{
					// An exception on one line, such as a null ID, a bad LEN or a transaction
					// number without a space, is logged and that line is left off the slip; values
					// set before the failure remain.
					try
					{
						if (field.Text != null)
						{
							PluginContext.Log.Info("Adding line " + field.ID_NAME + "-" + field.Text);
							if (field.ID.Trim() == "16" && field.Text.ToUpper() == "SIGNATURE VERIFIED")
							{
								signature_verification = true;
							}

							if (field.Text.Contains("*") && !field.Text.Contains(" "))
							{
								int position = field.Text.IndexOf("*");
								int remainingSymbols = int.Parse(field.LEN) - field.Text.Length;
								field.Text = field.Text.Insert(position, string.Empty.PadRight(remainingSymbols, '*'));
							}

							// Padding runs first, so card holds the padded masked text. The
							// transaction number is the second word, so "TXN 000123" gives
							// "000123", and "AUTH CODE: 12345" gives the auth code "12345".
							if (field.ID_NAME == "TRANSACTION NUMBER")
								txn = field.Text.Split(' ')[1];
							if (field.ID_NAME == "MESSAGE" && field.Text.Split(':')[0] == "AUTH CODE")
								auth_code = field.Text.Split(':')[1].Trim();
							if (field.ID_NAME == "PAN")
								card = field.Text;
							cheque.Doc.Add(new XElement("pair",
									new XAttribute("left", field.Text.Split(' ')[0]),
									new XAttribute("right", field.Text.Split(' ').Length > 1 ? field.Text.Split(' ').Skip(1).Aggregate((a, b) => a += " " + b) : "")));
						}
					}
					catch (System.Exception ex)
					{
						PluginContext.Log.Error(ex.ToString());
					}
				}
			}
			return cheque;
		}

		/// <summary>
		/// Works like PrintReciept but has no try block, masking or field rewriting.
		/// </summary>
		internal static void PrintReport(IReceiptPrinter rp, string receipt)
		{
			if (!string.IsNullOrEmpty(receipt))
			{
				var result = GetCreditCardReceipt(receipt);

				foreach (var reciept in result.RECEIPT)
				{
					var cheque = GetReport(reciept);
					rp.Print(cheque);
				}
			}
			else
			{
				PluginContext.Log.Info("Recieved reciept is null or empty");
			}
		}

		private static ReceiptSlip GetReport(RECEIPT reciept)
		{
			var cheque = new ReceiptSlip
			{ Doc = new XElement("doc") };
			PluginContext.Log.Info("We have Slip for " + reciept.STYPE);
			if (reciept.LF != null)
			{
				foreach (var field in reciept.LF)
				{
					if (field.Text != null)
					{
						PluginContext.Log.Info("Adding line " + field.Text);
						cheque.Doc.Add(new XElement("pair",
								new XAttribute("left", field.Text.Split(' ')[0]),
								new XAttribute("right", field.Text.Split(' ').Length > 1 ? field.Text.Split(' ').Skip(1).Aggregate((a, b) => a += " " + b) : "")));
					}
				}
			}
			return cheque;
		}

		internal static void PrintErrorCheque(int order, DateTime date, string table, IReceiptPrinter printer)
		{
			var cheque = new ReceiptSlip
			{ Doc = new XElement("doc") };
			// Splitting on both CR and LF leaves empty entries inside each CRLF pair, which the
			// blank check drops; {date} uses the current culture's format.
			foreach (var str in Settings.Default.ErrorCheque.Split('\r', '\n'))
			{
				if (!string.IsNullOrEmpty(str.Trim()))
				{
					cheque.Doc.Add(new XElement("left", str.Replace("{order}", order.ToString())
														.Replace("{date}", date.ToString())
														.Replace("{table}", table)));
				}
			}
			printer.Print(cheque);
		}

		private static CREDIT_CARD_RECEIPT GetCreditCardReceipt(string receipt)
		{
			// A new serializer is created per call; the raw text is logged before parsing, and any
			// failure is logged by message and rethrown with its stack.
			XmlSerializer serializer = new XmlSerializer(typeof(CREDIT_CARD_RECEIPT));
			CREDIT_CARD_RECEIPT result;

			try
			{
				PluginContext.Log.Info("Receipt: " + receipt);
				result = (CREDIT_CARD_RECEIPT)serializer.Deserialize(new StringReader(receipt));
				PluginContext.Log.Info("Parsing succesful");
			}
			catch (Exception ex)
			{
				PluginContext.Log.Error(ex.Message);
				throw;
			}
			return result;
		}
	}
}
