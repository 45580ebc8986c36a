/*
 * Declares the native shaping calls once as abstract members and binds them three times, each
 * subclass to its own library name. Each subclass's private static extern entry points are wrapped
 * by instance overrides that only forward their arguments, so callers hold one NativeMethods
 * reference and the library is chosen by which subclass is created. IsNativeDllAvailable probes
 * that choice by making one harmless call and turning load failures into false. The entry point
 * names and the Cdecl convention are the same in every binding; only the library name differs.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace TextLayout
{
	/// <summary>
	/// The calls into the native shaping library; one subclass a platform, each naming its own
	/// build of the library. NativeSettings picks one and asks whether the library can be loaded.
	/// </summary>
	internal abstract class NativeMethods
	{
		internal abstract Int32 GetGlyphInfo(NativeGlyphInfo[] a, IntPtr b);

		internal abstract Int32 GetGlyphPositions(NativeGlyphPosition[] a, IntPtr b);

		internal abstract Int32 GetBufferLength(IntPtr a);

		internal abstract IntPtr ProcessString(IntPtr a, UInt32 b, IntPtr c, UInt32 d);

		internal abstract IntPtr CreateFont(IntPtr a, UInt32 b);

		internal abstract IntPtr DestroyBuffer(IntPtr a);

		internal abstract IntPtr DestroyFont(IntPtr a);

		/// <summary>
		/// True when the library loads: a call with no buffer must not fail for want of the
		/// library or of the entry point.
		/// </summary>
		[SecurityCritical]
		internal bool IsNativeDllAvailable()
		{
			try
			{
				// The returned length is thrown away. The runtime resolves a DllImport library and
				// entry point on the first call, so this call is where a load failure surfaces as
				// an exception.
				GetBufferLength(IntPtr.Zero);
				// Reached whenever the native call returns, whatever value it gives back.
				return true;
			}
			catch (DllNotFoundException)
			{
				// No library by the subclass's name could be found or loaded.
				return false;
			}
			catch (EntryPointNotFoundException)
			{
				// The library loaded but lacks this one export. The other entry points are
				// resolved only at their own first call, so a library missing one of them still
				// passes this probe.
				return false;
			}
			catch (BadImageFormatException)
			{
				// Typically a library built for the other bitness than the running process, such
				// as the x86 build loaded into a 64-bit process. Any exception not caught here
				// propagates to the caller.
				return false;
			}
		}
	}

	/// <summary>
	/// Binds to the x86 build of the library. Used in a 64-bit process, it fails the probe with
	/// BadImageFormatException.
	/// </summary>
	internal class Win32NativeMethods : NativeMethods
	{
		#region "x86 32bit native method"

		// native method used in x86 32bit
		private const string NativeDllName = "DPDFNative_x86"; 

		/// <summary>
		/// With [In, Out], the marshaller copies the struct array to native memory and back after
		/// the call, so entries the native side writes reach the caller's array.
		/// </summary>
		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetHBGlyphInfo" ) ]
		[ SecurityCritical ]
		private extern static Int32 NativeGetGlyphInfo( [ In, Out ] NativeGlyphInfo[] p1, IntPtr p2 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetHBPosInfo" ) ]
		[ SecurityCritical ]
		private extern static Int32 NativeGetGlyphPositions( [ In, Out ] NativeGlyphPosition[] p1, IntPtr p2 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetHBBufferLength" ) ]
		[ SecurityCritical ]
		private extern static Int32 NativeGetBufferLength( IntPtr p1 );

		/// <summary>
		/// Every argument is a raw pointer or an unsigned count, so nothing is converted. The
		/// memory behind the pointers must stay valid until the call returns.
		/// </summary>
		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ProcessHBString", CharSet = CharSet.Unicode ) ]
		[ SecurityCritical ]
		private extern static IntPtr NativeProcessString( IntPtr p1, UInt32 p2, IntPtr p3, UInt32 p4 );

		/// <summary>
		/// The returned IntPtr is unmanaged and not tracked by the garbage collector, so it is
		/// never released unless passed back to native code.
		/// </summary>
		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CreateHBFont" ) ]
		[ SecurityCritical ]
		private extern static IntPtr NativeCreateFont( IntPtr p1, UInt32 p2 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DestroyHBBuffer" ) ]
		[ SecurityCritical ]
		private extern static IntPtr NativeDestroyBuffer( IntPtr p1 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DestroyHBFont" ) ]
		[ SecurityCritical ]
		private extern static IntPtr NativeDestroyFont( IntPtr p1 );

		#endregion

		#region "Override method for x86 32bit"

		/// <summary>
		/// DllImport methods must be static, so these instance overrides are what make the library
		/// choice polymorphic. Each one forwards its arguments unchanged and adds no checks.
		/// </summary>
		[ SecurityCritical ]
		internal override Int32 GetGlyphInfo( [ In, Out ] NativeGlyphInfo[] a, IntPtr b ) { return NativeGetGlyphInfo( a, b ); }

		[ SecurityCritical ]
		internal override Int32 GetGlyphPositions( [ In, Out ] NativeGlyphPosition[] a, IntPtr b ) { return NativeGetGlyphPositions( a, b ); }

		[ SecurityCritical ]
		internal override Int32 GetBufferLength( IntPtr a ) { return NativeGetBufferLength( a ); }

		[ SecurityCritical ]
		internal override IntPtr ProcessString( IntPtr a, UInt32 b, IntPtr c, UInt32 d ) { return NativeProcessString( a, b, c, d ); }

		[ SecurityCritical ]
		internal override IntPtr CreateFont( IntPtr a, UInt32 b ) { return NativeCreateFont( a, b ); }

		[ SecurityCritical ]
		internal override IntPtr DestroyBuffer( IntPtr a ) { return NativeDestroyBuffer( a ); }

		[ SecurityCritical ]
		internal override IntPtr DestroyFont( IntPtr a ) { return NativeDestroyFont( a ); }

		#endregion
	}

	/// <summary>
	/// Same binding as the x86 class, but to the x64 build. The extern declarations must stay in
	/// step with the other two subclasses, or one platform gets a different signature.
	/// </summary>
	internal class Win64NativeMethods : NativeMethods
	{
		#region "x64 64bit native method"

		// native method used in x64 64bit
		private const string NativeDllName = "DPDFNative_x64"; 

		/// <summary>
		/// The array is marshalled in and out here too; on this build, IntPtr arguments are 8 bytes
		/// wide.
		/// </summary>
		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetHBGlyphInfo" ) ]
		[ SecurityCritical ]
		private extern static Int32 NativeGetGlyphInfo( [ In, Out ] NativeGlyphInfo[] p1, IntPtr p2 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetHBPosInfo" ) ]
		[ SecurityCritical ]
		private extern static Int32 NativeGetGlyphPositions( [ In, Out ] NativeGlyphPosition[] p1, IntPtr p2 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetHBBufferLength" ) ]
		[ SecurityCritical ]
		private extern static Int32 NativeGetBufferLength( IntPtr p1 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ProcessHBString", CharSet = CharSet.Unicode ) ]
		[ SecurityCritical ]
		private extern static IntPtr NativeProcessString( IntPtr p1, UInt32 p2, IntPtr p3, UInt32 p4 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CreateHBFont" ) ]
		[ SecurityCritical ]
		private extern static IntPtr NativeCreateFont( IntPtr p1, UInt32 p2 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DestroyHBBuffer" ) ]
		[ SecurityCritical ]
		private extern static IntPtr NativeDestroyBuffer( IntPtr p1 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DestroyHBFont" ) ]
		[ SecurityCritical ]
		private extern static IntPtr NativeDestroyFont( IntPtr p1 );

		#endregion

		#region "Override method for x64 64bit"

		/// <summary>
		/// Forwards unchanged, as in the x86 class.
		/// </summary>
		[ SecurityCritical ]
		internal override Int32 GetGlyphInfo( [ In, Out ] NativeGlyphInfo[] a, IntPtr b ) { return NativeGetGlyphInfo( a, b ); }

		[ SecurityCritical ]
		internal override Int32 GetGlyphPositions( [ In, Out ] NativeGlyphPosition[] a, IntPtr b ) { return NativeGetGlyphPositions( a, b ); }

		[ SecurityCritical ]
		internal override Int32 GetBufferLength( IntPtr a ) { return NativeGetBufferLength( a ); }

		[ SecurityCritical ]
		internal override IntPtr ProcessString( IntPtr a, UInt32 b, IntPtr c, UInt32 d ) { return NativeProcessString( a, b, c, d ); }

		[ SecurityCritical ]
		internal override IntPtr CreateFont( IntPtr a, UInt32 b ) { return NativeCreateFont( a, b ); }

		[ SecurityCritical ]
		internal override IntPtr DestroyBuffer( IntPtr a ) { return NativeDestroyBuffer( a ); }

		[ SecurityCritical ]
		internal override IntPtr DestroyFont( IntPtr a ) { return NativeDestroyFont( a ); }

		#endregion
	}

	/// <summary>
	/// "__Internal" tells the Mono and Xamarin runtimes to look up the symbols in the app's own
	/// executable, where the library is linked statically, rather than in a separate file.
	/// </summary>
	internal class IosNativeMethods : NativeMethods
	{
		#region "iOS native method"

		// native method used in iOS
		private const string NativeDllName = "__Internal"; 

		/// <summary>
		/// Same entry point names, resolved against the statically linked symbols. A missing symbol
		/// shows up as EntryPointNotFoundException at its first call.
		/// </summary>
		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetHBGlyphInfo" ) ]
		[ SecurityCritical ]
		private extern static Int32 NativeGetGlyphInfo( [ In, Out ] NativeGlyphInfo[] p1, IntPtr p2 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetHBPosInfo" ) ]
		[ SecurityCritical ]
		private extern static Int32 NativeGetGlyphPositions( [ In, Out ] NativeGlyphPosition[] p1, IntPtr p2 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetHBBufferLength" ) ]
		[ SecurityCritical ]
		private extern static Int32 NativeGetBufferLength( IntPtr p1 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ProcessHBString", CharSet = CharSet.Unicode ) ]
		[ SecurityCritical ]
		private extern static IntPtr NativeProcessString( IntPtr p1, UInt32 p2, IntPtr p3, UInt32 p4 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CreateHBFont" ) ]
		[ SecurityCritical ]
		private extern static IntPtr NativeCreateFont( IntPtr p1, UInt32 p2 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DestroyHBBuffer" ) ]
		[ SecurityCritical ]
		private extern static IntPtr NativeDestroyBuffer( IntPtr p1 );

		[ DllImport( NativeDllName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DestroyHBFont" ) ]
		[ SecurityCritical ]
		private extern static IntPtr NativeDestroyFont( IntPtr p1 );

		#endregion

		#region "Override method for iOS"

		/// <summary>
		/// Forwards unchanged, like the desktop overrides, so callers need no platform checks
		/// beyond picking this subclass.
		/// </summary>
		[ SecurityCritical ]
		internal override Int32 GetGlyphInfo( [ In, Out ] NativeGlyphInfo[] a, IntPtr b ) { return NativeGetGlyphInfo( a, b ); }

		[ SecurityCritical ]
		internal override Int32 GetGlyphPositions( [ In, Out ] NativeGlyphPosition[] a, IntPtr b ) { return NativeGetGlyphPositions( a, b ); }

		[ SecurityCritical ]
		internal override Int32 GetBufferLength( IntPtr a ) { return NativeGetBufferLength( a ); }

		[ SecurityCritical ]
		internal override IntPtr ProcessString( IntPtr a, UInt32 b, IntPtr c, UInt32 d ) { return NativeProcessString( a, b, c, d ); }

		[ SecurityCritical ]
		internal override IntPtr CreateFont( IntPtr a, UInt32 b ) { return NativeCreateFont( a, b ); }

		[ SecurityCritical ]
		internal override IntPtr DestroyBuffer( IntPtr a ) { return NativeDestroyBuffer( a ); }

		[ SecurityCritical ]
		internal override IntPtr DestroyFont( IntPtr a ) { return NativeDestroyFont( a ); }

		#endregion
	}

}
