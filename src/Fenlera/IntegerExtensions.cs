/*
 * Adds English ordinal suffixes; zero and negatives are returned unsuffixed.
 */
namespace Fenlera
{
	public static class IntegerExtensions
	{
		public static string ToOrdinalString (this int num)
		{
			if (num <= 0) {
				return num.ToString ();
			}

			// Teens end in th: 112 gives 112th, but 122 gives 122nd.
			if (num % 100 == 11 || num % 100 == 12 || num % 100 == 13) {
				return num + "th";
			}

			switch (num % 10) {
			case 1:
				return num + "st";
			case 2:
				return num + "nd";
			case 3:
				return num + "rd";
			default:
				return num + "th";
			}
		}
	}
}
