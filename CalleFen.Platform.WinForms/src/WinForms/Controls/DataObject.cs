/*
 * Base for objects handed to native code through the NativeMethods.IDataObject interface. A
 * subclass supplies data only through GetData, and the other interface members throw. Dispose()
 * and the finalizer both route into the overridable Dispose(bool).
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices.ComTypes;
using CalleFen.Platform.Interop;

namespace CalleFen.Platform.WinForms.Controls
{
	internal abstract class DataObject : NativeMethods.IDataObject, System.IDisposable
	{
		/// <summary>
		/// Subclasses fill medium for the requested format. It is the only interface member given a
		/// working body.
		/// </summary>
		public abstract void GetData(ref FORMATETC format, out NativeMethods.STGMEDIUM medium);

		protected DataObject()
		{
		}

		/// <summary>
		/// Runs only if Dispose was never called, and passes false.
		/// </summary>
		~DataObject()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			// Keeps the finalizer from running Dispose(false) again after cleanup.
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Empty here. Overrides free resources, and touch managed objects only when disposing is
		/// true.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}

		// Unused NativeMethods.IDataObject members:
		void NativeMethods.IDataObject.GetDataHere(ref FORMATETC format, ref NativeMethods.STGMEDIUM medium)
		{
			throw Error.NotImplemented();
		}

		int NativeMethods.IDataObject.QueryGetData(ref FORMATETC format)
		{
			throw Error.NotImplemented();
		}

		int NativeMethods.IDataObject.GetCanonicalFormatEtc(ref FORMATETC formatIn, out FORMATETC formatOut)
		{
			throw Error.NotImplemented();
		}

		void NativeMethods.IDataObject.SetData(ref FORMATETC formatIn, ref NativeMethods.STGMEDIUM medium, bool release)
		{
			throw Error.NotImplemented();
		}

		[SuppressMessage("Microsoft.Interoperability", "CA1405:ComVisibleTypeBaseTypesShouldBeComVisible")]
		IEnumFORMATETC NativeMethods.IDataObject.EnumFormatEtc(DATADIR direction)
		{
			throw Error.NotImplemented();
		}

		int NativeMethods.IDataObject.DAdvise(ref FORMATETC pFormatetc, ADVF advf, System.Runtime.InteropServices.ComTypes.IAdviseSink adviseSink, out int connection)
		{
			throw Error.NotImplemented();
		}

		void NativeMethods.IDataObject.DUnadvise(int connection)
		{
			throw Error.NotImplemented();
		}

		int NativeMethods.IDataObject.EnumDAdvise(out System.Runtime.InteropServices.ComTypes.IEnumSTATDATA enumAdvise)
		{
			throw Error.NotImplemented();
		}
	}
}
