/*
 * Converts a decimal amount to hundredths: 12.34 gives 1234, and decimal.ToInt32 drops any further
 * fraction.
 */
namespace Resto.Front.Api.GlobalPayPlugin.Helpers
{
	internal static class Extentions
	{
		internal static int ToMoneyInt(this decimal sum)
		{
			return decimal.ToInt32(sum * 100);
		}
	}
}
