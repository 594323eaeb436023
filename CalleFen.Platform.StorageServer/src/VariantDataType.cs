/*
 * Names seventeen data types, numbered implicitly from 0 (boolean) to 16 (binary); @ escapes C#
 * keywords.
 */
namespace CalleFen.Platform.StorageServer
{
	internal enum VariantDataType 
	{ 
		boolean, 
		@byte, 
		@sbyte, 
		int16, 
		uint16, 
		int32, 
		uint32, 
		int64, 
		uint64, 
		@decimal, 
		single, 
		@double, 
		datetime,
		guid,
		@char,
		@string,
		binary
	}
}
