namespace Pelrira.BarCode
{
	/// <summary>
	/// Check characters of the encoders.
	/// </summary>
	internal class CheckDigit
	{
		private const string Code93Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%<>?!";

		/// <summary>
		/// Modulus 10, weight 3 (JAN/EAN, UPC-A): from the last digit leftwards the digits are
		/// weighted 3, 1, 3, ...; the check digit brings the sum to a multiple of 10.
		/// Example: "490123456789" gives "4". A non-digit throws errCheckDigitBadChar.
		/// </summary>
		internal string Modulus10W3(string data)
		{
			int sum = 0;
			bool three = true;
			for (int i = data.Length - 1; i >= 0; i--)
			{
				char c = data[i];
				if (c < '0' || c > '9')
				{
					throw new errCheckDigitBadChar();
				}
				sum += (c - '0') * (three ? 3 : 1);
				three = !three;
			}
			return ((10 - sum % 10) % 10).ToString();
		}

		/// <summary>
		/// UPC-E check digit: the number system digit and the six body digits ("0" + 6) are
		/// expanded to the 11 digits of UPC-A by the zero-suppression rule of the last body digit,
		/// and Modulus10W3 is taken of those. Gives "" when the digits follow no rule (number
		/// system other than 0 or 1, or a body that the rule of its last digit would not produce).
		/// Example: "0123456" expands to "01234500006" and gives "5".
		/// </summary>
		internal string Modulus10W3_UPC_E(string data)
		{
			if (data == null || data.Length != 7) return "";
			foreach (char c in data)
			{
				if (c < '0' || c > '9') return "";
			}
			if (data[0] != '0' && data[0] != '1') return "";
			string d = data.Substring(1);
			string upcA;
			switch (d[5])
			{
				case '0':
				case '1':
				case '2':
					upcA = d.Substring(0, 2) + d[5] + "0000" + d.Substring(2, 3);
					break;
				case '3':
					if (d[2] <= '2') return "";
					upcA = d.Substring(0, 3) + "00000" + d.Substring(3, 2);
					break;
				case '4':
					if (d[3] == '0') return "";
					upcA = d.Substring(0, 4) + "00000" + d[4];
					break;
				default:
					if (d[4] == '0') return "";
					upcA = d.Substring(0, 5) + "0000" + d[5];
					break;
			}
			return Modulus10W3(data[0] + upcA);
		}

		/// <summary>
		/// Modulus 47 check character of Code 93: the values of the characters (their place in
		/// "0-9A-Z-. $/+%" followed by the four shift characters "&lt;&gt;?!") are weighted from the
		/// right 1, 2, ... up to maxWeight and again from 1; the sum modulo 47 picks the character.
		/// maxWeight is 20 for the first check character (C) and 15 for the second (K).
		/// A character outside the set throws errCode93BadChar.
		/// </summary>
		internal char GetModulus47(string data, int maxWeight)
		{
			int sum = 0;
			int weight = 1;
			for (int i = data.Length - 1; i >= 0; i--)
			{
				int value = Code93Chars.IndexOf(data[i]);
				if (value < 0)
				{
					throw new errCode93BadChar(data[i].ToString());
				}
				sum += value * weight;
				weight = weight == maxWeight ? 1 : weight + 1;
			}
			return Code93Chars[sum % 47];
		}
	}
}
