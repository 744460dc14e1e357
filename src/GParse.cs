/*
 * Expands three kinds of paired-delimiter tokens in a text template, in a fixed order. First each
 * @a=b@ becomes an integer from GetParseValue, then the first #expression# is evaluated as integer
 * arithmetic, then each %a=b% becomes text from GetParseText. Value tokens become digits before
 * the math step, so "#@2=5@+1#" becomes "#5+1#" and then "6". Each token is split at '=' into two
 * integers, and the second one is 0 when there is no '='.
 */
using System;

public static class GParse
{
	public static string Parsing(string text)
	{
		// Every replacement uses string.Replace, so all identical copies of a token are
		// substituted at once.
		string result = GParse.ParseValueString(text, -1, -1);
		result = GParse.ParseMathString(result, -1, -1);
		return GParse.ParseString(result, -1, -1);
	}

	private static string ParseString(string text, int firstIndex = -1, int secondIndex = -1)
	{
		if (secondIndex > text.Length)
		{
			return text;
		}
		// Callers pass secondIndex -1, so the search starts at index 0; after each replacement the
		// recursion scans again from the start.
		firstIndex = text.IndexOf('%', secondIndex + 1);
		if (firstIndex == -1)
		{
			return text;
		}
		secondIndex = text.IndexOf('%', firstIndex + 1);
		if (secondIndex == -1)
		{
			return text;
		}
		int equalIndex = text.IndexOf('=', firstIndex + 1, secondIndex - (firstIndex + 1));
		// "%2=7%" gives parameter 2 and parameter2 7, and becomes "ID: 7"; an unknown parameter
		// maps to an empty string, which deletes the token.
		int parameter = StringUtil.ToInt(text.Substring(firstIndex + 1, (equalIndex != -1) ? (equalIndex - (firstIndex + 1)) : (secondIndex - (firstIndex + 1))));
		int parameter2 = (equalIndex != -1) ? StringUtil.ToInt(text.Substring(equalIndex + 1, secondIndex - (equalIndex + 1))) : 0;
		string newValue = text.Replace(text.Substring(firstIndex, secondIndex - firstIndex + 1), GParse.GetParseText(parameter, parameter2));
		return GParse.ParseString(newValue, -1, -1);
	}

