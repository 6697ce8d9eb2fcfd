/*
 * XML shapes for a card receipt document: a CREDIT_CARD_RECEIPT root holds RECEIPT slips, each
 * with an STYPE attribute and LF lines that carry ID, ID_NAME and LEN attributes plus the line
 * text; AuthData pairs an authorization code with card digits.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Resto.Front.Api.GlobalPayPlugin.GlobalPay.Models
{
	[XmlRoot(ElementName = "CREDIT_CARD_RECEIPT")]
	public class CREDIT_CARD_RECEIPT
	{
		[XmlElement(ElementName = "RECEIPT")]
		public List<RECEIPT> RECEIPT { get; set; }
	}

	public class RECEIPT
	{
		[XmlAttribute(AttributeName = "STYPE")]
		public string STYPE { get; set; }

		[XmlElement(ElementName = "LF")]
		public List<LF> LF { get; set; }
	}

	/// <summary>
	/// One line of a slip.
	/// </summary>
	public class LF
	{
		[XmlAttribute(AttributeName = "ID")]
		public string ID { get; set; }

		[XmlAttribute(AttributeName = "ID_NAME")]
		public string ID_NAME { get; set; }

		/// <summary>
		/// LEN stays a string; the slip builders run int.Parse on it only for masked lines.
		/// </summary>
		[XmlAttribute(AttributeName = "LEN")]
		public string LEN { get; set; }

		[XmlText]
		public string Text { get; set; }
	}

	public class AuthData
	{
		public string AuthCode { get; set; } = string.Empty;
		public string LastFour { get; set; } = string.Empty;
	}
}
