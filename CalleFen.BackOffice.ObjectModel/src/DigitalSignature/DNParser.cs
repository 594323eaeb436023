/*
 * Splits a distinguished name such as "CN=Server, O=Org" into (key, value) pairs with a small
 * state machine. Plain text builds up one component, and a comma or semicolon ends it. Double
 * quotes keep separators inside a value, and a backslash takes the next character literally. Pairs
 * are yielded lazily, with keys upper-cased and both sides trimmed; pieces without '=' are
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CalleFen.BackOffice.DigitalSignature
{
	public static class DNParser
	{
		public static IEnumerable<Tuple<string, string>> ParseDistinguishedName(string value)
		{
			DistinguishedNameParserState state = DistinguishedNameParserState.Component;
			DistinguishedNameParserState previousState = DistinguishedNameParserState.Component;
			StringBuilder currentComponent = new StringBuilder();
			char previousChar = '\0';
			int position = 0;
			// Empties the buffer for the next component and splits at the first '=', so "CN=a=b"
			// gives ("CN", "a=b").
			Func<StringBuilder, Tuple<string, string>> parseComponent = s =>
			{
				var stringValue = s.ToString();
				s.Clear();

				int separatorIndex = stringValue.IndexOf('=');
				if(separatorIndex == -1)
					return null;

				string name = stringValue.Substring(0, separatorIndex).Trim().ToUpper();
				string content = stringValue.Substring(separatorIndex + 1).Trim();

				return Tuple.Create(name, content);
			};

			while (position < value.Length)
			{
				char currentChar = value[position];

				switch (state)
				{
					case DistinguishedNameParserState.Component:
						switch (currentChar)
						{
							case ',':
							case ';':
								var parseResult = parseComponent(currentComponent);
								if (parseResult != null)
									yield return parseResult;
								break;

							case '\\':
								previousState = state;
								state = DistinguishedNameParserState.EscapedCharacter;
								break;

							// A quote right after a closing quote keeps one literal quote:
							// O="A""B" yields the value A"B.
							case '"':
								if (previousChar == currentChar)
									currentComponent.Append(currentChar);

								state = DistinguishedNameParserState.QuotedString;
								break;

							default:
								currentComponent.Append(currentChar);
								break;
						}
						break;

					case DistinguishedNameParserState.QuotedString:
						switch (currentChar)
						{
							case '"':
								state = DistinguishedNameParserState.Component;
								break;

							case '\\':
								previousState = state;
								state = DistinguishedNameParserState.EscapedCharacter;
								break;

							default:
								currentComponent.Append(currentChar);
								break;
						}
						break;

					case DistinguishedNameParserState.EscapedCharacter:
						currentComponent.Append(currentChar);
						state = previousState;
						// The escaped character is recorded as previousChar '\0', so an escaped
						// quote followed by a real quote does not trigger the doubled-quote rule.
						currentChar = '\0';
						break;
				}

				previousChar = currentChar;
				position++;
			}

			// The last component has no trailing separator, so it is flushed here; input ending in
			// a separator leaves an empty buffer and yields nothing more.
			if (currentComponent.Length > 0)
			{
				var parseResult = parseComponent(currentComponent);
				if (parseResult != null)
					yield return parseResult;
			}
		}
	}
}
