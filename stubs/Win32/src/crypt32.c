/*
 * Stand-in for the crypt32.dll functions that part 006 (CalleFen.BackOffice.ObjectModel) calls:
 * CryptEncodeObject and CryptDecodeObject for the predefined structure type X509_OCTET_STRING, with
 * which 006's signature attributes (employee, document file and version, signature type and label)
 * write a Guid as an ASN.1 OCTET STRING and read it back. Like Windows, both answer the size they need
 * when called without an output buffer, and a decoded CRYPT_DATA_BLOB points at its bytes inside the
 * same output buffer. Other structure types fail with ERROR_FILE_NOT_FOUND (Windows' answer for a
 * type that has no encoder), other encoding types with ERROR_INVALID_PARAMETER.
 */
#include <string.h>
#include "win32.h"

#define X509_ASN_ENCODING 0x00000001u
#define X509_OCTET_STRING ((uintptr_t)25)
#define ASN1_OCTET_STRING_TAG 0x04
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_MORE_DATA 234
#define CRYPT_E_ASN1_EOD ((int)0x80093102u)
#define CRYPT_E_ASN1_BADTAG ((int)0x8009310Bu)

typedef struct {
	uint32_t cbData;
	uint8_t *pbData;
} CRYPT_DATA_BLOB;

static BOOL check_type(uint32_t encodingType, uintptr_t structType)
{
	if ((encodingType & X509_ASN_ENCODING) == 0)
		return fail(ERROR_INVALID_PARAMETER);
	if (structType != X509_OCTET_STRING)
		return fail(ERROR_FILE_NOT_FOUND);
	return TRUE;
}

/* the two-call convention: no buffer asks for the size; a short buffer fails with ERROR_MORE_DATA */
static BOOL reserve(const void *buffer, uint32_t *size, uint32_t needed)
{
	if (size == NULL)
		return fail(ERROR_INVALID_PARAMETER);
	uint32_t given = *size;
	*size = needed;
	if (buffer != NULL && given < needed)
		return fail(ERROR_MORE_DATA);
	return TRUE;
}

EXPORT BOOL CryptEncodeObject(uint32_t encodingType, uintptr_t structType, const CRYPT_DATA_BLOB *structInfo,
	uint8_t *encoded, uint32_t *encodedSize)
{
	if (!check_type(encodingType, structType))
		return FALSE;
	if (structInfo == NULL || (structInfo->cbData > 0 && structInfo->pbData == NULL))
		return fail(ERROR_INVALID_PARAMETER);
	uint32_t length = structInfo->cbData, lengthBytes = 0;
	for (uint32_t rest = length; length >= 0x80 && rest > 0; rest >>= 8)
		lengthBytes++;
	if (!reserve(encoded, encodedSize, 2 + lengthBytes + length))
		return FALSE;
	if (encoded == NULL)
		return TRUE;
	encoded[0] = ASN1_OCTET_STRING_TAG;
	if (lengthBytes == 0)
		encoded[1] = (uint8_t)length;
	else
	{
		encoded[1] = (uint8_t)(0x80 | lengthBytes);
		for (uint32_t i = 0; i < lengthBytes; i++)
			encoded[2 + i] = (uint8_t)(length >> (8 * (lengthBytes - 1 - i)));
	}
	memcpy(encoded + 2 + lengthBytes, structInfo->pbData, length);
	return TRUE;
}

EXPORT BOOL CryptDecodeObject(uint32_t encodingType, uintptr_t structType, const uint8_t *encoded, uint32_t encodedSize,
	uint32_t flags, CRYPT_DATA_BLOB *structInfo, uint32_t *structInfoSize)
{
	(void)flags;
	if (!check_type(encodingType, structType))
		return FALSE;
	if (encoded == NULL && encodedSize > 0)
		return fail(ERROR_INVALID_PARAMETER);
	if (encodedSize < 2)
		return fail(CRYPT_E_ASN1_EOD);
	if (encoded[0] != ASN1_OCTET_STRING_TAG)
		return fail(CRYPT_E_ASN1_BADTAG);
	uint32_t length = encoded[1], offset = 2;
	if (length & 0x80)
	{
		uint32_t lengthBytes = length & 0x7F;
		if (lengthBytes == 0 || lengthBytes > 4 || encodedSize < 2 + lengthBytes)
			return fail(CRYPT_E_ASN1_EOD);
		length = 0;
		for (uint32_t i = 0; i < lengthBytes; i++)
			length = (length << 8) | encoded[2 + i];
		offset += lengthBytes;
	}
	if (length > encodedSize - offset)
		return fail(CRYPT_E_ASN1_EOD);
	if (!reserve(structInfo, structInfoSize, (uint32_t)sizeof(CRYPT_DATA_BLOB) + length))
		return FALSE;
	if (structInfo == NULL)
		return TRUE;
	structInfo->cbData = length;
	structInfo->pbData = (uint8_t *)(structInfo + 1);
	memcpy(structInfo->pbData, encoded + offset, length);
	return TRUE;
}
