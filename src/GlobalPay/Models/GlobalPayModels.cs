using System.Collections.Generic;
using System.Xml.Serialization;

namespace Resto.Front.Api.GlobalPayPlugin.GlobalPay.Models
{
	/// <summary>
	/// XmlSerializer shape of the receipt XML; each RECEIPT element becomes one printed slip.
	/// </summary>
	[XmlRoot(ElementName = "CREDIT_CARD_RECEIPT")]
	public class CREDIT_CARD_RECEIPT
	{
		[XmlElement(ElementName = "RECEIPT")]
		public List<RECEIPT> RECEIPT { get; set; }
	}

	public class AuthData
	{
		public string AuthCode { get; set; } = string.Empty;
		public string LastFour { get; set; } = string.Empty;
	}
}