	private static string GetParseText(int parameter1, int parameter2)
	{
		switch (parameter1)
		{
		case 1:
			return "PlayerName";
		case 2:
			return string.Format("ID: {0}", parameter2);
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// kind true reduces * and /, kind false reduces + and -, evaluating one operator per recursion
	/// from left to right with integer results.
	/// </summary>
	private static string ComputeMath(string text, bool kind)
	{
		int startIndex = 0;
		int operatorIndex = -1;
		int endIndex = -1;
		byte operation = 0;
		for (int i = startIndex; i < text.Length; i++)
		{
			// A sign at startIndex belongs to the number, so "-3*2" reads left as "-3" and gives
			// -6.
			if (text.Substring(i, 1).Equals("+") || text.Substring(i, 1).Equals("-"))
			{
				if (i == startIndex)
				{
					continue;
				}
				if (operatorIndex != -1)
				{
					endIndex = i - 1;
					break;
				}
				// On the multiplicative pass, a + or - ahead of the first * or / moves the left
				// operand's start past it.
				if (kind)
				{
					startIndex = i + 1;
				}
				else
				{
					operatorIndex = i;
					if (text.Substring(i, 1).Equals("+"))
					{
						operation = 1;
					}
					else
					{
						operation = 2;
					}
				}
			}
			else if (text.Substring(i, 1).Equals("*") || text.Substring(i, 1).Equals("/"))
			{
				// The next operator of either kind after the chosen one ends the right operand.
				if (operatorIndex != -1)
				{
					endIndex = i - 1;
					break;
				}
				if (kind)
				{
					operatorIndex = i;
					if (text.Substring(i, 1).Equals("*"))
					{
						operation = 1;
					}
					else
					{
						operation = 2;
					}
				}
				else
				{
					startIndex = i + 1;
				}
			}
		}
		if (operatorIndex == -1)
		{
			return text;
		}
		if (operation == 0)
		{
			return text;
		}
		if (endIndex == -1)
		{
			endIndex = text.Length - 1;
		}
		// For "2+3*4-1" with kind true: startIndex 2, operatorIndex 3 and endIndex 4, giving
		// 3*4=12 and "2+12-1"; the additive pass then yields 14 and then 13.
		int left = StringUtil.ToInt(text.Substring(startIndex, operatorIndex - startIndex));
		int right = StringUtil.ToInt(text.Substring(operatorIndex + 1, endIndex - operatorIndex));
		int value;
		if (kind)
		{
			if (operation == 1)
			{
				value = left * right;
			}
			else
			{
				// Integer division truncates toward zero, and a zero right operand throws
				// DivideByZeroException.
				value = left / right;
			}
		}
		else if (operation == 1)
		{
			value = left + right;
		}
		else
		{
			value = left - right;
		}
		string result = text.Substring(0, startIndex) + value.ToString() + text.Substring(endIndex + 1);
		D.log(result, new object[0]);
		return GParse.ComputeMath(result, kind);
	}

	/// <summary>
	/// Innermost groups are handled first by recursion, so "(1+2)*3" becomes "3*3" and then "9".
	/// </summary>
	private static string ParseMath(string text, int firstIndex = -1, int secondIndex = -1)
	{
		while (text.IndexOf('(', secondIndex + 1) != -1)
		{
			int openIndex = text.IndexOf('(', secondIndex + 1);
			if (openIndex != -1 && openIndex < text.Length)
			{
				int depth = 0;
				int closeIndex = -1;
				// depth counts nested '(' so the ')' that matches openIndex is found; an unmatched
				// '(' returns the text unevaluated.
				for (int i = openIndex + 1; i < text.Length; i++)
				{
					if (text.Substring(i, 1).Equals("("))
					{
						depth++;
					}
					else if (text.Substring(i, 1).Equals(")"))
					{
						if (depth == 0)
						{
							closeIndex = i;
							break;
						}
						depth--;
					}
				}
				if (closeIndex == -1)
				{
					return text;
				}
				// secondIndex stays -1 in every call here, so each matched group is replaced.
				if (secondIndex == -1 || closeIndex < secondIndex)
				{
					string newValue = GParse.ParseMath(text.Substring(openIndex + 1, closeIndex - openIndex - 1), -1, -1);
					text = text.Replace(text.Substring(openIndex, closeIndex - openIndex + 1), newValue);
				}
			}
		}
		// The multiplicative pass runs first so * and / bind tighter than + and -.
		string result = GParse.ComputeMath(text, true);
		return GParse.ComputeMath(result, false);
	}

	/// <summary>
	/// Evaluates only the first #...# pair; later pairs are left as they are.
	/// </summary>
	private static string ParseMathString(string text, int firstIndex = -1, int secondIndex = -1)
	{
		if (secondIndex > text.Length)
		{
			return text;
		}
		firstIndex = text.IndexOf('#', secondIndex + 1);
		if (firstIndex == -1)
		{
			return text;
		}
		secondIndex = text.IndexOf('#', firstIndex + 1);
		if (secondIndex == -1)
		{
			return text;
		}
		string newValue = GParse.ParseMath(text.Substring(firstIndex + 1, secondIndex - firstIndex - 1), -1, -1);
		return text.Replace(text.Substring(firstIndex, secondIndex - firstIndex + 1), newValue);
	}

	public static int ParseMathValue(string text)
	{
		return StringUtil.ToInt(GParse.ParseMathString(text, -1, -1));
	}

	private static string ParseValueString(string text, int firstIndex = -1, int secondIndex = -1)
	{
		if (secondIndex > text.Length)
		{
			return text;
		}
		firstIndex = text.IndexOf('@', secondIndex + 1);
		if (firstIndex == -1)
		{
			return text;
		}
		secondIndex = text.IndexOf('@', firstIndex + 1);
		if (secondIndex == -1)
		{
			return text;
		}
		// Parsed like the % tokens, but the result is an integer, so "@2=40@" becomes "40" and
		// "@1@" becomes "1".
		int equalIndex = text.IndexOf('=', firstIndex + 1, secondIndex - (firstIndex + 1));
		int parameter = StringUtil.ToInt(text.Substring(firstIndex + 1, (equalIndex != -1) ? (equalIndex - (firstIndex + 1)) : (secondIndex - (firstIndex + 1))));
		int parameter2 = (equalIndex != -1) ? StringUtil.ToInt(text.Substring(equalIndex + 1, secondIndex - (equalIndex + 1))) : 0;
		int value = GParse.GetParseValue(parameter, parameter2);
		string result = text.Replace(text.Substring(firstIndex, secondIndex - firstIndex + 1), value.ToString());
		return GParse.ParseValueString(result, -1, -1);
	}

	/// <summary>
	/// An unknown parameter1 yields 0.
	/// </summary>
	public static int GetParseValue(int parameter1, int parameter2)
	{
		switch (parameter1)
		{
		case 1:
			return 1;
		case 2:
			return parameter2;
		default:
			return 0;
		}
	}
}
