/*
 * NativeSettings picks a NativeMethods subclass once in its static constructor and then asks that
 * object whether its library is available. DoPInvokeToNativeDll exposes the answer as read-only.
 * Detection tries platform assemblies first and falls back to process architecture.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace TextLayout 
{
	#region "NativeClass"

	internal class NativeSettings 
	{
		#region "Variables"

		static private NativeMethods nativeMethods = null;
		static private bool nativeDllAvailable = false;

		#endregion

		#region "Create InstanceClass"

		internal static void SelectNativeImplementation() 
		{
			string OSPN = "";

			if( RuntimeInformation.OSDescription.Contains( "Unix" ) ) 
			{
				try
				{
					// A failed load throws, which is caught and leaves OSPN empty so the next
					// check runs.
					System.Reflection.Assembly.Load( "Xamarin.iOS" );
					OSPN = "iOS";
				}
				catch( System.Exception )
				{
				}

				if( OSPN == "" ) 
				{
					try 
					{
						System.Reflection.Assembly.Load( "Mono.Android" );
						// An Android match maps to "Default", which selects DefaultNativeMethods.
						OSPN = "Default";
					}
					catch( System.Exception )
					{
					}
				}
			}

			if( OSPN == "" ) 
			{
				// Also reached on Unix when neither assembly loads. Any architecture other than
				// X64 or X86, for example Arm64, ends in "WinARM".
				if( RuntimeInformation.ProcessArchitecture == Architecture.X64 ) OSPN = "Win64";
				else if( RuntimeInformation.ProcessArchitecture == Architecture.X86 ) OSPN = "Win32";
				else OSPN = "WinARM";
			}

			switch( OSPN ) 
			{
				case "iOS":
					nativeMethods = new IosNativeMethods();
					break;
				case "Win32":
					nativeMethods = new Win32NativeMethods();
					break;
				case "Win64":
					nativeMethods = new Win64NativeMethods();
					break;
				case "WinARM":
					nativeMethods = new WinArmNativeMethods();
					break;
				default:
					nativeMethods = new DefaultNativeMethods();
					break;
			}
		}

		#endregion

		// static constructor
		static NativeSettings()
		{
			// factory class initialization
			SelectNativeImplementation();

			// if native DLL exists, pinvoke call is enabled
			try
			{
				// If this throws, for example because the library cannot be loaded,
				// nativeDllAvailable stays false and DoPInvokeToNativeDll reports false.
				nativeDllAvailable = nativeMethods.IsNativeDllAvailable();
			}
			catch( Exception )
			{
			}
		}

		internal static bool DoPInvokeToNativeDll { get{ return nativeDllAvailable; } }
	}

	#endregion
}
