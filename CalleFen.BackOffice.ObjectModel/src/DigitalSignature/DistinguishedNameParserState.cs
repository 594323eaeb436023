/*
 * Lists the three states a distinguished-name parser can be in.
 */
using CalleFen.BackOffice.Localization;

namespace CalleFen.BackOffice.DigitalSignature
{
	internal enum DistinguishedNameParserState
	{
		Component,
		QuotedString,
		EscapedCharacter
	}
}
