using System;
using System.Collections;
using System.Runtime.InteropServices;
using DvInterop = CalleFen.Platform.WinForms.DvInterop;
using CalleFen.Platform;
using CalleFen.Platform.CardHost;

namespace CalleFen.Platform.CardHost
{
	/// <summary>
	/// Represents the named parameter collection.
	/// </summary>
	public sealed class ParameterCollection : IEnumerable
	{
		#region Private.
		private DvInterop.IParameterCollection nativeObj;
		#endregion
				
		#region Constructor.
		/// <exclude/>
		public ParameterCollection() 
		{
			// Local copies are needed because CoCreateInstance takes both GUIDs by ref.
			Guid clsid = DvInterop.CLSID_ParameterCollection;
			Guid iid = typeof(DvInterop.IParameterCollection).GUID;
			
			object obj;
			// A failing HRESULT becomes a managed exception here, so a constructed instance always
			// has a native object.
			Marshal.ThrowExceptionForHR(
				CalleFen.Platform.Interop.NativeMethods.CoCreateInstance(
					ref clsid, 
					IntPtr.Zero, 
					3, // CLSCTX_INPROC_SERVER | CLSCTX_INPROC_HANDLER
					ref iid, 
					out obj));

			this.nativeObj = (DvInterop.IParameterCollection)obj;
		}
		
		/// <summary>
		/// Wraps an existing native collection; the cast throws InvalidCastException if the object
		/// does not implement the interface.
		/// </summary>
		internal ParameterCollection(object nativeObj) 
		{
			if (nativeObj == null)
				throw new ArgumentNullException("nativeObj");

			this.nativeObj = (DvInterop.IParameterCollection)nativeObj;
		}
		#endregion
		
		#region Public properties & methods.
		/// <summary>
		/// Provides access by name to the value of the parameter in the collection.
		/// </summary>
		public object this[string name]
		{
			get
			{
				// Names are checked for null here; empty names and the range of index are left to
				// the native collection.
				if (name == null) throw new ArgumentNullException("name");
				return this.nativeObj[name];
			}
			set
			{
				if (name == null) throw new ArgumentNullException("name");
				this.nativeObj[name] = value;
			}
		}

		/// <summary>
		/// Provides access to the value of the parameter by ordinal index.
		/// </summary>
		public object this[int index]
		{
			get
			{
				return this.nativeObj[index];
			}
			set
			{
				this.nativeObj[index] = value;
			}
		}

		/// <summary>
		/// Specifies the number of parameters in the collection.
		/// </summary>
		public int Count
		{
			get { return this.nativeObj.Count; }
		}
		
		/// <summary>
		/// Provides information about the availability in the collection of the parameter with the specified name.
		/// </summary>
		public bool Contains(string name)
		{
			if (name == null) throw new ArgumentNullException("name");
			return this.nativeObj.Contains(name);
		}

		/// <summary>
		/// Removes a parameter by its ordinal index.
		/// </summary>
		public void Remove(int index)
		{
			this.nativeObj.Remove(index);
		}

		/// <summary>
		/// Removes parameter with the specified name from the collection.
		/// </summary>
		public void Remove(string name)
		{
			if (name == null) throw new ArgumentNullException("name");
			this.nativeObj.Remove(name);
		}

		/// <summary>
		/// Removes all parameters from the collection.
		/// </summary>
		public void Clear()
		{
			this.nativeObj.Clear();
		}
		#endregion

		#region IEnumerable Members.
		/// <summary>
		/// Enumerates whatever the native collection yields; nested native collections are not
		/// rewrapped.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
            return this.nativeObj.GetEnumerator();
		}
        #endregion

        #region Internal methods.
        /// <summary>
        /// Used before handing values to native calls: a managed wrapper is replaced by its COM
        /// object, anything else, including null, passes through.
        /// </summary>
        internal static object MarshalToNative(object obj)
        {
            ParameterCollection webParameters = obj as ParameterCollection;
            if (webParameters != null)
                return webParameters.nativeObj;
            return obj;
        }

        /// <summary>
        /// The reverse of MarshalToNative: native collections returned by the frame get wrapped so
        /// callers see ParameterCollection.
        /// </summary>
        internal static object MarshalFromNative(object obj)
        {
            DvInterop.IParameterCollection nativeParameters = obj as DvInterop.IParameterCollection;
            if (nativeParameters != null)
                return new ParameterCollection((object)nativeParameters);
            return obj;
        }
        #endregion
	}
}
