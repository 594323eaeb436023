/*
 * Declares the flag sets for inheritance, access-right kinds and generic rights used in security
 * configuration.
 */
using System;

namespace CalleFen.Platform.Security.Configuration
{
	[Flags]
	public enum InheritTypeFlags
	{
		None = 0x0000,
		ObjectInherit = 0x0001,
		ContainerInherit = 0x0002,
		InheritOnly = 0x0008,
	}

	[Flags]
	public enum AccessRightFlags
	{
		/// <summary>
		/// The four low bits repeat the InheritTypeFlags values, so masking with 0x000B yields a
		/// valid InheritTypeFlags value.
		/// </summary>
		None = 0x00000000,			// 0000
		ObjectInherit = 0x00000001, // 0001
		ContainerInherit = 0x00000002, // 0010
		InheritOnly = 0x00000008, // 1000
		AccessSpecific = 0x00010000,		// 0000 0000 0000 0001 xxxx xxxx xxxx xxxx
		AccessGeneral = 0x00020000,			// 0000 0000 0000 0010 0000 0000 0000 0000
		AccessContainer = 0x00040000,		// 0000 0000 0000 0100 0000 0000 0000 0000
		AccessProperty = 0x00080000,		// 0000 0000 0000 1000 0000 0000 0000 0000
		AccessPropertySet = 0x01000000,		// 0000 0001 0000 0000 0000 0000 0000 0000
		AccessDefault = 0x00200000,			// 0000 0000 0010 0000 0000 0000 0000 0000
	}

	[Flags]
	public enum AccessRightMappings
	{
		None = 0,
		/// <summary>
		/// An unchecked cast is needed because 0x80000000 is above int.MaxValue, so the value sets
		/// the sign bit and is negative.
		/// </summary>
		GenericRead = unchecked((int)0x80000000),
		GenericWrite = 0x40000000,
		GenericExecute = 0x20000000,
		GenericAll = 0x10000000
	}
}
