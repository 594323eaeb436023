/*
 * Wraps an Authz client context for one user and keeps a managed copy of its group SIDs and
 * attributes, which the constructor reads once. Callers may add groups or a mandatory label until
 * Complete runs. Complete pushes the group list into a new client context through
 * AuthzAddSidsToContext, replaces the old handle and marks the context completed, so later
 * additions throw. Membership checks consult only the managed dictionary, and Dispose releases the
 * client context handle, after which ClientContext throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Principal;
using System.Runtime.InteropServices;
using CalleFen.Platform.Interop;

namespace CalleFen.Platform.Security.AccessControl
{
	public sealed class SecurityContext : IDisposable
	{
		/// <summary>
		/// Masks into the BitVector32 flags; each one must be a distinct single bit.
		/// </summary>
		private const int CompletedFlagMask = 1;
		private const int GroupsModifiedFlagMask = 2;

		private AuthzClientContextHandle clientContext;
		private SecurityIdentifier userSid;
		private SecurityIdentifier mandatoryLabel;
		/// <summary>
		/// Maps each group SID to its attribute bits; IsInGroup, AddSid and Complete all share it.
		/// </summary>
		private Dictionary<SecurityIdentifier, int> userGroups;
		private BitVector32 flags = new BitVector32();

		internal SecurityContext(AuthzClientContextHandle clientContext, SecurityIdentifier userSid)
		{
			this.clientContext = clientContext;
			this.userSid = userSid;

			// Load user groups.
			IntPtr pSids = GetContextInformation(NativeMethods.AuthzContextInfoClass.Groups);
			// The buffer from GetContextInformation is owned here and is freed even if parsing
			// throws.
			try
			{
				userGroups = ReadSidAndAttributes(pSids);
			}
			finally
			{
				Marshal.FreeCoTaskMem(pSids);
			}
		}

		#region Properties

		public SecurityIdentifier User { get { return userSid; } }
		public SecurityIdentifier MandatoryLabel { get { return mandatoryLabel; } }

		internal AuthzClientContextHandle ClientContext
		{
			get
			{
				if (clientContext == null)
					throw Error.ObjectDisposed(this);

				return clientContext;
			}
		}

		private bool Completed
		{
			get { return flags[CompletedFlagMask]; }
			set { flags[CompletedFlagMask] = value; }
		}

		private bool GroupsModified
		{
			get { return flags[GroupsModifiedFlagMask]; }
			set { flags[GroupsModifiedFlagMask] = value; }
		}

		#endregion

		public void Dispose()
		{
			if (clientContext != null)
			{
				clientContext.Dispose();
				clientContext = null;
			}
		}

		public bool IsInGroup(string groupName)
		{
			if (groupName == null)
				throw Error.ArgumentNull("groupName");

			try
			{
				// Translate throws IdentityNotMappedException for unknown names, which counts as
				// not a member.
				SecurityIdentifier groupSid = (SecurityIdentifier)new NTAccount(groupName).Translate(typeof(SecurityIdentifier));
				return userGroups.ContainsKey(groupSid);
			}
			catch (IdentityNotMappedException)
			{
				return false;
			}
		}

		public bool IsInGroup(SecurityIdentifier groupSid)
		{
			if (groupSid == null)
				throw Error.ArgumentNull("groupSid");

			return userGroups.ContainsKey(groupSid);
		}

		public void AddGroup(SecurityIdentifier groupSid, bool forDenyOnly)
		{
			if (groupSid == null)
				throw Error.ArgumentNull("groupSid");

			// Deny-only groups are stored with TOKEN_GROUP_DENY_ONLY instead of
			// TOKEN_GROUP_ENABLED.
			AddSid(groupSid, forDenyOnly ? NativeMethods.TOKEN_GROUP_DENY_ONLY : NativeMethods.TOKEN_GROUP_ENABLED);
		}

		public void AddMandatoryLabel(MandatoryAccessLevel accessLevel)
		{
			if (Completed)
				throw SecurityError.SecurityContextCompleted();
			
			this.mandatoryLabel = SecurityManager.CreateMandatoryLabelSid(accessLevel);
		}

		private void AddSid(SecurityIdentifier sid, int attributes)
		{
			if (sid == null)
				throw Error.ArgumentNull("sid");

			if (Completed)
				throw SecurityError.SecurityContextCompleted();

			// Assigning through the indexer overwrites the attributes of a SID that is already
			// present instead of throwing on duplicates.
			userGroups[sid] = attributes;
			GroupsModified = true;
		}

		internal void Complete()
		{
			// With no added groups the existing context is kept and only the completed flag is
			// set.
			if (GroupsModified)
			{
				IntPtr pSids = CreateSidAndAttributes(userGroups);
				try
				{
					AuthzClientContextHandle newContext;
					// Every entry is passed in, including those loaded from the original context,
					// not just the ones added later.
					if (!NativeMethods.AuthzAddSidsToContext(clientContext, pSids, userGroups.Count, IntPtr.Zero, 0, out newContext))
						throw Error.LastWin32Error();

					// The old handle is disposed only after the new context exists.
					clientContext.Dispose();
					clientContext = newContext;
				}
				finally
				{
					// The pointer array and each SID copy are freed whether the call succeeded or
					// not.
					FreeSidAndAttributes(pSids, userGroups.Count);
				}
			}

			Completed = true;
		}

		#region Private members

		private IntPtr GetContextInformation(int infoClass)
		{
			// Get the required buffer size.
			int bufferSize;
			// The first call with a zero size is expected to fail with ERROR_INSUFFICIENT_BUFFER
			// and report the needed size; any other error throws.
			if (!NativeMethods.AuthzGetInformationFromContext(clientContext, infoClass, 0, out bufferSize, IntPtr.Zero))
			{
				int errorCode = Marshal.GetLastWin32Error();
				if (errorCode != NativeMethods.ERROR_INSUFFICIENT_BUFFER)
					throw Error.Win32Error(errorCode);
			}

			// Populate the buffer.
			IntPtr pBuffer = Marshal.AllocCoTaskMem(bufferSize);
			if (!NativeMethods.AuthzGetInformationFromContext(clientContext, infoClass, bufferSize, out bufferSize, pBuffer))
				throw Error.LastWin32Error();

			// The caller owns the returned CoTaskMem buffer and must free it.
			return pBuffer;
		}

		private static Dictionary<SecurityIdentifier, int> ReadSidAndAttributes(IntPtr pSids)
		{
			// The buffer holds a count followed by pairs of SID pointer and attributes, each slot
			// IntPtr.Size wide; on 64-bit, entry i starts at offset 8 + 16*i.
			int count = Marshal.ReadInt32(pSids);
			Dictionary<SecurityIdentifier, int> result = new Dictionary<SecurityIdentifier, int>(count);

			int offset = IntPtr.Size;
			for (int i = 0; i < count; i++)
			{
				IntPtr pSid = Marshal.ReadIntPtr(pSids, offset);
				offset += IntPtr.Size;
				int attrs = Marshal.ReadInt32(pSids, offset);
				offset += IntPtr.Size;

				// Add throws if the same SID appears twice in the buffer.
				result.Add(new SecurityIdentifier(pSid), attrs);
			}
			return result;
		}

		private static IntPtr CreateSidAndAttributes(Dictionary<SecurityIdentifier, int> sids)
		{
			int offset = 0;
			// Holds only the pairs, with no leading count, and each pair takes two pointer-sized
			// slots; for example, 3 SIDs on 64-bit take 48 bytes.
			IntPtr pSids = Marshal.AllocCoTaskMem(sids.Count * (IntPtr.Size * 2));
			foreach (KeyValuePair<SecurityIdentifier, int> pair in sids)
			{
				byte[] sid = new byte[pair.Key.BinaryLength];
				pair.Key.GetBinaryForm(sid, 0);

				// Each SID gets its own CoTaskMem block, which FreeSidAndAttributes releases.
				IntPtr pSid = Marshal.AllocCoTaskMem(sid.Length);
				Marshal.Copy(sid, 0, pSid, sid.Length);

				Marshal.WriteIntPtr(pSids, offset, pSid);
				offset += IntPtr.Size;

				Marshal.WriteInt32(pSids, offset, pair.Value);
				offset += IntPtr.Size;
			}

			return pSids;
		}

		private static void FreeSidAndAttributes(IntPtr pSids, int count)
		{
			IntPtr pSid = pSids;

			for (int i = 0; i < count; i++)
			{
				IntPtr heapSid = Marshal.ReadIntPtr(pSid);
				Marshal.FreeCoTaskMem(heapSid);
				// Moves past one pointer-and-attributes pair per entry, matching
				// CreateSidAndAttributes.
				pSid = NativeMethods.IntPtrAdd(pSid, IntPtr.Size * 2);
			}

			Marshal.FreeCoTaskMem(pSids);
		}

		#endregion
	}
}
