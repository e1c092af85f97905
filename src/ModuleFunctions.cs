/*
 * Low-level helpers for a mixed managed and native module. They lay out and change native strings,
 * header vectors and reference-counted pointer holders by raw byte offsets, read and write the
 * provider objects' fields, and run the module's load, unload, lock and exit-list machinery. The
 * string and header helpers send all memory through Allocate and Deallocate, which share one rule
 * for big blocks. Pointer holders are two words: they are moved by copying both words and zeroing
 * the source, and released through the control block at offset 4. Start-up raises the domain count
 * and sets a failure message before the rest of initialisation, so cleanup and error reports match
 * the stage reached; unloading runs the exit callbacks once per domain and the process callbacks
 * with the last domain.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class ModuleFunctions
{
	/// <summary>
	/// Progress marker for the vtable initialisation stage; ResetInitializedVtables puts it back to
	/// NotStarted. FixedAddressValueType keeps this static at one address for its whole lifetime,
	/// so native code can hold a pointer to it.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress s_initializedVtables;

	/// <summary>
	/// Run-once guard for DomainUnload. The first caller swaps it from 0 to 1 with
	/// Interlocked.Exchange and does the unload work; later calls see 1 and skip it.
	/// ResetUninitialized clears it again.
	/// </summary>
	[FixedAddressValueType]
	internal static int s_uninitialized;

	/// <summary>
	/// Progress marker for native initialisation, set back to NotStarted by ResetInitializedNative.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress s_initializedNative;

	/// <summary>
	/// Non-zero once the module counts as initialised. DomainUnload does nothing while it is 0, so
	/// an unload that comes before start-up has finished runs no exit callbacks. ResetInitialized
	/// sets it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int s_initialized;

	/// <summary>
	/// Progress marker for per-process initialisation, set back to NotStarted by
	/// ResetInitializedPerProcess.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress s_initializedPerProcess;

	/// <summary>
	/// Flag that ResetInitializedNativeFromCctor clears; the code here only resets it.
	/// </summary>
	[FixedAddressValueType]
	internal static bool s_initializedNativeFromCctor;

	/// <summary>
	/// Progress marker for per-app-domain initialisation, set back to NotStarted by
	/// ResetInitializedPerAppDomain.
	/// </summary>
	[FixedAddressValueType]
	internal static CrtImplementationDetails.Progress s_initializedPerAppDomain;

	/// <summary>
	/// End of the app-domain exit list, stored in encoded form. _initatexit_app_domain sets it
	/// equal to the begin pointer so the list starts empty, and _atexit_helper moves it past each
	/// new entry.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Raw value of the GCHandle that holds the lock object, or null when there is no lock.
	/// HasLock, TryEnterLock and TryExitLock decide from the lock's presence whether to lock at
	/// all.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* s_lockHandle;

	/// <summary>
	/// Number of outstanding lock references. AddLockReference resets it to 0 when it creates a new
	/// lock object and then adds one. RemoveLockReference calls ReleaseLock when the count falls
	/// back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int s_lockRefCount;

	/// <summary>
	/// Capacity of the app-domain exit list counted in entries, not bytes. It starts at 32, which
	/// matches the 128-byte block that _initatexit_app_domain allocates for 4-byte entries.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Start of the app-domain exit list, stored through EncodePointer. Every reader must pass it
	/// through DecodePointer before using it as an address.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Windows API that reverses EncodePointer. _atexit_helper decodes the stored begin and end of
	/// an exit list before it reads or grows the list.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* DecodePointer(void* _Ptr);

	/// <summary>
	/// Windows API that encodes a pointer so the stored value is not the raw address. The exit-list
	/// pointers are kept only in this encoded form.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* EncodePointer(void* _Ptr);

	/// <summary>
	/// Native routine that the allocation helpers call when they find a null result or a block
	/// header that does not match.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxDetectRethrow(void* p0);

	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __ExceptionPtrDestroy(void* p0);

	/// <summary>
	/// Sized delete used by the deleting destructors below; each passes the byte size of the object
	/// it frees.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void delete(void* ptr, uint size);

	/// <summary>
	/// Unsized delete. Deallocate ends here with either the original pointer or, for a padded big
	/// block, the raw block address recovered from the header word.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void delete(void* ptr);

	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ThrowLengthError(sbyte* message);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ThrowOutOfRange(sbyte* message);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void ThrowBadArrayNewLength();

	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __ExceptionPtrCopy(void* p0, void* p1);

	/// <summary>
	/// Native allocation that Allocate uses on both the padded path and the plain path; Allocate
	/// checks the result for null.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* @new(uint size);

	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

	/// <summary>
	/// Standard C memmove, which copies correctly even when the source and destination ranges
	/// overlap. CopyChars and TakeContents depend on that.
	/// </summary>
	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* memmove(void* destination, void* source, uint count);

	/// <summary>
	/// Sized array free. FreeBuffer uses the unsized overload further down instead.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal unsafe static extern void FreeArray(void* ptr, uint size);

	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __std_exception_destroy(__std_exception_data* p0);

	/// <summary>
	/// Win32 conversion from UTF-16 characters to a multibyte code page. When multiByteCount is 0,
	/// the call returns the buffer size needed instead of writing anything.
	/// </summary>
	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int WideCharToMultiByte(uint codePage, uint flags, char* wideChars, int wideCharCount, sbyte* multiBytes, int multiByteCount, sbyte* defaultChar, int* usedDefaultChar);

	/// <summary>
	/// Array allocation that InitBuffer uses to create the buffer whose pointer sits in the first
	/// word of a CharBuffer.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* AllocateArray(uint size);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal unsafe static extern void FreeArray(void* ptr);

	/// <summary>
	/// Win32 device-context lookup; a context obtained here is given back with ReleaseDC.
	/// </summary>
	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern HDC__* GetDC(HWND__* window);

	/// <summary>
	/// Win32 query for a system metric, such as a screen dimension, selected by index.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int GetSystemMetrics(int index);

	/// <summary>
	/// Win32 query for one capability of a device context obtained from GetDC, selected by index.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int GetDeviceCaps(HDC__* deviceContext, int index);

	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int ReleaseDC(HWND__* window, HDC__* deviceContext);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* _getFiberPtrId();

	/// <summary>
	/// C runtime exit processing that does not end the process. CleanupDefaultDomain calls it only
	/// when native start-up has run.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void _cexit();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint milliseconds);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void abort();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	internal static extern void __security_init_cookie();

	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void terminate();

	internal unsafe static void DestroyExceptionPtr(std.exception_ptr* self)
	{
		__ExceptionPtrDestroy(self);
	}

	/// <summary>
	/// Copies _Rhs into self through the runtime, then returns self so the call can be used as an
	/// assignment.
	/// </summary>
	[SpecialName]
	internal unsafe static std.exception_ptr* CopyExceptionPtr(std.exception_ptr* self, std.exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy(self, _Rhs);
		return self;
	}

	/// <summary>
	/// Placement form: it allocates nothing and returns the caller's storage _Where as the place to
	/// construct in. _Size is ignored.
	/// </summary>
	internal unsafe static void* @new(uint _Size, void* _Where)
	{
		return _Where;
	}

	/// <summary>
	/// Copies _Count bytes from _First2 to _First1 and returns the destination. A count of 0
	/// returns the destination at once without calling memmove, so neither pointer is touched.
	/// Overlapping ranges are allowed because the copy goes through memmove.
	/// </summary>
	internal unsafe static sbyte* CopyChars(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		sbyte* result;
		if (_Count == 0u)
		{
			result = _First1;
		}
		else
		{
			result = (sbyte*)memmove(_First1, _First2, _Count);
		}
		return result;
	}

	internal unsafe static void AssignChar(sbyte* _Left, sbyte* _Right)
	{
		*_Left = *_Right;
	}

	/// <summary>
	/// Sets the first word of the new container base to 0, so it starts with a null link. Nothing
	/// is read from other.
	/// </summary>
	[SpecialName]
	internal unsafe static std._Container_base12* InitContainerBase(std._Container_base12* self, std._Container_base12* other)
	{
		*(int*)self = 0;
		return self;
	}

	/// <summary>
	/// Copies the parent's first word into the iterator base when a parent is given. With a null
	/// parent the iterator is left unchanged.
	/// </summary>
	internal unsafe static void AdoptContainer(std._Iterator_base12* self, std._Container_base12* _Parent)
	{
		if (_Parent != null)
		{
			*(int*)self = *(int*)_Parent;
		}
	}

	internal unsafe static void* Allocate(uint _Count, uint _Sz, [MarshalAs(UnmanagedType.U1)] bool _Try_aligned_allocation)
	{
		if (_Count == 0u)
		{
			return null;
		}
		// The division avoids forming the product, which could wrap. For _Sz 48, uint.MaxValue /
		// 48 is 89478485, so a count of 89478486 is refused before any multiplication.
		if (uint.MaxValue / _Sz < _Count)
		{
			ThrowBadArrayNewLength();
		}
		void* ptr;
		uint byteCount = _Count * _Sz;
		// Only large requests take the aligned path. A 4000-byte request goes to @new unchanged,
		// while 200 headers of 48 bytes each (9600 bytes) are padded.
		if (_Try_aligned_allocation && 4096u <= byteCount)
		{
			// The 35 extra bytes allow up to 31 bytes of shift to reach a 32-byte boundary, plus
			// the 4-byte word that records the raw address. For 9600 bytes, the raw request is
			// 9635.
			uint paddedSize = byteCount + 35u;
			// If adding 35 wrapped past uint.MaxValue, the padded size would be smaller than the
			// request, so that case is refused.
			if (paddedSize <= byteCount)
			{
				ThrowBadArrayNewLength();
			}
			// The pointer is narrowed to 32 bits here and in the masking below, so this path
			// assumes 32-bit addresses.
			uint rawBlock = (uint)@new(paddedSize);
			if (rawBlock == 0u)
			{
				_invalid_parameter_noinfo_noreturn();
			}
			// Adding 35 and clearing the low five bits rounds up to a 32-byte boundary at least 4
			// bytes past the raw block. Raw 0x10000004 gives 0x10000027, which masks to
			// 0x10000020, 28 bytes in. The raw address then goes into the word just below, so
			// Deallocate can find the real block.
			ptr = (void*)((rawBlock + 35u) & 4294967264u);
			*(int*)((nint)ptr - 4) = (int)rawBlock;
		}
		else
		{
			// Small requests, and requests that do not ask for alignment, use the exact byte count
			// with no header word.
			ptr = @new(byteCount);
			if (ptr == null)
			{
				_invalid_parameter_noinfo_noreturn();
			}
		}
		return ptr;
	}

	/// <summary>
	/// Frees storage from Allocate. It needs the same count and size that were allocated, because
	/// that is how it tells which path made the block. For 4096 bytes or more it assumes the padded
	/// form: it checks 32-byte alignment, reads the raw address from the word below, requires that
	/// address to lie 4 to 35 bytes before the pointer, and frees the raw address instead. Any
	/// failed check goes to _invalid_parameter_noinfo_noreturn.
	/// </summary>
	internal unsafe static void Deallocate(void* _Ptr, uint _Count, uint _Sz)
	{
		// Same overflow test as Allocate, so a count that could never have been allocated is
		// caught before the product is formed.
		if (_Count > uint.MaxValue / _Sz)
		{
			_invalid_parameter_noinfo_noreturn();
		}
		if (4096u <= _Count * _Sz)
		{
			// A big block from Allocate always starts on a 32-byte boundary, so any of the low
			// five bits set means the pointer did not come from the padded path.
			if (((nint)_Ptr & 0x1F) != 0)
			{
				_invalid_parameter_noinfo_noreturn();
			}
			// Reads back the raw address that Allocate stored in the word just below the aligned
			// pointer.
			uint rawBlock = (uint)(*(int*)((nint)_Ptr - 4));
			if (!((nuint)rawBlock < (nuint)_Ptr))
			{
				_invalid_parameter_noinfo_noreturn();
			}
			// Distance from the raw block to the aligned pointer. With raw 0x10000004 and pointer
			// 0x10000020 it is 28, inside the allowed range of 4 to 35.
			uint offset = (uint)(int)((nint)_Ptr - (int)rawBlock);
			// Fewer than 4 bytes would leave no room for the stored word, and more than 35 is
			// beyond the padding Allocate adds, so either case means the header does not match a
			// padded block.
			if (4u > offset)
			{
				_invalid_parameter_noinfo_noreturn();
			}
			if (offset > 35u)
			{
				_invalid_parameter_noinfo_noreturn();
			}
			// From here on, the raw block is what gets freed, not the aligned pointer.
			_Ptr = (void*)rawBlock;
		}
		delete(_Ptr);
	}

	[SpecialName]
	internal unsafe static std.StringAllocBase* CopyStringAllocBase(std.StringAllocBase* self, std.StringAllocBase* other)
	{
		return self;
	}

	/// <summary>
	/// The interface construct and copy helpers do no work; copy returns self. The matching delete
	/// helper frees 4 bytes, the size of the bare interface object.
	/// </summary>
	internal unsafe static void ConstructBaseUriProviderInterface(Sage.Mtd.Native.Interfaces.IBaseUriProvider* self)
	{
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IBaseUriProvider* CopyBaseUriProviderInterface(Sage.Mtd.Native.Interfaces.IBaseUriProvider* self, Sage.Mtd.Native.Interfaces.IBaseUriProvider* other)
	{
		return self;
	}

	/// <summary>
	/// Deleting destructor for the bare interface. Bit 0 of flags asks for the 4-byte object to be
	/// freed; without it, only self is returned and the memory stays with the caller. The same
	/// pattern repeats for each interface below.
	/// </summary>
	internal unsafe static void* DeleteBaseUriProviderInterface(Sage.Mtd.Native.Interfaces.IBaseUriProvider* self, uint flags)
	{
		if ((flags & 1) != 0)
		{
			delete(self, 4u);
		}
		return self;
	}

	/// <summary>
	/// Destroys the provider's members first and only then, if bit 0 of flags is set, frees its 8
	/// bytes. The memory is therefore never released while the members are still live.
	/// </summary>
	internal unsafe static void* DeleteBaseUriProvider(Sage.Mtd.Native.BaseUriProvider* self, uint flags)
	{
		DestroyBaseUriProvider(self);
		if ((flags & 1) != 0)
		{
			delete(self, 8u);
		}
		return self;
	}

	/// <summary>
	/// The provider holds a pointer to its string at offset 4. The new value is copied into that
	/// string; the pointer itself is not replaced.
	/// </summary>
	internal unsafe static void SetBaseUri(Sage.Mtd.Native.BaseUriProvider* self, std.String* baseUri)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 4), baseUri);
	}

	/// <summary>
	/// Skips the copy when both sides are the same string, so assigning a string to itself leaves
	/// it untouched. Otherwise it copies from offset 0 with count uint.MaxValue, and ClampSize cuts
	/// that count down to the source's length.
	/// </summary>
	internal unsafe static std.String* AssignIfDifferent(std.String* self, std.String* _Right)
	{
		if (self != _Right)
		{
			Assign(self, _Right, 0u, uint.MaxValue);
		}
		return self;
	}

	internal unsafe static void DestroyStringPair(std.StringPair* self)
	{
	}

	internal unsafe static void DestroyStringPairAlt(std.StringPairAlt* self)
	{
	}

	internal unsafe static void DestroyStringVal(std.StringVal* self)
	{
	}

	internal unsafe static void DestroyStringBuffer(std.StringVal._Bxty* self)
	{
	}

	internal unsafe static std.CharAllocator* SelectCharAllocator(std.CharAllocator* self, std.CharAllocator* result, std._Nil other)
	{
		return result;
	}

	/// <summary>
	/// A string keeps its length in the word at offset 16 and its capacity at offset 20. Offset 0
	/// holds either the characters themselves or a pointer to them.
	/// </summary>
	internal unsafe static uint* GetSizeAddress(std.StringPair* self)
	{
		return (uint*)((nint)self + 16);
	}

	internal unsafe static std.CharAllocator* GetAllocator(std.StringPair* self)
	{
		return (std.CharAllocator*)self;
	}

	internal unsafe static std.CharAllocator* GetAllocatorConst(std.StringPair* self)
	{
		return (std.CharAllocator*)self;
	}

	internal unsafe static void InitStringPair(std.StringPair* self, std.CharAllocator* _Al)
	{
	}

	/// <summary>
	/// Whole-string copy: offset 0 with count uint.MaxValue means everything from the start to the
	/// end of _Right. Unlike AssignIfDifferent, there is no same-string check here.
	/// </summary>
	internal unsafe static std.String* Assign(std.String* self, std.String* _Right)
	{
		return Assign(self, _Right, 0u, uint.MaxValue);
	}

	internal unsafe static std.CharAllocator* GetAllocatorAlt(std.StringPairAlt* self)
	{
		return (std.CharAllocator*)self;
	}

	internal unsafe static std.CharAllocator* GetAllocatorAltConst(std.StringPairAlt* self)
	{
		return (std.CharAllocator*)self;
	}

	/// <summary>
	/// The allocator types here hold no state, so their copy, convert and forward helpers just
	/// return the pointer they are given.
	/// </summary>
	internal unsafe static std.CharAllocatorCopy* CopyCharAllocator(std.CharAllocatorCopy* self, std.CharAllocatorCopy* _Al)
	{
		return self;
	}

	/// <summary>
	/// Frees a character buffer through Deallocate with 1-byte elements, so buffers of 4096
	/// characters or more are treated as padded big blocks.
	/// </summary>
	internal unsafe static void DeallocateChars(std.CharAllocator* self, sbyte* _Ptr, uint _Count)
	{
		Deallocate(_Ptr, _Count, 1u);
	}

	internal unsafe static uint* GetReserveAddress(std.StringPair* self)
	{
		// Capacity word at offset 20. A value of 16 or more means the characters live in a
		// separate buffer whose pointer is at offset 0; below 16 they sit inline in the first 16
		// bytes.
		return (uint*)((nint)self + 20);
	}

	internal unsafe static uint* GetSizeAddressAlt(std.StringPair* self)
	{
		return (uint*)((nint)self + 16);
	}

	internal unsafe static std.StringVal._Bxty* GetStringBuffer(std.StringPair* self)
	{
		// The buffer union is at the start of the string, so the same address serves as the inline
		// characters or as the slot for the heap pointer.
		return (std.StringVal._Bxty*)self;
	}

	internal unsafe static std.StringVal* GetStringVal(std.StringPair* self)
	{
		return (std.StringVal*)self;
	}

	internal unsafe static std.StringVal* GetStringValConst(std.StringPair* self)
	{
		return (std.StringVal*)self;
	}

	/// <summary>
	/// Returns how many characters can be taken from offset _Off: the smaller of _Size and the
	/// length minus _Off. With length 10 and _Off 3, a request for uint.MaxValue gives 7 and a
	/// request for 4 gives 4. It assumes _Off is not past the length, because the subtraction is
	/// unsigned.
	/// </summary>
	internal unsafe static uint ClampSize(std.String* self, uint _Off, uint _Size)
	{
		uint available = (uint)(*(int*)((nint)self + 16)) - _Off;
		uint result;
		if (_Size > available)
		{
			result = available;
		}
		else
		{
			result = _Size;
		}
		return result;
	}

	internal unsafe static std.StringVal* GetStringValAlt(std.StringPairAlt* self)
	{
		return (std.StringVal*)self;
	}

	internal unsafe static std.StringVal* GetStringValAltConst(std.StringPairAlt* self)
	{
		return (std.StringVal*)self;
	}

	/// <summary>
	/// The largest length reported for a string is 4294967294, one less than uint.MaxValue,
	/// whatever the string holds.
	/// </summary>
	internal unsafe static uint MaxSize(std.String* self)
	{
		return 4294967294u;
	}

	[SpecialName]
	internal unsafe static std.CharAllocatorBase* CopyCharAllocatorBase(std.CharAllocatorBase* self, std.CharAllocatorBase* other)
	{
		return self;
	}

	internal unsafe static void DeallocateCharsCopy(std.CharAllocatorCopy* self, sbyte* _Ptr, uint _Count)
	{
		Deallocate(_Ptr, _Count, 1u);
	}

	[SpecialName]
	internal unsafe static std.CharAllocatorCopy* CopyRebindAllocator(std.CharAllocatorCopy* self, std.CharAllocatorCopy* other)
	{
		return self;
	}

	/// <summary>
	/// For 1-byte elements the allocator reports uint.MaxValue as its limit.
	/// </summary>
	internal unsafe static uint MaxAllocation(std.CharAllocator* self, std._Nil other)
	{
		return uint.MaxValue;
	}

	internal unsafe static sbyte* AllocateChars(std.CharAllocator* self, uint _Count)
	{
		// Character buffers always request the aligned path, and Deallocate relies on that for
		// buffers of 4096 bytes or more.
		return (sbyte*)Allocate(_Count, 1u, _Try_aligned_allocation: true);
	}

	internal unsafe static uint MaxAllocationStatic(std.CharAllocatorCopy* _Al)
	{
		return uint.MaxValue;
	}

	internal unsafe static sbyte* AllocateCharsCopy(std.CharAllocatorCopy* self, uint _Count)
	{
		return (sbyte*)Allocate(_Count, 1u, _Try_aligned_allocation: true);
	}

	internal unsafe static uint MaxAllocationCopy(std.CharAllocatorCopy* self)
	{
		return uint.MaxValue;
	}

	/// <summary>
	/// Allocators of this type hold no state, so two of them are never considered different.
	/// AllocatorsEqual is the mirror check and always answers true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AllocatorsDiffer(std.CharAllocator* _Left, std.CharAllocator* _Right)
	{
		return false;
	}

	internal unsafe static std.CharAllocator* ForwardAllocator(std.CharAllocator* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.CharAllocator* ConvertAllocator(std.CharAllocator* self, std.CharAllocatorCopy* _Right)
	{
		return self;
	}

	internal unsafe static void PropagateAllocator(std.CharAllocator* _Left, std.CharAllocator* _Right)
	{
	}

	internal unsafe static sbyte** ForwardCharPointer(sbyte** _Val)
	{
		return _Val;
	}

	internal unsafe static void DestroyCharPointer(std.CharAllocator* self, sbyte** _Ptr)
	{
	}

	internal unsafe static sbyte* UnfancyPointer(sbyte* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Copies the pointer value from source into the slot at _Ptr; a null slot is skipped. Only 32
	/// bits are copied, which matches the 4-byte pointers used throughout.
	/// </summary>
	internal unsafe static void ConstructCharPointer(std.CharAllocator* self, sbyte** _Ptr, sbyte** source)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)source;
		}
	}

	internal unsafe static std.CharAllocator* CopyAllocator(std.CharAllocator* self)
	{
		return self;
	}

	internal unsafe static std.CharAllocatorCopy* CopyRebindAllocator(std.CharAllocatorCopy* self)
	{
		return self;
	}

	internal unsafe static std.StringVal._Bxty* CopyStringBuffer(std.StringVal._Bxty* self)
	{
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AllocatorsEqual(std.CharAllocator* _Left, std.CharAllocator* _Right)
	{
		return true;
	}

	internal unsafe static std.CharAllocator* ForwardAllocatorAlt(std.CharAllocator* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.CharAllocatorCopy* ForwardRebindAllocator(std.CharAllocatorCopy* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void PropagateAllocator(std.CharAllocator* left, std.CharAllocator* right, std.FalseTag tag)
	{
	}

	internal unsafe static void DestroyCharPointerCopy(std.CharAllocatorCopy* _Al, sbyte** _Ptr)
	{
	}

	internal unsafe static sbyte** ForwardCharPointerAlt(sbyte** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same pointer-into-slot copy as ConstructCharPointer, for the rebound allocator; a null slot
	/// is again left alone.
	/// </summary>
	internal unsafe static void ConstructCharPointerCopy(std.CharAllocatorCopy* _Al, sbyte** _Ptr, sbyte** source)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)source;
		}
	}

	internal unsafe static std.CharAllocator* CopyAllocator(std.CharAllocator* self, std.CharAllocator* _Right)
	{
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool RebindAllocatorsEqual(std.CharAllocatorCopy* left, std.CharAllocatorCopy* right)
	{
		return true;
	}

	internal unsafe static void DestroyCharPointerRebind(std.CharAllocatorCopy* self, sbyte** _Ptr)
	{
	}

	internal unsafe static void ConstructCharPointerRebind(std.CharAllocatorCopy* self, sbyte** _Ptr, sbyte** source)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)source;
		}
	}

	internal unsafe static void ConstructCompanyDataProviderInterface(Sage.Mtd.Native.Interfaces.ICompanyDataProvider* self)
	{
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.ICompanyDataProvider* CopyCompanyDataProviderInterface(Sage.Mtd.Native.Interfaces.ICompanyDataProvider* self, Sage.Mtd.Native.Interfaces.ICompanyDataProvider* other)
	{
		return self;
	}

	internal unsafe static void* DeleteCompanyDataProviderInterface(Sage.Mtd.Native.Interfaces.ICompanyDataProvider* self, uint flags)
	{
		if ((flags & 1) != 0)
		{
			delete(self, 4u);
		}
		return self;
	}

	/// <summary>
	/// Destroys the members first, then frees the 12-byte object only when bit 0 of flags is set.
	/// The 12 bytes cover the leading word and the string pointers at offsets 4 and 8.
	/// </summary>
	internal unsafe static void* DeleteCompanyDataProvider(Sage.Mtd.Native.CompanyDataProvider* self, uint flags)
	{
		DestroyCompanyDataProvider(self);
		if ((flags & 1) != 0)
		{
			delete(self, 12u);
		}
		return self;
	}

	/// <summary>
	/// Copies the new name into the string referenced at offset 4; the stored pointer never
	/// changes.
	/// </summary>
	internal unsafe static void SetCompanyName(Sage.Mtd.Native.CompanyDataProvider* self, std.String* companyName)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 4), companyName);
	}

	/// <summary>
	/// Copies the new number into the string referenced at offset 8, right after the name pointer.
	/// </summary>
	internal unsafe static void SetVatNumber(Sage.Mtd.Native.CompanyDataProvider* self, std.String* vatNumber)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 8), vatNumber);
	}

	/// <summary>
	/// Hands the buffer to the caller and zeroes the holder's pointer word. The caller then owns
	/// the memory, and the holder no longer points at it.
	/// </summary>
	internal unsafe static sbyte* ReleaseBuffer(msclr.interop.details.CharBuffer* self)
	{
		sbyte* result = *(sbyte**)self;
		*(int*)self = 0;
		return result;
	}

	internal unsafe static sbyte* GetBuffer(msclr.interop.details.CharBuffer* self)
	{
		return *(sbyte**)self;
	}

	/// <summary>
	/// Frees the buffer whose pointer is in the holder's first word. The pointer is not cleared
	/// afterwards, so this must not run twice on the same holder.
	/// </summary>
	internal unsafe static void FreeBuffer(msclr.interop.details.CharBuffer* self)
	{
		FreeArray(*(void**)self);
	}

	/// <summary>
	/// Allocates _size bytes with AllocateArray and stores the pointer in the holder's first word.
	/// No null check is made here.
	/// </summary>
	internal unsafe static msclr.interop.details.CharBuffer* InitBuffer(msclr.interop.details.CharBuffer* self, uint _size)
	{
		*(void**)self = AllocateArray(_size);
		return self;
	}

	/// <summary>
	/// Passes zero as the fill character for any positions added by the resize.
	/// </summary>
	internal unsafe static void Resize(std.String* self, uint _Newsize)
	{
		Resize(self, _Newsize, (sbyte)0);
	}

	/// <summary>
	/// Moves the characters of _Right into self, which must hold no buffer of its own. From a small
	/// source (capacity below 16) it copies the inline bytes, length plus terminator. From a large
	/// source it takes the heap pointer and zeroes the source's pointer word, so the buffer has a
	/// single owner. Length and capacity are copied in both cases, and they are read from _Right
	/// before _Right is passed to Tidy.
	/// </summary>
	internal unsafe static void TakeContents(std.String* self, std.String* _Right)
	{
		if ((uint)(*(int*)((nint)_Right + 20)) < 16u)
		{
			// Length plus one copies the terminating zero as well; for "abc" that is 4 bytes.
			uint byteCount = (uint)(*(int*)((nint)_Right + 16) + 1);
			if (byteCount != 0u)
			{
				memmove(self, _Right, byteCount);
			}
		}
		else
		{
			if (self != null)
			{
				*(int*)self = *(int*)_Right;
			}
			*(int*)_Right = 0;
		}
		*(int*)((nint)self + 16) = *(int*)((nint)_Right + 16);
		*(int*)((nint)self + 20) = *(int*)((nint)_Right + 20);
		Tidy(_Right, _Release: false, 0u);
	}

	internal unsafe static std.String* ForwardString(std.String* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructExecutionIdProviderInterface(Sage.Mtd.Native.Interfaces.IExecutionIdProvider* self)
	{
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IExecutionIdProvider* CopyExecutionIdProviderInterface(Sage.Mtd.Native.Interfaces.IExecutionIdProvider* self, Sage.Mtd.Native.Interfaces.IExecutionIdProvider* other)
	{
		return self;
	}

	internal unsafe static void* DeleteExecutionIdProviderInterface(Sage.Mtd.Native.Interfaces.IExecutionIdProvider* self, uint flags)
	{
		if ((flags & 1) != 0)
		{
			delete(self, 4u);
		}
		return self;
	}

	internal unsafe static void ConstructGoogleAnalyticsInterface(Sage.Mtd.Native.Interfaces.IGoogleAnalytics* self)
	{
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IGoogleAnalytics* CopyGoogleAnalyticsInterface(Sage.Mtd.Native.Interfaces.IGoogleAnalytics* self, Sage.Mtd.Native.Interfaces.IGoogleAnalytics* other)
	{
		return self;
	}

	internal unsafe static void* DeleteGoogleAnalyticsInterface(Sage.Mtd.Native.Interfaces.IGoogleAnalytics* self, uint flags)
	{
		if ((flags & 1) != 0)
		{
			delete(self, 4u);
		}
		return self;
	}

	internal unsafe static void ConstructHeaderProviderInterface(Sage.Mtd.Native.Interfaces.IHeaderProvider* self)
	{
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IHeaderProvider* CopyHeaderProviderInterface(Sage.Mtd.Native.Interfaces.IHeaderProvider* self, Sage.Mtd.Native.Interfaces.IHeaderProvider* other)
	{
		return self;
	}

	internal unsafe static void* DeleteHeaderProviderInterface(Sage.Mtd.Native.Interfaces.IHeaderProvider* self, uint flags)
	{
		if ((flags & 1) != 0)
		{
			delete(self, 4u);
		}
		return self;
	}

	internal unsafe static void ConstructKeyProviderInterface(Sage.Mtd.Native.Interfaces.IKeyProvider* self)
	{
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IKeyProvider* CopyKeyProviderInterface(Sage.Mtd.Native.Interfaces.IKeyProvider* self, Sage.Mtd.Native.Interfaces.IKeyProvider* other)
	{
		return self;
	}

	internal unsafe static void* DeleteKeyProviderInterface(Sage.Mtd.Native.Interfaces.IKeyProvider* self, uint flags)
	{
		if ((flags & 1) != 0)
		{
			delete(self, 4u);
		}
		return self;
	}

	internal unsafe static void ConstructRequestIdProviderInterface(Sage.Mtd.Native.Interfaces.IRequestIdProvider* self)
	{
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IRequestIdProvider* CopyRequestIdProviderInterface(Sage.Mtd.Native.Interfaces.IRequestIdProvider* self, Sage.Mtd.Native.Interfaces.IRequestIdProvider* other)
	{
		return self;
	}

	internal unsafe static void* DeleteRequestIdProviderInterface(Sage.Mtd.Native.Interfaces.IRequestIdProvider* self, uint flags)
	{
		if ((flags & 1) != 0)
		{
			delete(self, 4u);
		}
		return self;
	}

	internal unsafe static void ConstructSessionIdProviderInterface(Sage.Mtd.Native.Interfaces.ISessionIdProvider* self)
	{
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.ISessionIdProvider* CopySessionIdProviderInterface(Sage.Mtd.Native.Interfaces.ISessionIdProvider* self, Sage.Mtd.Native.Interfaces.ISessionIdProvider* other)
	{
		return self;
	}

	internal unsafe static void* DeleteSessionIdProviderInterface(Sage.Mtd.Native.Interfaces.ISessionIdProvider* self, uint flags)
	{
		if ((flags & 1) != 0)
		{
			delete(self, 4u);
		}
		return self;
	}

	internal unsafe static void ConstructSessionIdStorageInterface(Sage.Mtd.Native.Interfaces.ISessionIdStorage* self)
	{
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.ISessionIdStorage* CopySessionIdStorageInterface(Sage.Mtd.Native.Interfaces.ISessionIdStorage* self, Sage.Mtd.Native.Interfaces.ISessionIdStorage* other)
	{
		return self;
	}

	internal unsafe static void* DeleteSessionIdStorageInterface(Sage.Mtd.Native.Interfaces.ISessionIdStorage* self, uint flags)
	{
		if ((flags & 1) != 0)
		{
			delete(self, 4u);
		}
		return self;
	}

	internal unsafe static void ConstructSubmissionDateProviderInterface(Sage.Mtd.Native.Interfaces.ISubmissionDateProvider* self)
	{
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.ISubmissionDateProvider* CopySubmissionDateProviderInterface(Sage.Mtd.Native.Interfaces.ISubmissionDateProvider* self, Sage.Mtd.Native.Interfaces.ISubmissionDateProvider* other)
	{
		return self;
	}

	internal unsafe static void* DeleteSubmissionDateProviderInterface(Sage.Mtd.Native.Interfaces.ISubmissionDateProvider* self, uint flags)
	{
		if ((flags & 1) != 0)
		{
			delete(self, 4u);
		}
		return self;
	}

	/// <summary>
	/// A string is empty when the length word at offset 16 is 0; the capacity is not consulted.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsEmpty(std.String* self)
	{
		return *(int*)((nint)self + 16) == 0;
	}

	internal unsafe static void ConstructVatSubmissionDataProviderInterface(Sage.Mtd.Native.Interfaces.IVatSubmissionDataProvider* self)
	{
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IVatSubmissionDataProvider* CopyVatSubmissionDataProviderInterface(Sage.Mtd.Native.Interfaces.IVatSubmissionDataProvider* self, Sage.Mtd.Native.Interfaces.IVatSubmissionDataProvider* other)
	{
		return self;
	}

	internal unsafe static void* DeleteVatSubmissionDataProviderInterface(Sage.Mtd.Native.Interfaces.IVatSubmissionDataProvider* self, uint flags)
	{
		if ((flags & 1) != 0)
		{
			delete(self, 4u);
		}
		return self;
	}

	/// <summary>
	/// Destroys the members, then frees the 8-byte object when bit 0 of flags is set.
	/// </summary>
	internal unsafe static void* DeleteExecutionIdProvider(Sage.Mtd.Native.ExecutionIdProvider* self, uint flags)
	{
		DestroyExecutionIdProvider(self);
		if ((flags & 1) != 0)
		{
			delete(self, 8u);
		}
		return self;
	}

	internal unsafe static void SetExecutionId(Sage.Mtd.Native.ExecutionIdProvider* self, std.String* executionId)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 4), executionId);
	}

	/// <summary>
	/// Counts bytes up to the first zero byte, not including it. "abc" followed by a zero gives 3,
	/// and a pointer at a zero byte gives 0 without entering the loop. The input must be
	/// zero-terminated.
	/// </summary>
	internal unsafe static uint StringLength(sbyte* _First)
	{
		uint result;
		if (*_First == 0)
		{
			result = 0u;
		}
		else
		{
			sbyte* value = _First;
			do
			{
				value = (sbyte*)((nint)value + 1);
			}
			while (*value != 0);
			result = (uint)(int)((nint)value - (nint)_First);
		}
		return result;
	}

	/// <summary>
	/// A pointer holder keeps the object pointer in its first word and the control block pointer in
	/// its second; this returns the first.
	/// </summary>
	internal unsafe static Sage.Mtd.Native.Interfaces.IBaseUriProvider* GetBaseUriProvider(std.BaseUriProviderPtr* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IBaseUriProvider**)self;
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IBaseUriProvider* GetBaseUriProviderFromBase(std.BaseUriProviderPtrBase* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IBaseUriProvider**)self;
	}

	/// <summary>
	/// Measures the zero-terminated text the same way StringLength does, then copies exactly that
	/// many bytes; the terminator is not counted. An empty text gives length 0.
	/// </summary>
	internal unsafe static std.String* Assign(std.String* self, sbyte* _Ptr)
	{
		uint length;
		if (*_Ptr == 0)
		{
			length = 0u;
		}
		else
		{
			sbyte* end = _Ptr;
			do
			{
				end = (sbyte*)((nint)end + 1);
			}
			while (*end != 0);
			length = (uint)(int)((nint)end - (nint)_Ptr);
		}
		return Assign(self, _Ptr, length);
	}

	/// <summary>
	/// True when _Ptr lies inside the string's current characters, from the first character up to
	/// but not including the position at the length; null is never inside. Pointers into spare
	/// capacity past the length count as outside. The data start depends on capacity: 16 or more
	/// reads the heap pointer at offset 0, otherwise it is the inline buffer at self.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool PointsInside(std.String* self, sbyte* _Ptr)
	{
		if (_Ptr != null)
		{
			uint capacity = (uint)(*(int*)((nint)self + 20));
			sbyte* ptr;
			if (16u <= capacity)
			{
				ptr = *(sbyte**)self;
			}
			else
			{
				ptr = (sbyte*)self;
			}
			if ((nuint)_Ptr >= (nuint)ptr)
			{
				sbyte* ptr2;
				if (16u <= capacity)
				{
					ptr2 = *(sbyte**)self;
				}
				else
				{
					ptr2 = (sbyte*)self;
				}
				// Example: inline data at address A with length 5 accepts A through A+4 and
				// rejects A+5.
				if ((nuint)(*(int*)((nint)self + 16) + (nint)ptr2) > (nuint)_Ptr)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Destroys the members, then frees the 64-byte object when bit 0 of flags is set. The 64 bytes
	/// are the leading word plus fifteen string pointers at offsets 4 to 60.
	/// </summary>
	internal unsafe static void* DeleteHeaderProvider(Sage.Mtd.Native.HeaderProvider* self, uint flags)
	{
		DestroyHeaderProvider(self);
		if ((flags & 1) != 0)
		{
			delete(self, 64u);
		}
		return self;
	}

	/// <summary>
	/// Each header field setter copies into the string referenced at its own offset, stepping by 4
	/// from 4 up to 60. Only the contents of the referenced strings change, never the pointers.
	/// </summary>
	internal unsafe static void SetSignatory(Sage.Mtd.Native.HeaderProvider* self, std.String* signatory)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 4), signatory);
	}

	internal unsafe static void SetApiUserId(Sage.Mtd.Native.HeaderProvider* self, std.String* apiUserId)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 8), apiUserId);
	}

	internal unsafe static void SetBusinessId(Sage.Mtd.Native.HeaderProvider* self, std.String* businessId)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 12), businessId);
	}

	internal unsafe static void SetCompanyId(Sage.Mtd.Native.HeaderProvider* self, std.String* companyId)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 16), companyId);
	}

	internal unsafe static void SetApplication(Sage.Mtd.Native.HeaderProvider* self, std.String* application)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 20), application);
	}

	internal unsafe static void SetApplicationVersion(Sage.Mtd.Native.HeaderProvider* self, std.String* applicationVersion)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 24), applicationVersion);
	}

	internal unsafe static void SetUserIP(Sage.Mtd.Native.HeaderProvider* self, std.String* userIP)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 28), userIP);
	}

	internal unsafe static void SetUserDeviceId(Sage.Mtd.Native.HeaderProvider* self, std.String* userDeviceId)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 32), userDeviceId);
	}

	internal unsafe static void SetClientTimezone(Sage.Mtd.Native.HeaderProvider* self, std.String* clientTimezone)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 36), clientTimezone);
	}

	internal unsafe static void SetClientLocalIP(Sage.Mtd.Native.HeaderProvider* self, std.String* clientLocalIP)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 40), clientLocalIP);
	}

	internal unsafe static void SetClientScreenResolution(Sage.Mtd.Native.HeaderProvider* self, std.String* clientScreenResolution)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 44), clientScreenResolution);
	}

	internal unsafe static void SetClientWindowSize(Sage.Mtd.Native.HeaderProvider* self, std.String* clientWindowSize)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 48), clientWindowSize);
	}

	internal unsafe static void SetClientColourDepth(Sage.Mtd.Native.HeaderProvider* self, std.String* clientColourDepth)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 52), clientColourDepth);
	}

	internal unsafe static void SetClientUserAgent(Sage.Mtd.Native.HeaderProvider* self, std.String* clientUserAgent)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 56), clientUserAgent);
	}

	/// <summary>
	/// Last of the fifteen string pointers, at offset 60, which fills the 64-byte object.
	/// </summary>
	internal unsafe static void SetClientPublicPort(Sage.Mtd.Native.HeaderProvider* self, std.String* clientPublicPort)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 60), clientPublicPort);
	}

	/// <summary>
	/// Placement delete that does nothing. The ConstructHeader helpers call it when construction
	/// throws, so a failed construction frees no memory and the storage stays with the caller.
	/// </summary>
	internal unsafe static void delete(void* block, void* place)
	{
	}

	internal unsafe static void DestroyContainerBase(std._Container_base0* self)
	{
	}

	internal unsafe static void AdoptContainerBase(std._Iterator_base0* self, void* container)
	{
	}

	internal unsafe static void ConstructHttpRequestMessageInterface(Sage.Mtd.Native.Interfaces.IHttpRequestMessage* self)
	{
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IHttpRequestMessage* CopyHttpRequestMessageInterface(Sage.Mtd.Native.Interfaces.IHttpRequestMessage* self, Sage.Mtd.Native.Interfaces.IHttpRequestMessage* other)
	{
		return self;
	}

	internal unsafe static void* DeleteHttpRequestMessageInterface(Sage.Mtd.Native.Interfaces.IHttpRequestMessage* self, uint flags)
	{
		if ((flags & 1) != 0)
		{
			delete(self, 4u);
		}
		return self;
	}

	/// <summary>
	/// Destroys the members, then frees the 20-byte object when bit 0 of flags is set. The object
	/// is a leading word, three string pointers and one header-vector pointer.
	/// </summary>
	internal unsafe static void* DeleteHttpRequestMessage(Sage.Mtd.Native.Internal.HttpRequestMessage* self, uint flags)
	{
		DestroyHttpRequestMessage(self);
		if ((flags & 1) != 0)
		{
			delete(self, 20u);
		}
		return self;
	}

	/// <summary>
	/// TidyHeaders destroys every entry and frees the entry storage before the 12-byte vector
	/// itself is freed when bit 0 of flags is set.
	/// </summary>
	internal unsafe static void* DeleteHeaderVector(std.HeaderVector* self, uint flags)
	{
		TidyHeaders(self);
		if ((flags & 1) != 0)
		{
			delete(self, 12u);
		}
		return self;
	}

	/// <summary>
	/// The request keeps method, uri, header vector and content through pointers at offsets 4, 8,
	/// 12 and 16. The setters copy into the objects those pointers reference.
	/// </summary>
	internal unsafe static void SetMethod(Sage.Mtd.Native.Internal.HttpRequestMessage* self, std.String* method)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 4), method);
	}

	internal unsafe static void SetUri(Sage.Mtd.Native.Internal.HttpRequestMessage* self, std.String* uri)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 8), uri);
	}

	/// <summary>
	/// The target is the vector referenced at offset 12; the pointer held by the request is left as
	/// it is.
	/// </summary>
	internal unsafe static void SetRequestHeaders(Sage.Mtd.Native.Internal.HttpRequestMessage* self, std.HeaderVector* headers)
	{
		AssignHeaders(*(std.HeaderVector**)((nint)self + 12), headers);
	}

	internal unsafe static void SetRequestContent(Sage.Mtd.Native.Internal.HttpRequestMessage* self, std.String* content)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 16), content);
	}

	internal unsafe static void DestroyHeaderVector(std.HeaderVector* self)
	{
		TidyHeaders(self);
	}

	/// <summary>
	/// A header vector is three pointer words: the first entry at 0, one past the last entry at 4,
	/// and the end of capacity at 8. All three zero means empty with no storage.
	/// </summary>
	internal unsafe static std.HeaderVector* InitHeaderVector(std.HeaderVector* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Frees entries of 48 bytes each. From 86 entries upward (4128 bytes) the block is treated as
	/// padded and aligned, while 85 entries (4080 bytes) are freed directly.
	/// </summary>
	internal unsafe static void DeallocateHeaders(std.HeaderAllocator* self, std.HeaderEntry* _Ptr, uint _Count)
	{
		Deallocate(_Ptr, _Count, 48u);
	}

	internal unsafe static std.HeaderAllocator* SelectHeaderAllocator(std.HeaderAllocator* self, std.HeaderAllocator* result, std._Nil other)
	{
		return result;
	}

	internal unsafe static std.HeaderEntry** GetHeaderEndAddress(std.HeaderVectorVal* self)
	{
		return (std.HeaderEntry**)((nint)self + 8);
	}

	internal unsafe static std.HeaderEntry** GetHeaderLastAddress(std.HeaderVectorVal* self)
	{
		return (std.HeaderEntry**)((nint)self + 4);
	}

	internal unsafe static std.HeaderEntry** GetHeaderLastAddressConst(std.HeaderVectorVal* self)
	{
		return (std.HeaderEntry**)((nint)self + 4);
	}

	internal unsafe static std.HeaderEntry** GetHeaderFirstAddress(std.HeaderVectorVal* self)
	{
		return (std.HeaderEntry**)self;
	}

	internal unsafe static std.HeaderEntry** GetHeaderFirstAddressConst(std.HeaderVectorVal* self)
	{
		return (std.HeaderEntry**)self;
	}

	internal unsafe static std.HeaderAllocator* GetHeaderAllocator(std.HeaderVectorVal* self)
	{
		return (std.HeaderAllocator*)self;
	}

	internal unsafe static std.HeaderAllocator* GetHeaderAllocatorConst(std.HeaderVectorVal* self)
	{
		return (std.HeaderAllocator*)self;
	}

	internal unsafe static void DestroyHeaderVectorVal(std.HeaderVectorVal* self)
	{
	}

	internal unsafe static void InitHeaderVectorValWithAllocator(std.HeaderVectorVal* self, std.HeaderAllocator* _Al)
	{
	}

	internal unsafe static std.HeaderVectorVal* InitHeaderVectorVal(std.HeaderVectorVal* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Destroys every entry from first to last, 48 bytes each, then frees the whole capacity and
	/// zeroes all three words. A vector with no storage (first is 0) is left alone. The capacity
	/// count comes from end minus first, so the free matches the size that was allocated.
	/// </summary>
	internal unsafe static void TidyHeaders(std.HeaderVector* self)
	{
		uint first = (uint)(*(int*)self);
		if (first != 0u)
		{
			std.HeaderEntry* last = *(std.HeaderEntry**)((nint)self + 4);
			std.HeaderEntry* current = (std.HeaderEntry*)first;
			if (current != last)
			{
				do
				{
					DestroyHeaderEntry(current, 0u);
					current = (std.HeaderEntry*)((nint)current + 48);
				}
				while (current != last);
			}
			// First is read again after the entries are destroyed. The count passed to Deallocate
			// is the capacity: for example, 480 bytes between first and end give 10 entries of 48.
			first = (uint)(*(int*)self);
			Deallocate((void*)first, (uint)((*(int*)((nint)self + 8) - (int)first) / 48), 48u);
			*(int*)self = 0;
			*(int*)((nint)self + 4) = 0;
			*(int*)((nint)self + 8) = 0;
		}
	}

	/// <summary>
	/// Destroys the entries in [_First, _Last) in place, without freeing storage or moving the
	/// vector's own pointers. An empty range does nothing.
	/// </summary>
	internal unsafe static void DestroyHeaderRange(std.HeaderVector* self, std.HeaderEntry* _First, std.HeaderEntry* _Last)
	{
		std.HeaderEntry* ptr = _First;
		if (_First != _Last)
		{
			do
			{
				DestroyHeaderEntry(ptr, 0u);
				ptr = (std.HeaderEntry*)((nint)ptr + 48);
			}
			while (ptr != _Last);
		}
	}

	/// <summary>
	/// Destroys all entries and sets last back to first. The count becomes 0, while the storage and
	/// capacity are kept for reuse.
	/// </summary>
	internal unsafe static void ClearHeaders(std.HeaderVector* self)
	{
		std.HeaderEntry* mylast = *(std.HeaderEntry**)((nint)self + 4);
		std.HeaderEntry* ptr = *(std.HeaderEntry**)self;
		if (ptr != mylast)
		{
			do
			{
				DestroyHeaderEntry(ptr, 0u);
				ptr = (std.HeaderEntry*)((nint)ptr + 48);
			}
			while (ptr != mylast);
		}
		*(int*)((nint)self + 4) = *(int*)self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HeadersEmpty(std.HeaderVector* self)
	{
		// Empty when first and last are equal, which also holds for a vector with no storage at
		// all.
		return *(int*)self == *(int*)((nint)self + 4);
	}

	internal unsafe static uint HeaderCount(std.HeaderVector* self)
	{
		// Counts entries from the byte distance: 96 bytes between first and last give 2.
		return (uint)((*(int*)((nint)self + 4) - *(int*)self) / 48);
	}

	internal unsafe static std.HeaderIterator* HeadersEnd(std.HeaderVector* self, std.HeaderIterator* result)
	{
		*(int*)result = *(int*)((nint)self + 4);
		return result;
	}

	internal unsafe static std.HeaderIterator* HeadersBegin(std.HeaderVector* self, std.HeaderIterator* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	internal unsafe static uint HeaderCapacity(std.HeaderVector* self)
	{
		// Capacity uses the end word instead of last: 480 bytes between first and end give 10,
		// whatever the count.
		return (uint)((*(int*)((nint)self + 8) - *(int*)self) / 48);
	}

	internal unsafe static std.HeaderAllocator* GetHeaderPairAllocator(std.HeaderVectorPair* self)
	{
		return (std.HeaderAllocator*)self;
	}

	internal unsafe static std.HeaderAllocator* GetHeaderPairAllocatorConst(std.HeaderVectorPair* self)
	{
		return (std.HeaderAllocator*)self;
	}

	/// <summary>
	/// Stores only the entry pointer; the vector argument is not recorded.
	/// </summary>
	internal unsafe static std.HeaderIterator* InitHeaderIterator(std.HeaderIterator* self, std.HeaderEntry* _Parg, std._Container_base0* _Pvector)
	{
		*(std.HeaderEntry**)self = _Parg;
		return self;
	}

	internal unsafe static std.HeaderAllocatorCopy* CopyHeaderAllocatorCopy(std.HeaderAllocatorCopy* self, std.HeaderAllocatorCopy* _Al)
	{
		return self;
	}

	internal unsafe static std.HeaderEntry* AllocateHeaders(std.HeaderAllocator* self, uint _Count)
	{
		// Header storage always requests the aligned path too, and DeallocateHeaders depends on
		// that for blocks of 86 entries or more.
		return (std.HeaderEntry*)Allocate(_Count, 48u, _Try_aligned_allocation: true);
	}

	internal unsafe static std.HeaderEntry** GetHeaderEndAddressConst(std.HeaderVectorVal* self)
	{
		return (std.HeaderEntry**)((nint)self + 8);
	}

	internal unsafe static std.HeaderVectorValBase* GetHeaderValBase(std.HeaderVectorVal* self)
	{
		return (std.HeaderVectorValBase*)self;
	}

	internal unsafe static std.HeaderVectorValBase* GetHeaderValBaseConst(std.HeaderVectorVal* self)
	{
		return (std.HeaderVectorValBase*)self;
	}

	internal unsafe static uint MaxHeaderCount(std.HeaderVector* self)
	{
		// The most entries whose byte count fits in 32 bits: uint.MaxValue / 48 rounds down to
		// 89478485.
		return 89478485u;
	}

	internal unsafe static void DeallocateHeadersCopy(std.HeaderAllocatorCopy* self, std.HeaderEntry* _Ptr, uint _Count)
	{
		Deallocate(_Ptr, _Count, 48u);
	}

	internal unsafe static std.HeaderVectorValBase* GetHeaderPairValBase(std.HeaderVectorPair* self)
	{
		return (std.HeaderVectorValBase*)self;
	}

	internal unsafe static std.HeaderVectorValBase* GetHeaderPairValBaseConst(std.HeaderVectorPair* self)
	{
		return (std.HeaderVectorValBase*)self;
	}

	internal unsafe static uint MaxHeaderAllocation(std.HeaderAllocator* self, std._Nil other)
	{
		return 89478485u;
	}

	internal unsafe static std.HeaderEntry* AllocateHeadersCopy(std.HeaderAllocatorCopy* self, uint _Count)
	{
		return (std.HeaderEntry*)Allocate(_Count, 48u, _Try_aligned_allocation: true);
	}

	[SpecialName]
	internal unsafe static std.HeaderAllocatorCopy* CopyHeaderAllocatorRebind(std.HeaderAllocatorCopy* self, std.HeaderAllocatorCopy* other)
	{
		return self;
	}

	internal unsafe static uint MaxHeaderAllocationStatic(std.HeaderAllocatorCopy* _Al)
	{
		return 89478485u;
	}

	internal unsafe static uint MaxHeaderAllocationCopy(std.HeaderAllocatorCopy* self)
	{
		return 89478485u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HeaderAllocatorsDiffer(std.HeaderAllocator* _Left, std.HeaderAllocator* _Right)
	{
		return false;
	}

	/// <summary>
	/// Assigns each source entry, both of its strings, into the matching destination entry, and
	/// returns the destination just past the last entry written. The source offset is worked out
	/// once from the start pointers; since both pointers step by 48 together, dest plus that offset
	/// is always the current source entry. Destination entries must already be constructed, because
	/// they are assigned, not built.
	/// </summary>
	internal unsafe static std.HeaderEntry* MoveHeaders(std.HeaderEntry* _First, std.HeaderEntry* _Last, std.HeaderEntry* _Dest)
	{
		std.HeaderEntry* dest = _Dest;
		std.HeaderEntry* source = _First;
		if (_First != _Last)
		{
			int sourceOffset = (int)((nint)_First - (nint)_Dest);
			do
			{
				AssignIfDifferent((std.String*)dest, (std.String*)source);
				// The second string of an entry sits 24 bytes in, right after the first 24-byte
				// string.
				AssignIfDifferent((std.String*)((nint)dest + 24), (std.String*)((nint)dest + sourceOffset + 24));
				dest = (std.HeaderEntry*)((nint)dest + 48);
				source = (std.HeaderEntry*)((nint)source + 48);
			}
			while (source != _Last);
		}
		return dest;
	}

	internal unsafe static std.HeaderEntry* UninitializedMoveHeaders(std.HeaderVector* self, std.HeaderEntry* _First, std.HeaderEntry* _Last, std.HeaderEntry* _Ptr)
	{
		return UninitializedMove(_First, _Last, _Ptr, (std.HeaderAllocator*)self);
	}

	internal unsafe static std.HeaderVectorVal* InitHeaderVectorValFrom(std.HeaderVectorVal* self, std.HeaderAllocator* _Al)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal unsafe static std.HeaderEntry* UninitializedCopyHeaders(std.HeaderVector* self, std.HeaderIterator _First, std.HeaderIterator _Last, std.HeaderEntry* _Ptr)
	{
		return UninitializedCopy(_First, _Last, _Ptr, (std.HeaderAllocator*)self);
	}

	internal unsafe static std.HeaderAllocator* ConvertHeaderAllocator(std.HeaderAllocator* self, std.HeaderAllocatorCopy* _Right)
	{
		return self;
	}

	internal unsafe static void PropagateHeaderAllocator(std.HeaderAllocator* _Left, std.HeaderAllocator* _Right)
	{
	}

	internal unsafe static std.HeaderVectorPair* InitHeaderVectorPair(std.HeaderVectorPair* self, std._Zero_then_variadic_args_t tag)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Same in-place destruction as DestroyHeaderRange; the allocator argument is not used.
	/// </summary>
	internal unsafe static void DestroyHeaderRangeWithAllocator(std.HeaderEntry* _First, std.HeaderEntry* _Last, std.HeaderAllocator* _Al)
	{
		std.HeaderEntry* ptr = _First;
		if (_First != _Last)
		{
			do
			{
				DestroyHeaderEntry(ptr, 0u);
				ptr = (std.HeaderEntry*)((nint)ptr + 48);
			}
			while (ptr != _Last);
		}
	}

	internal unsafe static std.HeaderVectorValBase* InitHeaderVectorValBase(std.HeaderVectorValBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal unsafe static std.HeaderAllocator* CopyHeaderAllocator(std.HeaderAllocator* self)
	{
		return self;
	}

	internal unsafe static std.HeaderAllocatorCopy* CopyHeaderAllocatorRebind(std.HeaderAllocatorCopy* self)
	{
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HeaderAllocatorsEqual(std.HeaderAllocator* _Left, std.HeaderAllocator* _Right)
	{
		return true;
	}

	/// <summary>
	/// Assigns both strings of each entry in [_First, _Last) onto the entries starting at _Dest,
	/// and returns the new end of the destination. An empty range returns _Dest unchanged.
	/// </summary>
	internal unsafe static std.HeaderEntry* CopyHeaderRange(std.HeaderEntry* _First, std.HeaderEntry* _Last, std.HeaderEntry* _Dest, std._General_ptr_iterator_tag tag)
	{
		if (_First != _Last)
		{
			do
			{
				AssignIfDifferent((std.String*)_Dest, (std.String*)_First);
				AssignIfDifferent((std.String*)((nint)_Dest + 24), (std.String*)((nint)_First + 24));
				_Dest = (std.HeaderEntry*)((nint)_Dest + 48);
				_First = (std.HeaderEntry*)((nint)_First + 48);
			}
			while (_First != _Last);
		}
		return _Dest;
	}

	internal unsafe static std.HeaderAllocator* ForwardHeaderAllocator(std.HeaderAllocator* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.HeaderVectorPair* InitHeaderVectorPairFrom(std.HeaderVectorPair* self, std._One_then_variadic_args_t tag, std.HeaderAllocator* _Val1)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal unsafe static std.HeaderAllocatorCopy* ForwardHeaderAllocatorCopy(std.HeaderAllocatorCopy* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void PropagateHeaderAllocator(std.HeaderAllocator* left, std.HeaderAllocator* right, std.FalseTag tag)
	{
	}

	internal unsafe static void DestroyHeaderRangeTagged(std.HeaderEntry* _First, std.HeaderEntry* _Last, std.HeaderAllocator* _Al, std.FalseTag tag)
	{
		if (_First != _Last)
		{
			do
			{
				DestroyHeaderEntry(_First, 0u);
				_First = (std.HeaderEntry*)((nint)_First + 48);
			}
			while (_First != _Last);
		}
	}

	internal unsafe static std.HeaderAllocator* CopyHeaderAllocator(std.HeaderAllocator* self, std.HeaderAllocator* _Right)
	{
		return self;
	}

	/// <summary>
	/// Entry assignment copies the first string and then the second, each skipping the copy when
	/// source and target are the same string.
	/// </summary>
	internal unsafe static std.HeaderEntry* AssignHeader(std.HeaderEntry* self, std.HeaderEntry* _Right)
	{
		AssignIfDifferent((std.String*)self, (std.String*)_Right);
		AssignIfDifferent((std.String*)((nint)self + 24), (std.String*)((nint)_Right + 24));
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HeaderAllocatorCopiesEqual(std.HeaderAllocatorCopy* left, std.HeaderAllocatorCopy* right)
	{
		return true;
	}

	internal unsafe static std.HeaderEntry* ForwardHeader(std.HeaderEntry* _Src)
	{
		return _Src;
	}

	internal unsafe static std.HeaderEntry** StoreHeaderPointer(std.HeaderEntry** _Dest, std.HeaderEntry* _Src)
	{
		*_Dest = _Src;
		return _Dest;
	}

	internal unsafe static std.HeaderEntry* UnfancyHeader(std.HeaderEntry* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static void DestroyHeader(std.HeaderAllocator* self, std.HeaderEntry* _Ptr)
	{
		DestroyHeaderEntry(_Ptr, 0u);
	}

	internal unsafe static std.HeaderAllocator* ForwardHeaderAllocatorAlt(std.HeaderAllocator* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.HeaderEntry* GetIteratorPointer(std.HeaderIterator* self)
	{
		return *(std.HeaderEntry**)self;
	}

	internal unsafe static std._Any_tag* InitAnyTag(std._Any_tag* self, std.TrueTag* other)
	{
		return self;
	}

	internal unsafe static void DestroyHeaderCopy(std.HeaderAllocatorCopy* _Al, std.HeaderEntry* _Ptr)
	{
		DestroyHeaderEntry(_Ptr, 0u);
	}

	/// <summary>
	/// Copy-constructs an entry in the storage at _Ptr; a null _Ptr skips construction but still
	/// counts as done. If ConstructHeaderEntry throws, the finally block calls the empty placement
	/// delete, so the exception propagates and the storage is not freed here. The same shape
	/// repeats in the move and rebind versions below.
	/// </summary>
	internal unsafe static void ConstructHeaderCopy(std.HeaderAllocator* self, std.HeaderEntry* _Ptr, std.HeaderEntry* source)
	{
		std.HeaderEntry* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				ConstructHeaderEntry(_Ptr, source);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(place, _Ptr);
			}
		}
	}

	/// <summary>
	/// Calls the same ConstructHeaderEntry as the copy version, with the same guard and cleanup.
	/// </summary>
	internal unsafe static void ConstructHeaderMove(std.HeaderAllocator* self, std.HeaderEntry* _Ptr, std.HeaderEntry* source)
	{
		std.HeaderEntry* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				ConstructHeaderEntry(_Ptr, source);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(place, _Ptr);
			}
		}
	}

	internal unsafe static void DestroyHeaderRebind(std.HeaderAllocatorCopy* self, std.HeaderEntry* _Ptr)
	{
		DestroyHeaderEntry(_Ptr, 0u);
	}

	internal unsafe static std.HeaderEntry* ForwardHeaderRef(std.HeaderEntry* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructHeaderCopyStatic(std.HeaderAllocatorCopy* _Al, std.HeaderEntry* _Ptr, std.HeaderEntry* source)
	{
		std.HeaderEntry* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				ConstructHeaderEntry(_Ptr, source);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(place, _Ptr);
			}
		}
	}

	internal unsafe static std.HeaderEntry* ForwardHeaderRvalue(std.HeaderEntry* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructHeaderMoveStatic(std.HeaderAllocatorCopy* _Al, std.HeaderEntry* _Ptr, std.HeaderEntry* source)
	{
		std.HeaderEntry* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				ConstructHeaderEntry(_Ptr, source);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(place, _Ptr);
			}
		}
	}

	internal unsafe static void ConstructHeaderRebindCopy(std.HeaderAllocatorCopy* self, std.HeaderEntry* _Ptr, std.HeaderEntry* source)
	{
		std.HeaderEntry* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				ConstructHeaderEntry(_Ptr, source);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(place, _Ptr);
			}
		}
	}

	internal unsafe static void ConstructHeaderRebindMove(std.HeaderAllocatorCopy* self, std.HeaderEntry* _Ptr, std.HeaderEntry* source)
	{
		std.HeaderEntry* place = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				ConstructHeaderEntry(_Ptr, source);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(place, _Ptr);
			}
		}
	}

	internal unsafe static void ConstructHttpResponseMessageInterface(Sage.Mtd.Native.Interfaces.IHttpResponseMessage* self)
	{
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IHttpResponseMessage* CopyHttpResponseMessageInterface(Sage.Mtd.Native.Interfaces.IHttpResponseMessage* self, Sage.Mtd.Native.Interfaces.IHttpResponseMessage* other)
	{
		return self;
	}

	internal unsafe static void* DeleteHttpResponseMessageInterface(Sage.Mtd.Native.Interfaces.IHttpResponseMessage* self, uint flags)
	{
		if ((flags & 1) != 0)
		{
			delete(self, 4u);
		}
		return self;
	}

	/// <summary>
	/// Destroys the members, then frees the 24-byte object when bit 0 of flags is set; the fields
	/// are at offsets 4 through 20.
	/// </summary>
	internal unsafe static void* DeleteHttpResponseMessage(Sage.Mtd.Native.Internal.HttpResponseMessage* self, uint flags)
	{
		DestroyHttpResponseMessage(self);
		if ((flags & 1) != 0)
		{
			delete(self, 24u);
		}
		return self;
	}

	/// <summary>
	/// Version, status code, reason, header vector and content are referenced through pointers at
	/// offsets 4, 8, 12, 16 and 20. Each setter writes into the referenced object.
	/// </summary>
	internal unsafe static void SetVersion(Sage.Mtd.Native.Internal.HttpResponseMessage* self, std.String* version)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 4), version);
	}

	internal unsafe static void SetStatusCode(Sage.Mtd.Native.Internal.HttpResponseMessage* self, std.String* statusCode)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 8), statusCode);
	}

	internal unsafe static void SetReasonPhrase(Sage.Mtd.Native.Internal.HttpResponseMessage* self, std.String* reasonPhrase)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 12), reasonPhrase);
	}

	internal unsafe static void SetResponseHeaders(Sage.Mtd.Native.Internal.HttpResponseMessage* self, std.HeaderVector* headers)
	{
		AssignHeaders(*(std.HeaderVector**)((nint)self + 16), headers);
	}

	internal unsafe static void SetResponseContent(Sage.Mtd.Native.Internal.HttpResponseMessage* self, std.String* content)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 20), content);
	}

	/// <summary>
	/// Destroys the key provider's members, then frees its 8 bytes when bit 0 of flags is set.
	/// </summary>
	internal unsafe static void* DeleteKeyProvider(Sage.Mtd.Native.KeyProvider* self, uint flags)
	{
		DestroyKeyProvider(self);
		if ((flags & 1) != 0)
		{
			delete(self, 8u);
		}
		return self;
	}

	/// <summary>
	/// Copies the key text into the string referenced at offset 4; the text is not checked or
	/// transformed.
	/// </summary>
	internal unsafe static void SetPrivateKeyString(Sage.Mtd.Native.KeyProvider* self, std.String* privateKeyString)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 4), privateKeyString);
	}

	internal unsafe static void CopyContainerBase(std._Container_base0* self, std._Container_base0* other)
	{
	}

	/// <summary>
	/// Plain store of the counter value, with no interlocking.
	/// </summary>
	internal unsafe static void StoreCounter(uint* _Counter, uint _Value)
	{
		*(int*)_Counter = (int)_Value;
	}

	/// <summary>
	/// Always reports no deleter, whatever type is asked for.
	/// </summary>
	internal unsafe static void* GetDeleter(std._Ref_count_base* self, type_info* type)
	{
		return null;
	}

	internal unsafe static void ReleasePlacement(void* block, void* place)
	{
	}

	internal unsafe static void ConstructHttpLoggerInterface(Sage.Mtd.Native.Interfaces.IHttpLogger* self)
	{
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IHttpLogger* CopyHttpLoggerInterface(Sage.Mtd.Native.Interfaces.IHttpLogger* self, Sage.Mtd.Native.Interfaces.IHttpLogger* other)
	{
		return self;
	}

	internal unsafe static void* DeleteHttpLoggerInterface(Sage.Mtd.Native.Interfaces.IHttpLogger* self, uint flags)
	{
		if ((flags & 1) != 0)
		{
			delete(self, 4u);
		}
		return self;
	}

	internal unsafe static Sage.Mtd.Native.Internal.HttpResponseMessage* GetResponse(std.ResponsePtr* self)
	{
		return *(Sage.Mtd.Native.Internal.HttpResponseMessage**)self;
	}

	/// <summary>
	/// Releases this holder's share: the control block at offset 4 is passed to DecrementReferences
	/// when present, and a holder that never got one does nothing. The object pointer at offset 0
	/// is not touched. Every Release helper below follows the same rule.
	/// </summary>
	internal unsafe static void ReleaseResponsePtr(std.ResponsePtr* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static Sage.Mtd.Native.Internal.HttpRequestMessage* GetRequest(std.RequestPtr* self)
	{
		return *(Sage.Mtd.Native.Internal.HttpRequestMessage**)self;
	}

	internal unsafe static void ReleaseRequestPtr(std.RequestPtr* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static void ReleaseResponseInterfacePtr(std.ResponseInterfacePtr* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	/// <summary>
	/// Both words zero is the empty state; a later release then skips the decrement.
	/// </summary>
	internal unsafe static std.ResponseInterfacePtr* InitResponseInterfacePtr(std.ResponseInterfacePtr* self, void* nullValue)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static void ReleaseRequestInterfacePtr(std.RequestInterfacePtr* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static std.RequestInterfacePtr* InitRequestInterfacePtr(std.RequestInterfacePtr* self, void* nullValue)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static void ReleaseResponsePtrBase(std.ResponsePtrBase* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static Sage.Mtd.Native.Internal.HttpResponseMessage* GetResponseFromBase(std.ResponsePtrBase* self)
	{
		return *(Sage.Mtd.Native.Internal.HttpResponseMessage**)self;
	}

	internal unsafe static void ReleaseResponseInterfacePtrBase(std.ResponseInterfacePtrBase* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static std.ResponseInterfacePtrBase* InitResponseInterfacePtrBase(std.ResponseInterfacePtrBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static void ReleaseRequestPtrBase(std.RequestPtrBase* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static Sage.Mtd.Native.Internal.HttpRequestMessage* GetRequestFromBase(std.RequestPtrBase* self)
	{
		return *(Sage.Mtd.Native.Internal.HttpRequestMessage**)self;
	}

	internal unsafe static void ReleaseRequestInterfacePtrBase(std.RequestInterfacePtrBase* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static std.RequestInterfacePtrBase* InitRequestInterfacePtrBase(std.RequestInterfacePtrBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	/// <summary>
	/// Returns the address 21 bytes past the start, one past the last element of the array.
	/// </summary>
	internal unsafe static sbyte* GetArrayEnd(Literals.CharArray* _Array)
	{
		return (sbyte*)((nint)_Array + 21);
	}

	/// <summary>
	/// Moves ownership from a concrete pointer holder to an interface holder. Both words are copied
	/// and the source is zeroed, so only the new holder will later decrement the count; no count
	/// changes during the move.
	/// </summary>
	internal unsafe static std.RequestInterfacePtr* MoveRequestToInterface(std.RequestInterfacePtr* self, std.RequestPtr* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return self;
	}

	internal unsafe static std.ResponseInterfacePtr* MoveResponseToInterface(std.ResponseInterfacePtr* self, std.ResponsePtr* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return self;
	}

	internal unsafe static Sage.Mtd.Native.Internal.HttpResponseMessage* GetResponseStorage(std.ResponseRefCount* self)
	{
		// The request object lives 12 bytes into its combined count block, after the block's own
		// leading fields.
		return (Sage.Mtd.Native.Internal.HttpResponseMessage*)((nint)self + 12);
	}

	internal unsafe static Sage.Mtd.Native.Internal.HttpRequestMessage* GetRequestStorage(std.RequestRefCount* self)
	{
		return (Sage.Mtd.Native.Internal.HttpRequestMessage*)((nint)self + 12);
	}

	internal unsafe static std.ResponsePtr* MoveResponsePtr(std.ResponsePtr* self, std.ResponsePtr* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return self;
	}

	/// <summary>
	/// The single-argument form leaves a fresh holder empty, with both words zero.
	/// </summary>
	internal unsafe static std.ResponsePtr* MoveResponsePtr(std.ResponsePtr* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static std.RequestPtr* MoveRequestPtr(std.RequestPtr* self, std.RequestPtr* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return self;
	}

	internal unsafe static std.RequestPtr* MoveRequestPtr(std.RequestPtr* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	/// <summary>
	/// Takes all three vector words and zeroes the source, so the entries and their storage have
	/// one owner and the source reads as empty.
	/// </summary>
	internal unsafe static std.HeaderVector* MoveHeaderVector(std.HeaderVector* self, std.HeaderVector* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)((nint)self + 8) = *(int*)((nint)_Right + 8);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		*(int*)((nint)_Right + 8) = 0;
		return self;
	}

	internal unsafe static std.ResponsePtrBase* MoveResponsePtrBase(std.ResponsePtrBase* self, std.ResponsePtrBase* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return self;
	}

	internal unsafe static std.ResponsePtrBase* MoveResponsePtrBase(std.ResponsePtrBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static std.RequestPtrBase* MoveRequestPtrBase(std.RequestPtrBase* self, std.RequestPtrBase* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return self;
	}

	internal unsafe static std.RequestPtrBase* MoveRequestPtrBase(std.RequestPtrBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static void OrphanHeaderRange(std.HeaderVector* self, std.HeaderEntry* first, std.HeaderEntry* last)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsInsideHeaders(std.HeaderVector* self, std.HeaderEntry* _Ptr)
	{
		int result;
		// Inside means first <= _Ptr < last; a pointer into spare capacity, at or past last,
		// counts as outside.
		if (!((nuint)_Ptr >= (uint)(*(int*)((nint)self + 4))) && !((uint)(*(int*)self) > (nuint)_Ptr))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Same takeover as MoveHeaderVector. Self's old words are overwritten without being freed, so
	/// self must hold no storage.
	/// </summary>
	internal unsafe static void TakeHeaderVector(std.HeaderVector* self, std.HeaderVector* _Right, std.TrueTag tag)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)((nint)self + 8) = *(int*)((nint)_Right + 8);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		*(int*)((nint)_Right + 8) = 0;
	}

	internal unsafe static void SwapHeaderVectorVal(std.HeaderVectorVal* self, std.HeaderVectorVal* _Right)
	{
	}

	/// <summary>
	/// Picks a new capacity: the old one plus half of it, unless that would pass 89478485, in which
	/// case the requested count is used. The result is never below _Count. Capacity 10 with a
	/// request of 11 gives 15, a request of 20 gives 20, and capacity 0 gives the requested count.
	/// </summary>
	internal unsafe static uint CalculateGrowth(std.HeaderVector* self, uint _Count)
	{
		uint oldCapacity = (uint)((*(int*)((nint)self + 8) - *(int*)self) / 48);
		uint half = oldCapacity >> 1;
		// Testing 89478485 - half >= old avoids forming old + half when that sum could go past the
		// limit.
		uint geometric = ((89478485u - half >= oldCapacity) ? (half + oldCapacity) : 0u);
		return (geometric < _Count) ? _Count : geometric;
	}

	/// <summary>
	/// Room left before a reallocation is needed: end minus last, counted in 48-byte entries.
	/// </summary>
	internal unsafe static uint UnusedHeaderCapacity(std.HeaderVector* self)
	{
		return (uint)((*(int*)((nint)self + 8) - *(int*)((nint)self + 4)) / 48);
	}

	/// <summary>
	/// Writes the decimal digits of _UVal backwards, ending just before _RNext, and returns a
	/// pointer to the first digit. For 305 it stores '5', '0', '3' at descending addresses and
	/// returns the address of '3'. A value of 0 still writes a single '0', because the loop runs at
	/// least once. The caller must leave room for up to 10 digits before _RNext.
	/// </summary>
	internal unsafe static sbyte* UIntToChars(sbyte* _RNext, uint _UVal)
	{
		uint remaining = _UVal;
		do
		{
			_RNext = (sbyte*)((nint)_RNext - 1);
			// The remainder minus ten times the quotient is the lowest digit, and adding 48 turns
			// it into its ASCII character.
			uint quotient = remaining / 10u;
			*_RNext = (sbyte)((int)remaining - (int)quotient * 10 + 48);
			remaining = quotient;
		}
		while (remaining != 0u);
		return _RNext;
	}

	/// <summary>
	/// Drops this holder's reference to its old control block before storing the new object and
	/// control block. The new pair is stored as given, without adding a count.
	/// </summary>
	internal unsafe static void ResetRequestPtr(std.RequestPtr* self, Sage.Mtd.Native.Internal.HttpRequestMessage* _Px, std._Ref_count_base* _Rx)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Rx;
		*(Sage.Mtd.Native.Internal.HttpRequestMessage**)self = _Px;
	}

	internal unsafe static std.RequestPtr* ForwardRequestPtr(std.RequestPtr* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.RequestInterfacePtrBase* MoveRequestToInterfaceBase(std.RequestInterfacePtrBase* self, std.RequestPtrBase* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return self;
	}

	internal unsafe static void ResetResponsePtr(std.ResponsePtr* self, Sage.Mtd.Native.Internal.HttpResponseMessage* _Px, std._Ref_count_base* _Rx)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Rx;
		*(Sage.Mtd.Native.Internal.HttpResponseMessage**)self = _Px;
	}

	internal unsafe static std.ResponsePtr* ForwardResponsePtr(std.ResponsePtr* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.ResponseInterfacePtrBase* MoveResponseToInterfaceBase(std.ResponseInterfacePtrBase* self, std.ResponsePtrBase* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return self;
	}

	internal unsafe static std.HeaderEntry* ForwardHeaderValue(std.HeaderEntry* _Val)
	{
		return _Val;
	}

	internal unsafe static std.HeaderEntry* ForwardHeaderArg(std.HeaderEntry* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Move-constructs an entry in place when the slot is non-null. Unlike the copy helpers, it has
	/// no try block.
	/// </summary>
	internal unsafe static void ConstructHeaderMoved(std.HeaderAllocator* self, std.HeaderEntry* _Ptr, std.HeaderEntry* source)
	{
		if (_Ptr != null)
		{
			MoveConstructHeader(_Ptr, source);
		}
	}

	internal unsafe static std.HeaderVector* ForwardHeaderVector(std.HeaderVector* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.HeaderEntry* UninitializedMoveHeadersAlt(std.HeaderVector* self, std.HeaderEntry* _First, std.HeaderEntry* _Last, std.HeaderEntry* _Ptr)
	{
		return UninitializedMoveAlt(_First, _Last, _Ptr, (std.HeaderAllocator*)self);
	}

	internal unsafe static void ResetResponsePtrBase(std.ResponsePtrBase* self, Sage.Mtd.Native.Internal.HttpResponseMessage* _Other_ptr, std._Ref_count_base* _Other_rep)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Other_rep;
		*(Sage.Mtd.Native.Internal.HttpResponseMessage**)self = _Other_ptr;
	}

	internal unsafe static void ResetRequestPtrBase(std.RequestPtrBase* self, Sage.Mtd.Native.Internal.HttpRequestMessage* _Other_ptr, std._Ref_count_base* _Other_rep)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Other_rep;
		*(Sage.Mtd.Native.Internal.HttpRequestMessage**)self = _Other_ptr;
	}

	internal unsafe static sbyte* ForwardChars(sbyte* _Src)
	{
		return _Src;
	}

	internal unsafe static void ConstructHeaderMovedStatic(std.HeaderAllocatorCopy* _Al, std.HeaderEntry* _Ptr, std.HeaderEntry* source)
	{
		if (_Ptr != null)
		{
			MoveConstructHeader(_Ptr, source);
		}
	}

	internal unsafe static std.CharAllocatorCopy* ForwardRebindAllocatorAlt(std.CharAllocatorCopy* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructHeaderMovedRebind(std.HeaderAllocatorCopy* self, std.HeaderEntry* _Ptr, std.HeaderEntry* source)
	{
		if (_Ptr != null)
		{
			MoveConstructHeader(_Ptr, source);
		}
	}

	internal unsafe static std.CharAllocator* ConvertAllocatorAlt(std.CharAllocator* self, std.CharAllocatorCopy* _Right)
	{
		return self;
	}

	internal unsafe static std.HeaderEntry* ForwardHeaderArgAlt(std.HeaderEntry* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void* DeleteRequestIdProvider(Sage.Mtd.Native.RequestIdProvider* self, uint flags)
	{
		DestroyRequestIdProvider(self);
		if ((flags & 1) != 0)
		{
			delete(self, 8u);
		}
		return self;
	}

	/// <summary>
	/// Move assignment. Self-assignment does nothing. Otherwise self's own content is tidied with
	/// release first, so its old buffer is given up, and then TakeContents takes _Right's
	/// characters, length and capacity.
	/// </summary>
	internal unsafe static std.String* MoveAssignString(std.String* self, std.String* _Right)
	{
		if (self != _Right)
		{
			Tidy(self, _Release: true, 0u);
			TakeContents(self, _Right);
		}
		return self;
	}

	internal unsafe static void InitStringPairWithAllocator(std.StringPair* self, std.CharAllocator* _Al)
	{
	}

	/// <summary>
	/// End iterator: the data start plus the length. The data start is the heap pointer when
	/// capacity is 16 or more, and the inline buffer otherwise.
	/// </summary>
	internal unsafe static std.StringIterator* StringEnd(std.String* self, std.StringIterator* result)
	{
		sbyte* ptr;
		if (16u <= (uint)(*(int*)((nint)self + 20)))
		{
			ptr = *(sbyte**)self;
		}
		else
		{
			ptr = (sbyte*)self;
		}
		*(sbyte**)result = (sbyte*)(*(int*)((nint)self + 16) + (nint)ptr);
		return result;
	}

	/// <summary>
	/// Begin iterator, chosen by the same capacity rule as StringEnd.
	/// </summary>
	internal unsafe static std.StringIterator* StringBegin(std.String* self, std.StringIterator* result)
	{
		sbyte* ptr;
		if (16u <= (uint)(*(int*)((nint)self + 20)))
		{
			ptr = *(sbyte**)self;
		}
		else
		{
			ptr = (sbyte*)self;
		}
		*(sbyte**)result = ptr;
		return result;
	}

	internal unsafe static std.StringIterator* InitStringIterator(std.StringIterator* self, sbyte* _Parg, std._Container_base0* _Pstring)
	{
		*(sbyte**)self = _Parg;
		return self;
	}

	internal unsafe static sbyte* ConvertCharPointer(std.CharAllocator* self, sbyte* _Val)
	{
		return _Val;
	}

	internal unsafe static sbyte* ForwardCharPointerValue(sbyte* _Val)
	{
		return _Val;
	}

	internal unsafe static std.StringViewIterator* InitStringViewIterator(std.StringViewIterator* self, sbyte* _Parg, std._Container_base0* _Pstring)
	{
		*(sbyte**)self = _Parg;
		return self;
	}

	internal unsafe static void PropagateAllocatorOnMove(std.CharAllocator* _Left, std.CharAllocator* _Right)
	{
	}

	internal unsafe static sbyte* ForwardCharValue(sbyte* _Val)
	{
		return _Val;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StringViewIteratorsEqual(std.StringViewIterator* self, std.StringViewIterator* _Right)
	{
		return *(int*)self == *(int*)_Right;
	}

	/// <summary>
	/// Distance in characters between two iterators, positive when self is further along.
	/// </summary>
	internal unsafe static int StringViewIteratorDistance(std.StringViewIterator* self, std.StringViewIterator* _Right)
	{
		return *(int*)self - *(int*)_Right;
	}

	internal unsafe static int StringIteratorDistance(std.StringIterator* self, std.StringViewIterator* _Right)
	{
		return *(int*)self - *(int*)_Right;
	}

	internal unsafe static sbyte* GetStringIteratorPointer(std.StringIterator* self)
	{
		return *(sbyte**)self;
	}

	internal unsafe static void CopyStringViewIterator(std.StringViewIterator* self, std.StringViewIterator* other)
	{
	}

	internal unsafe static sbyte* GetStringViewIteratorPointer(std.StringViewIterator* self)
	{
		return *(sbyte**)self;
	}

	internal unsafe static void PropagateAllocatorOnMove(std.CharAllocator* _Left, std.CharAllocator* _Right, std.TrueTag tag)
	{
	}

	internal unsafe static std.CharAllocator* CopyAllocatorAlt(std.CharAllocator* self, std.CharAllocator* _Right)
	{
		return self;
	}

	/// <summary>
	/// Destroys the members, then frees 12 bytes when bit 0 of flags is set.
	/// </summary>
	internal unsafe static void* DeleteSessionIdProvider(Sage.Mtd.Native.SessionIdProvider* self, uint flags)
	{
		DestroySessionIdProvider(self);
		if ((flags & 1) != 0)
		{
			delete(self, 12u);
		}
		return self;
	}

	/// <summary>
	/// Copies the session id into the string referenced at offset 4.
	/// </summary>
	internal unsafe static void SetSessionId(Sage.Mtd.Native.SessionIdProvider* self, std.String* sessionId)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 4), sessionId);
	}

	/// <summary>
	/// Frees 8 bytes after the members are destroyed, when bit 0 of flags is set.
	/// </summary>
	internal unsafe static void* DeleteSubmissionDateProvider(Sage.Mtd.Native.SubmissionDateProvider* self, uint flags)
	{
		DestroySubmissionDateProvider(self);
		if ((flags & 1) != 0)
		{
			delete(self, 8u);
		}
		return self;
	}

	internal unsafe static void SetSubmissionDate(Sage.Mtd.Native.SubmissionDateProvider* self, std.String* submissionDate)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 4), submissionDate);
	}

	internal unsafe static void ReleaseSubmissionDateProviderPtr(std.SubmissionDateProviderPtr* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static void ReleaseSubmissionDateProviderPtrBase(std.SubmissionDateProviderPtrBase* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	/// <summary>
	/// The provider object sits 12 bytes into its combined count block, at the same offset the
	/// request and response use.
	/// </summary>
	internal unsafe static Sage.Mtd.Native.SubmissionDateProvider* GetSubmissionDateProviderStorage(std.SubmissionDateProviderRefCount* self)
	{
		return (Sage.Mtd.Native.SubmissionDateProvider*)((nint)self + 12);
	}

	internal unsafe static std.SubmissionDateProviderPtr* MoveSubmissionDateProviderPtr(std.SubmissionDateProviderPtr* self, std.SubmissionDateProviderPtr* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return self;
	}

	internal unsafe static std.SubmissionDateProviderPtr* MoveSubmissionDateProviderPtr(std.SubmissionDateProviderPtr* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static std.SubmissionDateProviderPtrBase* MoveSubmissionDateProviderPtrBase(std.SubmissionDateProviderPtrBase* self, std.SubmissionDateProviderPtrBase* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return self;
	}

	internal unsafe static std.SubmissionDateProviderPtrBase* MoveSubmissionDateProviderPtrBase(std.SubmissionDateProviderPtrBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static void ResetSubmissionDateProviderPtr(std.SubmissionDateProviderPtr* self, Sage.Mtd.Native.SubmissionDateProvider* _Px, std._Ref_count_base* _Rx)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Rx;
		*(Sage.Mtd.Native.SubmissionDateProvider**)self = _Px;
	}

	internal unsafe static std.SubmissionDateProviderPtr* ForwardSubmissionDateProviderPtr(std.SubmissionDateProviderPtr* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ResetSubmissionDateProviderPtrBase(std.SubmissionDateProviderPtrBase* self, Sage.Mtd.Native.SubmissionDateProvider* _Other_ptr, std._Ref_count_base* _Other_rep)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Other_rep;
		*(Sage.Mtd.Native.SubmissionDateProvider**)self = _Other_ptr;
	}

	/// <summary>
	/// A result is a status word at offset 0 followed by its data at offset 4; only the data needs
	/// destroying.
	/// </summary>
	internal unsafe static void DestroyWizardResult(Sage.Mtd.Native.WizardResult* self)
	{
		DestroyWizardData((Sage.Mtd.Native.WizardResult.Data*)((nint)self + 4));
	}

	/// <summary>
	/// Copies the status word, then copy-constructs the data, so both halves match other.
	/// </summary>
	[SpecialName]
	internal unsafe static Sage.Mtd.Native.WizardResult* ConstructWizardResult(Sage.Mtd.Native.WizardResult* self, Sage.Mtd.Native.WizardResult* other)
	{
		*(int*)self = *(int*)other;
		CopyWizardData((Sage.Mtd.Native.WizardResult.Data*)((nint)self + 4), (Sage.Mtd.Native.WizardResult.Data*)((nint)other + 4));
		return self;
	}

	/// <summary>
	/// Maps a managed wizard status to the native one. Cancelled and Success map to the values of
	/// the same name, and any other value becomes Failure.
	/// </summary>
	internal static Sage.Mtd.Native.WizardResult.Status ToNativeStatus(Sage.Mtd.Submission.UI.WizardResult.Status @managed)
	{
		if (@managed != Sage.Mtd.Submission.UI.WizardResult.Status.Cancelled)
		{
			Sage.Mtd.Native.WizardResult.Status result;
			if (@managed == Sage.Mtd.Submission.UI.WizardResult.Status.Success)
			{
				result = Sage.Mtd.Native.WizardResult.Status.Success;
			}
			else
			{
				result = Sage.Mtd.Native.WizardResult.Status.Failure;
			}
			return result;
		}
		return Sage.Mtd.Native.WizardResult.Status.Cancelled;
	}

	/// <summary>
	/// Reads the object word only; the holder's count is left alone.
	/// </summary>
	internal unsafe static Sage.Mtd.Native.Interfaces.IVatSubmissionDataProvider* GetVatSubmissionDataProvider(std.VatSubmissionDataProviderPtr* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IVatSubmissionDataProvider**)self;
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.ICompanyDataProvider* GetCompanyDataProvider(std.CompanyDataProviderPtr* self)
	{
		return *(Sage.Mtd.Native.Interfaces.ICompanyDataProvider**)self;
	}

	/// <summary>
	/// A logger is present when the object word is non-zero; the control block is not checked.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasHttpLogger(std.HttpLoggerPtr* self)
	{
		int result;
		if (*(int*)self == 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IHttpLogger* GetHttpLogger(std.HttpLoggerPtr* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IHttpLogger**)self;
	}

	internal unsafe static void ReleaseHttpLoggerPtr(std.HttpLoggerPtr* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	/// <summary>
	/// Starts with both words zero, so the base copy begins from an empty holder, and returns self.
	/// </summary>
	[SpecialName]
	internal unsafe static std.HttpLoggerPtr* CopyHttpLoggerPtr(std.HttpLoggerPtr* self, std.HttpLoggerPtr* _Other)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		CopyConstructHttpLoggerPtr((std.HttpLoggerPtrBase*)self, (std.HttpLoggerPtrBase*)_Other);
		return self;
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IGoogleAnalytics* GetGoogleAnalytics(std.GoogleAnalyticsPtr* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IGoogleAnalytics**)self;
	}

	internal unsafe static void ReleaseGoogleAnalyticsPtr(std.GoogleAnalyticsPtr* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	[SpecialName]
	internal unsafe static std.GoogleAnalyticsPtr* CopyGoogleAnalyticsPtr(std.GoogleAnalyticsPtr* self, std.GoogleAnalyticsPtr* _Other)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		CopyConstructGoogleAnalyticsPtr((std.GoogleAnalyticsPtrBase*)self, (std.GoogleAnalyticsPtrBase*)_Other);
		return self;
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IKeyProvider* GetKeyProvider(std.KeyProviderPtr* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IKeyProvider**)self;
	}

	internal unsafe static void ReleaseKeyProviderPtr(std.KeyProviderPtr* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	[SpecialName]
	internal unsafe static std.KeyProviderPtr* CopyKeyProviderPtr(std.KeyProviderPtr* self, std.KeyProviderPtr* _Other)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		CopyConstructKeyProviderPtr((std.KeyProviderPtrBase*)self, (std.KeyProviderPtrBase*)_Other);
		return self;
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.ISubmissionDateProvider* GetSubmissionDateProvider(std.SubmissionDateProviderInterfacePtr* self)
	{
		return *(Sage.Mtd.Native.Interfaces.ISubmissionDateProvider**)self;
	}

	internal unsafe static void ReleaseSubmissionDateProviderInterfacePtr(std.SubmissionDateProviderInterfacePtr* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	[SpecialName]
	internal unsafe static std.SubmissionDateProviderInterfacePtr* CopySubmissionDateProviderInterfacePtr(std.SubmissionDateProviderInterfacePtr* self, std.SubmissionDateProviderInterfacePtr* _Other)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		CopyConstructSubmissionDateProviderInterfacePtr((std.SubmissionDateProviderInterfacePtrBase*)self, (std.SubmissionDateProviderInterfacePtrBase*)_Other);
		return self;
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IExecutionIdProvider* GetExecutionIdProvider(std.ExecutionIdProviderPtr* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IExecutionIdProvider**)self;
	}

	internal unsafe static void ReleaseExecutionIdProviderPtr(std.ExecutionIdProviderPtr* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	[SpecialName]
	internal unsafe static std.ExecutionIdProviderPtr* CopyExecutionIdProviderPtr(std.ExecutionIdProviderPtr* self, std.ExecutionIdProviderPtr* _Other)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		CopyConstructExecutionIdProviderPtr((std.ExecutionIdProviderPtrBase*)self, (std.ExecutionIdProviderPtrBase*)_Other);
		return self;
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IRequestIdProvider* GetRequestIdProvider(std.RequestIdProviderPtr* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IRequestIdProvider**)self;
	}

	internal unsafe static void ReleaseRequestIdProviderPtr(std.RequestIdProviderPtr* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	[SpecialName]
	internal unsafe static std.RequestIdProviderPtr* CopyRequestIdProviderPtr(std.RequestIdProviderPtr* self, std.RequestIdProviderPtr* _Other)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		CopyConstructRequestIdProviderPtr((std.RequestIdProviderPtrBase*)self, (std.RequestIdProviderPtrBase*)_Other);
		return self;
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.ISessionIdStorage* GetSessionIdStorage(std.SessionIdStoragePtr* self)
	{
		return *(Sage.Mtd.Native.Interfaces.ISessionIdStorage**)self;
	}

	internal unsafe static void ReleaseSessionIdStoragePtr(std.SessionIdStoragePtr* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	[SpecialName]
	internal unsafe static std.SessionIdStoragePtr* CopySessionIdStoragePtr(std.SessionIdStoragePtr* self, std.SessionIdStoragePtr* _Other)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		CopyConstructSessionIdStoragePtr((std.SessionIdStoragePtrBase*)self, (std.SessionIdStoragePtrBase*)_Other);
		return self;
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.ISessionIdProvider* GetSessionIdProvider(std.SessionIdProviderPtr* self)
	{
		return *(Sage.Mtd.Native.Interfaces.ISessionIdProvider**)self;
	}

	internal unsafe static void ReleaseSessionIdProviderPtr(std.SessionIdProviderPtr* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	[SpecialName]
	internal unsafe static std.SessionIdProviderPtr* CopySessionIdProviderPtr(std.SessionIdProviderPtr* self, std.SessionIdProviderPtr* _Other)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		CopyConstructSessionIdProviderPtr((std.SessionIdProviderPtrBase*)self, (std.SessionIdProviderPtrBase*)_Other);
		return self;
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IHeaderProvider* GetHeaderProvider(std.HeaderProviderPtr* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IHeaderProvider**)self;
	}

	internal unsafe static void ReleaseHeaderProviderPtr(std.HeaderProviderPtr* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	[SpecialName]
	internal unsafe static std.HeaderProviderPtr* CopyHeaderProviderPtr(std.HeaderProviderPtr* self, std.HeaderProviderPtr* _Other)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		CopyConstructHeaderProviderPtr((std.HeaderProviderPtrBase*)self, (std.HeaderProviderPtrBase*)_Other);
		return self;
	}

	internal unsafe static void ReleaseBaseUriProviderPtr(std.BaseUriProviderPtr* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	[SpecialName]
	internal unsafe static std.BaseUriProviderPtr* CopyBaseUriProviderPtr(std.BaseUriProviderPtr* self, std.BaseUriProviderPtr* _Other)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		CopyConstructBaseUriProviderPtr((std.BaseUriProviderPtrBase*)self, (std.BaseUriProviderPtrBase*)_Other);
		return self;
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IVatSubmissionDataProvider* GetVatSubmissionDataProviderFromBase(std.VatSubmissionDataProviderPtrBase* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IVatSubmissionDataProvider**)self;
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.ICompanyDataProvider* GetCompanyDataProviderFromBase(std.CompanyDataProviderPtrBase* self)
	{
		return *(Sage.Mtd.Native.Interfaces.ICompanyDataProvider**)self;
	}

	internal unsafe static void ReleaseHttpLoggerPtrBase(std.HttpLoggerPtrBase* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IHttpLogger* GetHttpLoggerFromBase(std.HttpLoggerPtrBase* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IHttpLogger**)self;
	}

	internal unsafe static std.HttpLoggerPtrBase* InitHttpLoggerPtrBase(std.HttpLoggerPtrBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static void ReleaseGoogleAnalyticsPtrBase(std.GoogleAnalyticsPtrBase* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IGoogleAnalytics* GetGoogleAnalyticsFromBase(std.GoogleAnalyticsPtrBase* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IGoogleAnalytics**)self;
	}

	internal unsafe static std.GoogleAnalyticsPtrBase* InitGoogleAnalyticsPtrBase(std.GoogleAnalyticsPtrBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static void ReleaseKeyProviderPtrBase(std.KeyProviderPtrBase* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IKeyProvider* GetKeyProviderFromBase(std.KeyProviderPtrBase* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IKeyProvider**)self;
	}

	internal unsafe static std.KeyProviderPtrBase* InitKeyProviderPtrBase(std.KeyProviderPtrBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static void ReleaseSubmissionDateProviderInterfacePtrBase(std.SubmissionDateProviderInterfacePtrBase* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.ISubmissionDateProvider* GetSubmissionDateProviderFromBase(std.SubmissionDateProviderInterfacePtrBase* self)
	{
		return *(Sage.Mtd.Native.Interfaces.ISubmissionDateProvider**)self;
	}

	internal unsafe static std.SubmissionDateProviderInterfacePtrBase* InitSubmissionDateProviderInterfacePtrBase(std.SubmissionDateProviderInterfacePtrBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static void ReleaseExecutionIdProviderPtrBase(std.ExecutionIdProviderPtrBase* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IExecutionIdProvider* GetExecutionIdProviderFromBase(std.ExecutionIdProviderPtrBase* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IExecutionIdProvider**)self;
	}

	internal unsafe static std.ExecutionIdProviderPtrBase* InitExecutionIdProviderPtrBase(std.ExecutionIdProviderPtrBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static void ReleaseRequestIdProviderPtrBase(std.RequestIdProviderPtrBase* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IRequestIdProvider* GetRequestIdProviderFromBase(std.RequestIdProviderPtrBase* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IRequestIdProvider**)self;
	}

	internal unsafe static std.RequestIdProviderPtrBase* InitRequestIdProviderPtrBase(std.RequestIdProviderPtrBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static void ReleaseSessionIdStoragePtrBase(std.SessionIdStoragePtrBase* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.ISessionIdStorage* GetSessionIdStorageFromBase(std.SessionIdStoragePtrBase* self)
	{
		return *(Sage.Mtd.Native.Interfaces.ISessionIdStorage**)self;
	}

	internal unsafe static std.SessionIdStoragePtrBase* InitSessionIdStoragePtrBase(std.SessionIdStoragePtrBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static void ReleaseSessionIdProviderPtrBase(std.SessionIdProviderPtrBase* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.ISessionIdProvider* GetSessionIdProviderFromBase(std.SessionIdProviderPtrBase* self)
	{
		return *(Sage.Mtd.Native.Interfaces.ISessionIdProvider**)self;
	}

	internal unsafe static std.SessionIdProviderPtrBase* InitSessionIdProviderPtrBase(std.SessionIdProviderPtrBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static void ReleaseHeaderProviderPtrBase(std.HeaderProviderPtrBase* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static Sage.Mtd.Native.Interfaces.IHeaderProvider* GetHeaderProviderFromBase(std.HeaderProviderPtrBase* self)
	{
		return *(Sage.Mtd.Native.Interfaces.IHeaderProvider**)self;
	}

	internal unsafe static std.HeaderProviderPtrBase* InitHeaderProviderPtrBase(std.HeaderProviderPtrBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal unsafe static void ReleaseBaseUriProviderPtrBase(std.BaseUriProviderPtrBase* self)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
	}

	internal unsafe static std.BaseUriProviderPtrBase* InitBaseUriProviderPtrBase(std.BaseUriProviderPtrBase* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	/// <summary>
	/// Same drop-then-store order as ResetRequestPtr, applied to the logger base holder; the same
	/// order repeats for each provider base below.
	/// </summary>
	internal unsafe static void ResetHttpLoggerPtrBase(std.HttpLoggerPtrBase* self, Sage.Mtd.Native.Interfaces.IHttpLogger* _Other_ptr, std._Ref_count_base* _Other_rep)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Other_rep;
		*(Sage.Mtd.Native.Interfaces.IHttpLogger**)self = _Other_ptr;
	}

	internal unsafe static void ResetGoogleAnalyticsPtrBase(std.GoogleAnalyticsPtrBase* self, Sage.Mtd.Native.Interfaces.IGoogleAnalytics* _Other_ptr, std._Ref_count_base* _Other_rep)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Other_rep;
		*(Sage.Mtd.Native.Interfaces.IGoogleAnalytics**)self = _Other_ptr;
	}

	internal unsafe static void ResetKeyProviderPtrBase(std.KeyProviderPtrBase* self, Sage.Mtd.Native.Interfaces.IKeyProvider* _Other_ptr, std._Ref_count_base* _Other_rep)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Other_rep;
		*(Sage.Mtd.Native.Interfaces.IKeyProvider**)self = _Other_ptr;
	}

	internal unsafe static void ResetSubmissionDateProviderInterfacePtrBase(std.SubmissionDateProviderInterfacePtrBase* self, Sage.Mtd.Native.Interfaces.ISubmissionDateProvider* _Other_ptr, std._Ref_count_base* _Other_rep)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Other_rep;
		*(Sage.Mtd.Native.Interfaces.ISubmissionDateProvider**)self = _Other_ptr;
	}

	internal unsafe static void ResetExecutionIdProviderPtrBase(std.ExecutionIdProviderPtrBase* self, Sage.Mtd.Native.Interfaces.IExecutionIdProvider* _Other_ptr, std._Ref_count_base* _Other_rep)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Other_rep;
		*(Sage.Mtd.Native.Interfaces.IExecutionIdProvider**)self = _Other_ptr;
	}

	internal unsafe static void ResetRequestIdProviderPtrBase(std.RequestIdProviderPtrBase* self, Sage.Mtd.Native.Interfaces.IRequestIdProvider* _Other_ptr, std._Ref_count_base* _Other_rep)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Other_rep;
		*(Sage.Mtd.Native.Interfaces.IRequestIdProvider**)self = _Other_ptr;
	}

	internal unsafe static void ResetSessionIdStoragePtrBase(std.SessionIdStoragePtrBase* self, Sage.Mtd.Native.Interfaces.ISessionIdStorage* _Other_ptr, std._Ref_count_base* _Other_rep)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Other_rep;
		*(Sage.Mtd.Native.Interfaces.ISessionIdStorage**)self = _Other_ptr;
	}

	internal unsafe static void ResetSessionIdProviderPtrBase(std.SessionIdProviderPtrBase* self, Sage.Mtd.Native.Interfaces.ISessionIdProvider* _Other_ptr, std._Ref_count_base* _Other_rep)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Other_rep;
		*(Sage.Mtd.Native.Interfaces.ISessionIdProvider**)self = _Other_ptr;
	}

	internal unsafe static void ResetHeaderProviderPtrBase(std.HeaderProviderPtrBase* self, Sage.Mtd.Native.Interfaces.IHeaderProvider* _Other_ptr, std._Ref_count_base* _Other_rep)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Other_rep;
		*(Sage.Mtd.Native.Interfaces.IHeaderProvider**)self = _Other_ptr;
	}

	internal unsafe static void ResetBaseUriProviderPtrBase(std.BaseUriProviderPtrBase* self, Sage.Mtd.Native.Interfaces.IBaseUriProvider* _Other_ptr, std._Ref_count_base* _Other_rep)
	{
		uint controlBlock = (uint)(*(int*)((nint)self + 4));
		if (controlBlock != 0u)
		{
			DecrementReferences((std._Ref_count_base*)controlBlock);
		}
		*(std._Ref_count_base**)((nint)self + 4) = _Other_rep;
		*(Sage.Mtd.Native.Interfaces.IBaseUriProvider**)self = _Other_ptr;
	}

	/// <summary>
	/// Frees the 88-byte provider when bit 0 of flags is set, after its members are destroyed. Nine
	/// doubles fill offsets 16 through 87.
	/// </summary>
	internal unsafe static void* DeleteVatSubmissionDataProvider(Sage.Mtd.Native.VatSubmissionDataProvider* self, uint flags)
	{
		DestroyVatSubmissionDataProvider(self);
		if ((flags & 1) != 0)
		{
			delete(self, 88u);
		}
		return self;
	}

	/// <summary>
	/// The figures are stored as raw doubles at fixed offsets 16, 24 and so on up to 80, with no
	/// conversion or rounding on read or write.
	/// </summary>
	internal unsafe static double GetVatDueSales(Sage.Mtd.Native.VatSubmissionDataProvider* self)
	{
		return *(double*)((nint)self + 16);
	}

	internal unsafe static double GetVatDueAcquisitions(Sage.Mtd.Native.VatSubmissionDataProvider* self)
	{
		return *(double*)((nint)self + 24);
	}

	internal unsafe static double GetTotalVatDue(Sage.Mtd.Native.VatSubmissionDataProvider* self)
	{
		return *(double*)((nint)self + 32);
	}

	internal unsafe static double GetVatReclaimedCurrPeriod(Sage.Mtd.Native.VatSubmissionDataProvider* self)
	{
		return *(double*)((nint)self + 40);
	}

	internal unsafe static double GetNetVatDue(Sage.Mtd.Native.VatSubmissionDataProvider* self)
	{
		return *(double*)((nint)self + 48);
	}

	internal unsafe static double GetTotalValueSalesExVat(Sage.Mtd.Native.VatSubmissionDataProvider* self)
	{
		return *(double*)((nint)self + 56);
	}

	internal unsafe static double GetTotalValuePurchasesExVat(Sage.Mtd.Native.VatSubmissionDataProvider* self)
	{
		return *(double*)((nint)self + 64);
	}

	internal unsafe static double GetTotalValueGoodsSuppliedExVat(Sage.Mtd.Native.VatSubmissionDataProvider* self)
	{
		return *(double*)((nint)self + 72);
	}

	internal unsafe static double GetTotalAcquisitionsExVat(Sage.Mtd.Native.VatSubmissionDataProvider* self)
	{
		return *(double*)((nint)self + 80);
	}

	/// <summary>
	/// Start and end dates are strings referenced through pointers at offsets 4 and 8; the setters
	/// copy text into them.
	/// </summary>
	internal unsafe static void SetStartDate(Sage.Mtd.Native.VatSubmissionDataProvider* self, std.String* startDate)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 4), startDate);
	}

	internal unsafe static void SetEndDate(Sage.Mtd.Native.VatSubmissionDataProvider* self, std.String* endDate)
	{
		AssignIfDifferent(*(std.String**)((nint)self + 8), endDate);
	}

	/// <summary>
	/// Stores the value unchanged; no range or sign check is made.
	/// </summary>
	internal unsafe static void SetVatDueSales(Sage.Mtd.Native.VatSubmissionDataProvider* self, double vatDueSales)
	{
		*(double*)((nint)self + 16) = vatDueSales;
	}

	internal unsafe static void SetVatDueAcquisitions(Sage.Mtd.Native.VatSubmissionDataProvider* self, double vatDueAcquisitions)
	{
		*(double*)((nint)self + 24) = vatDueAcquisitions;
	}

	internal unsafe static void SetTotalVatDue(Sage.Mtd.Native.VatSubmissionDataProvider* self, double totalVatDue)
	{
		*(double*)((nint)self + 32) = totalVatDue;
	}

	internal unsafe static void SetVatReclaimedCurrPeriod(Sage.Mtd.Native.VatSubmissionDataProvider* self, double vatReclaimedCurrPeriod)
	{
		*(double*)((nint)self + 40) = vatReclaimedCurrPeriod;
	}

	internal unsafe static void SetNetVatDue(Sage.Mtd.Native.VatSubmissionDataProvider* self, double netVatDue)
	{
		*(double*)((nint)self + 48) = netVatDue;
	}

	internal unsafe static void SetTotalValueSalesExVat(Sage.Mtd.Native.VatSubmissionDataProvider* self, double totalValueSalesExVat)
	{
		*(double*)((nint)self + 56) = totalValueSalesExVat;
	}

	internal unsafe static void SetTotalValuePurchasesExVat(Sage.Mtd.Native.VatSubmissionDataProvider* self, double totalValuePurchasesExVat)
	{
		*(double*)((nint)self + 64) = totalValuePurchasesExVat;
	}

	internal unsafe static void SetTotalValueGoodsSuppliedExVat(Sage.Mtd.Native.VatSubmissionDataProvider* self, double totalValueGoodsSuppliedExVat)
	{
		*(double*)((nint)self + 72) = totalValueGoodsSuppliedExVat;
	}

	internal unsafe static void SetTotalAcquisitionsExVat(Sage.Mtd.Native.VatSubmissionDataProvider* self, double totalAcquisitionsExVat)
	{
		*(double*)((nint)self + 80) = totalAcquisitionsExVat;
	}

	/// <summary>
	/// Builds a result from a status and data: the status goes into the first word as an int, and
	/// the data is copy-constructed at offset 4.
	/// </summary>
	internal unsafe static Sage.Mtd.Native.WizardResult* ConstructWizardResult(Sage.Mtd.Native.WizardResult* self, Sage.Mtd.Native.WizardResult.Status status, Sage.Mtd.Native.WizardResult.Data* data)
	{
		*(int*)self = (int)status;
		CopyWizardData((Sage.Mtd.Native.WizardResult.Data*)((nint)self + 4), data);
		return self;
	}

	/// <summary>
	/// Reads the status back from the first word as the native enum.
	/// </summary>
	internal unsafe static Sage.Mtd.Native.WizardResult.Status GetStatus(Sage.Mtd.Native.WizardResult* self)
	{
		return (Sage.Mtd.Native.WizardResult.Status)(*(int*)self);
	}

	internal unsafe static Sage.Mtd.Native.WizardResult.Data* GetData(Sage.Mtd.Native.WizardResult* self)
	{
		return (Sage.Mtd.Native.WizardResult.Data*)((nint)self + 4);
	}

	/// <summary>
	/// Throws a load exception that carries both the original failure and the one raised while
	/// cleaning up after it.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
	{
		throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	/// <summary>
	/// Used when there is no inner exception to wrap, only the message.
	/// </summary>
	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// Adds the handler to the module uninitializer; InitializeUninitializer uses it to hook
	/// DomainUnload.
	/// </summary>
	internal static void RegisterModuleUninitializer(EventHandler handler)
	{
		CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Rebuilds a managed Guid from the 16-byte native layout: a 4-byte value at 0, two 2-byte
	/// values at 4 and 6, then eight single bytes at 8 to 15, in that order.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Guid ToGuid(_GUID* guid)
	{
		Guid result = new Guid((uint)(*(int*)guid), *(ushort*)((nint)guid + 4), *(ushort*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9), *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14), *(byte*)((nint)guid + 15));
		return result;
	}

	/// <summary>
	/// True only when the recorded native entry reason is greater than 1; values 0 and 1 give
	/// false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		int result;
		if (__scrt_native_dllmain_reason > 1u)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}

	/// <summary>
	/// Ignores cookie and returns 0.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static int DoNothing(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// Initialisation is needed when a per-process part exists and has not run, or when a native
	/// part exists, is not initialised, and native start-up has not begun.
	/// </summary>
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsInitialization()
	{
		int result;
		if ((HasPerProcess() && !s_perProcessInitialized) || (HasNative() && !s_nativeInitialized && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDefaultDomain()
	{
		return s_isDefaultDomain;
	}

	/// <summary>
	/// Each reset helper puts one stage flag back to its starting value without touching the
	/// others.
	/// </summary>
	internal static void ResetInitialized()
	{
		s_initialized = 0;
	}

	internal static void ResetUninitialized()
	{
		s_uninitialized = 0;
	}

	internal static void ResetInitializedNativeFromCctor()
	{
		s_initializedNativeFromCctor = false;
	}

	internal static void ResetInitializedPerAppDomain()
	{
		s_initializedPerAppDomain = CrtImplementationDetails.Progress.NotStarted;
	}

	internal static void ResetInitializedPerProcess()
	{
		s_initializedPerProcess = CrtImplementationDetails.Progress.NotStarted;
	}

	internal static void ResetInitializedVtables()
	{
		s_initializedVtables = CrtImplementationDetails.Progress.NotStarted;
	}

	internal static void ResetInitializedNative()
	{
		s_initializedNative = CrtImplementationDetails.Progress.NotStarted;
	}

	/// <summary>
	/// Sets this stage's failure message before starting, so a load failure during default-domain
	/// initialisation is reported with this text.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static void InitializeDefaultDomain(CrtImplementationDetails.LanguageSupport* self)
	{
		SetGcRootString((GcRootString*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultDomainCore();
	}

	/// <summary>
	/// Records this stage's message, then registers DomainUnload so that unloading the domain runs
	/// the exit callbacks.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void InitializeUninitializer(CrtImplementationDetails.LanguageSupport* self)
	{
		SetGcRootString((GcRootString*)self, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(new EventHandler(DomainUnload));
	}

	[SecurityCritical]
	internal static void AppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Undoes default-domain start-up. It runs the exit callback and marks per-process state
	/// uninitialised; only if native start-up happened does it run _cexit and reset the native
	/// state. It returns 0 in every case.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int CleanupDefaultDomain(void* cookie)
	{
		_exit_callback();
		s_perProcessInitialized = false;
		if (s_nativeStarted)
		{
			_cexit();
			__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
			s_nativeStarted = false;
		}
		s_nativeInitialized = false;
		return 0;
	}

	/// <summary>
	/// Runs only when s_initialized is set and this call wins the exchange of s_uninitialized from
	/// 0 to 1, so it runs once until ResetUninitialized clears the guard. It always runs the
	/// app-domain exit callbacks, and adds the process exit callbacks only when the decremented
	/// domain count reaches 0.
	/// </summary>
	[SecurityCritical]
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void DomainUnload(object source, EventArgs arguments)
	{
		if (s_initialized != 0 && Interlocked.Exchange(ref s_uninitialized, 1) == 0)
		{
			// The count is decremented before the callbacks run. With two domains loaded, the
			// first unload sees 1 and skips process exit; the second sees 0 and runs it.
			bool lastDomain = Interlocked.Decrement(ref s_domainCount) == 0;
			AppExitCallback();
			if (lastDomain)
			{
				ProcessExitCallback();
			}
		}
	}

	/// <summary>
	/// Undoes the domain count increment after a failed start-up and runs the same callbacks as
	/// DomainUnload. An exception during that cleanup is rethrown as a nested load exception that
	/// keeps both the original exception and the new one.
	/// </summary>
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void Cleanup(CrtImplementationDetails.LanguageSupport* self, Exception innerException)
	{
		try
		{
			bool lastDomain = Interlocked.Decrement(ref s_domainCount) == 0;
			AppExitCallback();
			if (lastDomain)
			{
				ProcessExitCallback();
			}
		}
		catch (Exception nestedException)
		{
			ThrowNestedModuleLoadException(innerException, nestedException);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// Allocates the GC handle that will hold the current failure message. It must run before
	/// SetGcRootString or GetGcRootString use the handle.
	/// </summary>
	[SecurityCritical]
	internal unsafe static CrtImplementationDetails.LanguageSupport* ConstructLanguageSupport(CrtImplementationDetails.LanguageSupport* self)
	{
		AllocateGcRoot((GcRootString*)self);
		return self;
	}

	/// <summary>
	/// Frees the message handle that ConstructLanguageSupport allocated.
	/// </summary>
	[SecurityCritical]
	internal unsafe static void DestroyLanguageSupport(CrtImplementationDetails.LanguageSupport* self)
	{
		FreeGcRoot((GcRootString*)self);
	}

	/// <summary>
	/// Start-up wrapper: it sets the generic failure text, raises the domain count, then runs the
	/// real initialisation. On any exception it cleans up only if the count was raised, and then
	/// throws a load exception that uses the last stored message and wraps the original exception.
	/// </summary>
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void InitializeLanguageSupport(CrtImplementationDetails.LanguageSupport* self)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetGcRootString((GcRootString*)self, "The C++ module failed to load.\n");
			// The increment and the flag sit in the finally block of an empty constrained try, so
			// a thread abort cannot land between them. The flag therefore says exactly whether
			// Cleanup must undo the increment.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref s_domainCount);
				flag = true;
			}
			InitializeLanguageSupportCore(self);
		}
		catch (Exception exception)
		{
			if (flag)
			{
				Cleanup(self, exception);
			}
			// The message is read from the GC root, so it is the text set by whichever stage last
			// called SetGcRootString.
			ThrowModuleLoadException(GetGcRootString((GcRootString*)self), exception);
		}
		catch
		{
			if (flag)
			{
				Cleanup(self, null);
			}
			ThrowModuleLoadException(GetGcRootString((GcRootString*)self), null);
		}
	}

	/// <summary>
	/// The holder's first word is a GCHandle value, and its target is the message string.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static string GetGcRootString(GcRootString* self)
	{
		IntPtr value = new IntPtr(*(int*)self);
		GCHandle gCHandle = GCHandle.FromIntPtr(value);
		return (string)gCHandle.Target;
	}

	/// <summary>
	/// Replaces the handle's target without allocating a new handle, so the holder keeps the same
	/// handle.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static GcRootString* SetGcRootString(GcRootString* self, string value)
	{
		IntPtr handlePointer = new IntPtr(*(int*)self);
		GCHandle handle = GCHandle.FromIntPtr(handlePointer);
		handle.Target = value;
		return self;
	}

	/// <summary>
	/// Frees the handle and zeroes the word, so a later read finds no handle rather than a freed
	/// one.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeGcRoot(GcRootString* self)
	{
		IntPtr value = new IntPtr(*(int*)self);
		GCHandle gCHandle = GCHandle.FromIntPtr(value);
		gCHandle.Free();
		*(int*)self = 0;
	}

	/// <summary>
	/// Creates a handle with no target yet and stores it in the first word; the readers above read
	/// that word back as a 32-bit int.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static GcRootString* AllocateGcRoot(GcRootString* self)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(void**)self = intPtr.ToPointer();
		return self;
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal unsafe static void __ehvec_dtor(void* ptr, uint size, int count, delegate*<void*, void> destructor)
	{
		__ehvec_dtor(ptr, size, (uint)count, destructor);
	}

	/// <summary>
	/// Returns the lock's GCHandle boxed, or null when no lock exists.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ValueType GetLockHandle()
	{
		if (s_lockHandle != null)
		{
			IntPtr value = new IntPtr(s_lockHandle);
			return (ValueType)GCHandle.FromIntPtr(value);
		}
		return null;
	}

	/// <summary>
	/// Clears the stored handle first, so StoreLockObject starts from no handle.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void SetLockObject(object value)
	{
		s_lockHandle = null;
		StoreLockObject(value);
	}

	/// <summary>
	/// A lock exists exactly when GetLockObject returns non-null.
	/// </summary>
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	[DebuggerStepThrough]
	internal static bool HasLock()
	{
		int result;
		if (GetLockObject() == null)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// The first reference creates a fresh lock object and restarts the count at 0; each call then
	/// adds one. The count itself is not interlocked.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void AddLockReference()
	{
		if (!HasLock())
		{
			SetLockObject(new object());
			s_lockRefCount = 0;
		}
		s_lockRefCount = s_lockRefCount + 1;
	}

	/// <summary>
	/// When the count drops to 0, the lock is released.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void RemoveLockReference()
	{
		s_lockRefCount = s_lockRefCount - 1;
		if (s_lockRefCount == 0)
		{
			ReleaseLock();
		}
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void EnterLock()
	{
		Monitor.Enter(GetLockObject());
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ExitLock()
	{
		Monitor.Exit(GetLockObject());
	}

	/// <summary>
	/// Enters the lock only if one exists and reports whether it did, so callers can carry on
	/// unlocked when no lock was set up.
	/// </summary>
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	[DebuggerStepThrough]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (HasLock())
		{
			EnterLock();
			result = true;
		}
		return result;
	}

	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	[DebuggerStepThrough]
	internal static bool TryExitLock()
	{
		bool result = false;
		if (HasLock())
		{
			ExitLock();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Adds a lock reference, creating the lock on first use, and reports whether a lock now
	/// exists.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static bool InitializeLock()
	{
		AddLockReference();
		return HasLock();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ReleaseLockReference()
	{
		RemoveLockReference();
	}

	/// <summary>
	/// Appends func to an exit list, given by its size and its encoded begin and end pointers,
	/// under the module lock. Returns 0 when func was stored, and -1 when func is null, no lock
	/// exists, or memory ran out. The list grows in place through ReAllocHGlobal, and the new begin
	/// and end are encoded and written back only after the entry is stored.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
	{
		bool lockTaken = true;
		delegate*<void> registered = null;
		if (func == null)
		{
			return -1;
		}
		if (TryEnterLock() == lockTaken)
		{
			try
			{
				try
				{
					delegate*<void>* begin = (delegate*<void>*)DecodePointer(*__ponexitbegin_e);
					delegate*<void>* end = (delegate*<void>*)DecodePointer(*__ponexitend_e);
					// Entries are 4 bytes each, so usedBytes >> 2 is the number of entries already
					// stored.
					int usedBytes = (int)((nint)end - (nint)begin);
					// Grows when the list is full: with size 32 and 32 entries stored, 31 < 32
					// triggers growth, while 31 stored entries do not.
					if (*__pexit_list_size - 1u < (uint)usedBytes >> 2)
					{
						try
						{
							uint currentBytes = *__pexit_list_size * 4;
							// Growth doubles small lists and adds at most 2048 bytes to large
							// ones. 32 entries (128 bytes) become 256 bytes, and 600 entries (2400
							// bytes) become 4448 bytes.
							uint growth = ((currentBytes < 2048u) ? currentBytes : 2048u);
							IntPtr newSize = new IntPtr((int)(currentBytes + growth));
							IntPtr oldBlock = new IntPtr(begin);
							IntPtr newBlock = Marshal.ReAllocHGlobal(oldBlock, newSize);
							// The end pointer is rebuilt at the same byte offset in the new block,
							// because ReAllocHGlobal may move the list.
							end = (delegate*<void>*)((nint)newBlock.ToPointer() + usedBytes);
							begin = (delegate*<void>*)newBlock.ToPointer();
							uint size = *__pexit_list_size;
							// The entry count grows to match the new bytes: 32 becomes 64, and 600
							// becomes 1112 because of the 512 cap.
							uint extra = ((512u < size) ? 512u : size);
							*__pexit_list_size = size + extra;
						}
						catch (OutOfMemoryException)
						{
							// If the larger growth fails, a second attempt adds only 8 bytes, two
							// entries. If that also fails, the outer handler swallows the error
							// and the function returns -1 with the stored list pointers unchanged.
							IntPtr newSize = new IntPtr((int)(*__pexit_list_size * 4 + 8));
							IntPtr oldBlock = new IntPtr(begin);
							IntPtr newBlock = Marshal.ReAllocHGlobal(oldBlock, newSize);
							end = (delegate*<void>*)((nint)newBlock.ToPointer() - (nint)begin + (nint)end);
							begin = (delegate*<void>*)newBlock.ToPointer();
							*__pexit_list_size = *__pexit_list_size + 2;
						}
					}
					*end = func;
					end = (delegate*<void>*)((nint)end + 4);
					// Marks success; it is set only once the entry is written and the end
					// advanced.
					registered = func;
					*__ponexitbegin_e = (delegate*<void>*)EncodePointer(begin);
					*__ponexitend_e = (delegate*<void>*)EncodePointer(end);
				}
				catch (OutOfMemoryException)
				{
				}
			}
			finally
			{
				// The lock is released whether or not the append succeeded.
				TryExitLock();
			}
			if (registered != null)
			{
				return 0;
			}
		}
		return -1;
	}

	/// <summary>
	/// Sets up the process exit list with room for 32 four-byte entries in a 128-byte block, begin
	/// equal to end, and returns 1. If no lock could be created, it returns 0 and allocates
	/// nothing.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		if (InitializeLock() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			s_onExitBegin = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			s_onExitEnd = s_onExitBegin;
			s_exitListSize = 32u;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Same set-up for the app-domain list, but it returns 1 even when no lock exists; in that case
	/// the list pointers are left as they were.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static int _initatexit_app_domain()
	{
		bool flag = true;
		if (InitializeLock() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the pointer value as a metadata token of this module, resolves it to a method, and
	/// returns that method's native entry point.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethod(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetThisModuleHandle();
		RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)(void*)methodToken);
		IntPtr functionPointer = methodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
