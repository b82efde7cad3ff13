/*
 * Declares the native entry points this layer calls: GPU server, texture and context functions,
 * rectangle and patch helpers, C runtime memory and math routines, COM string and variant calls,
 * and Windows critical sections. It also gives managed bodies to many small container, allocator,
 * BSTR, handle and critical-section helpers. GpuContextConstruct does nothing, and
 * CreateGPUContext, ResumeRendering, ReleaseGPUContext and GpuContextDestruct all reach the GPU
 * server through GetCachedGpuServer, which fetches the pointer only after the engine initializer
 * reports ready and then keeps it in cachedGpuServer. A second group runs module load and unload:
 * Initialize counts the app domain in appDomainRefCount before InitializeCore, and Cleanup or
 * DomainUnload decrement that count and uninitialize on the last reference. Exception forwarding
 * uses a counted lock whose guard object sits behind a GCHandle, and the exit lists are 256-byte
 * unmanaged blocks whose start pointer is stored encoded.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
	/// <summary>
	/// DomainUnload sets this to 1 with Interlocked.Exchange, so only the first unload event after
	/// registration runs the exit path, even if two events race. ResetUnloadHandled puts it back to
	/// 0. FixedAddressValueType keeps the static field at one address for its lifetime, so native
	/// code can hold a pointer to it.
	/// </summary>
	[FixedAddressValueType]
	internal static int unloadHandled;

	/// <summary>
	/// Progress marker of type d.Progress for one stage of module startup. ResetVtablesProgress
	/// returns it to NotStarted.
	/// </summary>
	[FixedAddressValueType]
	internal static d.Progress vtablesProgress;

	/// <summary>
	/// Progress marker for the native initialization stage. ResetNativeProgress returns it to
	/// NotStarted.
	/// </summary>
	[FixedAddressValueType]
	internal static d.Progress nativeProgress;

	/// <summary>
	/// DomainUnload does nothing while this is 0, so an unload event that arrives before
	/// registration is ignored. ResetUninitializeRegistered clears it.
	/// </summary>
	[FixedAddressValueType]
	internal static int uninitializeRegistered;

	/// <summary>
	/// ResetAppDomainEntered clears this flag back to false.
	/// </summary>
	[FixedAddressValueType]
	internal static bool appDomainEntered;

	/// <summary>
	/// Progress marker for the per-process stage. ResetPerProcessProgress returns it to NotStarted.
	/// </summary>
	[FixedAddressValueType]
	internal static d.Progress perProcessProgress;

	/// <summary>
	/// Progress marker for the per-app-domain stage. ResetPerAppDomainProgress returns it to
	/// NotStarted.
	/// </summary>
	[FixedAddressValueType]
	internal static d.Progress perAppDomainProgress;

	/// <summary>
	/// End of the per-domain exit list. _initatexit_app_domain sets it equal to the begin pointer,
	/// so begin == end means the list holds no entries yet.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Raw GCHandle value for the exception-forwarding guard object, stored as a pointer. Null
	/// means no guard exists, and GetExceptionForwardingHandle returns null in that case.
	/// InitializeExceptionForwarding clears it before it installs a new guard.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* exceptionForwardingHandle;

	/// <summary>
	/// Nesting count for the exception-forwarding lock. AcquireExceptionForwardingLock resets it to
	/// 0 when it creates a fresh guard and then adds one. ReleaseExceptionForwardingLock clears
	/// forwarding when the count drops back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int exceptionForwardingLockCount;

	/// <summary>
	/// Capacity of the per-domain exit list in slots. It is set to 32 together with a 256-byte
	/// block, which gives 8 bytes per function-pointer slot.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Start of the per-domain exit list. It holds the value returned by EncodePointer, not a
	/// usable address, so it must go through DecodePointer before it is read.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Windows call that reverses EncodePointer. The exit-list begin pointers are stored only in
	/// encoded form.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* DecodePointer(void* _Ptr);

	/// <summary>
	/// Windows call that encodes a pointer for storage. _initatexit_m and _initatexit_app_domain
	/// pass each freshly allocated exit-list block through it.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* EncodePointer(void* _Ptr);

	/// <summary>
	/// Native accessors for the edges of a LandeZa.Rect. This one and the next three each read one
	/// edge through a pointer to the native rectangle.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int RectLeft(LandeZa.Rect* pThis);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int RectTop(LandeZa.Rect* pThis);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int RectRight(LandeZa.Rect* pThis);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int RectBottom(LandeZa.Rect* pThis);

	/// <summary>
	/// The three PatchAssign overloads differ only by source: none, a LandeZa.Rect, or another
	/// LANDEZAPatch.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern LANDEZAPatch* PatchAssign(LANDEZAPatch* pThis);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern LANDEZAPatch* PatchAssign(LANDEZAPatch* pThis, LandeZa.Rect* rhs);

	/// <summary>
	/// The U1 return marshaling reads the native result as a single byte, where 0 is false and any
	/// other value is true.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool PatchIsEmpty(LANDEZAPatch* pThis);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern uint PatchHeight(LANDEZAPatch* pThis);

	/// <summary>
	/// Native intersection of a patch with a rectangle. The alignment argument is passed through
	/// unchanged.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern LandeZa.Rect* PatchIntersection(LANDEZAPatch* pThis, LandeZa.Rect* insideRect, int alignment);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern LANDEZAPatch* PatchAssign(LANDEZAPatch* pThis, LANDEZAPatch* rhs);

	/// <summary>
	/// Native destructor body for a patch. PatchDeletingDestructor calls it before it optionally
	/// frees the block.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void PatchDestruct(LANDEZAPatch* pThis);

	/// <summary>
	/// The object pointer is typed as a raw byte pointer here, so callers pass the object address
	/// without a typed wrapper.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void InternalComputeArea(sbyte* pThis);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void InternalUpdate(sbyte* pThis);

	/// <summary>
	/// Two native constructors for LandeZa.Rect: one takes left, top, width and height, and the
	/// overload below takes a point and a size.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern LandeZa.Rect* RectConstruct(LandeZa.Rect* pThis, int InLeft, int InTop, int InWidth, int InHeight);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool IsIntersecting(LANDEZAPatch* pThis, LandeZa.Rect* r);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern LandeZa.Rect* RectConstruct(LandeZa.Rect* pThis, LandeZa.Point* pt, LANDEZASize* _size);

	/// <summary>
	/// C++ exception-handling runtime entry points. They register and unregister an exception
	/// object, detect a rethrow, filter by throw type and raise a C++ throw.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __CxxUnregisterExceptionObject(void* cookie, int recursive);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxDetectRethrow(void* exc);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxRegisterExceptionObject(void* exc, void* exceptionPtr);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxExceptionFilter(void* param_pExceptionPointers, void* pExcept, int param_nThrowType, void* param_pThrowInfo);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* rawThrowInfo);

	/// <summary>
	/// Declared without DllImport. The Unmanaged and PreserveSig options mark the body as native
	/// with the signature kept as written. The two-argument overload further down takes the block
	/// size as well.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void delete(void* _Block);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	/// <summary>
	/// The @ prefix lets the C# keyword new serve as a method name. The two-argument overload below
	/// is a placement form that only returns the address it is given.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* @new(ulong _Size);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void EndNonreentrant();

	/// <summary>
	/// C runtime memmove copies correctly even when the source and destination ranges overlap.
	/// MoveOverlapped wraps it.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* memmove(void* _Dst, void* _Src, ulong _Size);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __ExceptionPtrCopy(void* _PDest, void* _PSrc);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __ExceptionPtrDestroy(void* _Ptr);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void DeleteArray(void* _Block, ulong _Size);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void delete(void* _Block, ulong _Size);

	/// <summary>
	/// Destroy and copy calls for the standard exception data block.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __std_exception_destroy(__std_exception_data* _Data);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __std_exception_copy(__std_exception_data* _From, __std_exception_data* _To);

	/// <summary>
	/// Single-precision C runtime math functions.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern float sqrtf(float _X);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern float floorf(float _X);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern float atan2f(float _Y, float _X);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern float sinf(float _X);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern float cosf(float _X);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern Lockable* AddressOfLockable(landezaGpuServer* _Val);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern kg* TextureAssign(kg* pThis, kg* other);

	/// <summary>
	/// Windows call that frees the resources of a critical section. CriticalSectionTerm calls it.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection);

	/// <summary>
	/// CriticalSectionLock treats a return of 0 from this call as failure and then reads
	/// GetLastError.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int TryEnterCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection, uint dwMilliseconds, uint __unnamed000);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint GetLastError();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ATL.CAtlComModule* AtlComModuleConstruct(ATL.CAtlComModule* pThis);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void AtlComModuleDestruct(ATL.CAtlComModule* pThis);

	/// <summary>
	/// D3DX helper that builds a right-handed orthographic projection from the left, right, bottom
	/// and top bounds and the near and far planes. It writes the matrix to pOut.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern D3DXMATRIX* D3DXMatrixOrthoOffCenterRH(D3DXMATRIX* pOut, float l, float r, float b, float t, float zn, float zf);

	/// <summary>
	/// Native pause control and state queries. Booleans cross as single bytes in both directions.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void cpu_do_pause([MarshalAs(UnmanagedType.U1)] bool isPaused);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool cpu_is_paused();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool cpu_is_scheduled();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool is_throttling(platformGpuServer* pThis);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void LeaveCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void EnterCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection);

	/// <summary>
	/// Native accessors for image dimensions, buffer rows and buffer size.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int* GetDimensions(LANDEZAImageInfo* pCapsule);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* GetBufferValue(LANDEZABuffer* pThis, uint height);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int GetBufferSize(LANDEZABuffer* pThis);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool IsTextureValid(platformGpuTexture* pGpuTexture);

	/// <summary>
	/// Fills a platform texture from an image and reports success as a one-byte bool.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool FillTextureFromImage(platformGpuTexture* pThis, LANDEZAImage* pImage);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ReleaseImageOwnership(LANDEZAImage* pThis);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern LANDEZAImage* ImageAssign(LANDEZAImage* pThis);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern uint GetTextureWidth(landezaGpuTexture* pThis);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern uint GetTextureHeight(landezaGpuTexture* pThis);

	/// <summary>
	/// Creates a GPU texture of the given size, format and target on the given server. The last
	/// flag is marshaled as one byte.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool CreateTexture(landezaGpuTexture* pThis, landezaGpuServer* pGpuServer, uint width, uint height, landezaGpuImageFormat bufferFormat, landezaGpuTextureTarget textureTargetType, [MarshalAs(UnmanagedType.U1)] bool shouldBackWithFakeTexture);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern landezaGpuTexture* TextureCopy(landezaGpuTexture* pThis);

	/// <summary>
	/// COM call that sets a VARIANT to the empty state. VariantCopyConstruct calls it before
	/// copying.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void VariantInit(tagVARIANT* pVar);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void free(void* _Block);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* LocalFree(void* _Mem);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int UnregisterClassW(char* lpClassName, HINSTANCE__* hInstance);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void SysFreeString(char* bstrString);

	/// <summary>
	/// Windows call that raises a structured exception. The two-argument managed overload below
	/// passes zero arguments and a null argument array.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void RaiseException(uint dwExceptionCode, uint dwExceptionFlags, uint nNumberOfArguments, ulong* lpArguments);

	/// <summary>
	/// BstrCopy reads the byte length of the source BSTR with this call.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern uint SysStringByteLen(char* bstrString);

	/// <summary>
	/// Allocates a BSTR holding exactly len bytes from psz. BstrCopy uses it so a copy keeps the
	/// full byte length, including any embedded nulls.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern char* SysAllocStringByteLen(sbyte* psz, uint len);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int VariantCopy(tagVARIANT* pvargDest, tagVARIANT* pvargSrc);

	/// <summary>
	/// Raises a COM error for the given HRESULT. CheckError and VariantCopyConstruct call it only
	/// for negative values.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _com_issue_error(int hr);

	/// <summary>
	/// Direct3D performance-marker calls that bracket a named event.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int D3DPERF_EndEvent();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int D3DPERF_BeginEvent(uint c, char* wszName);

	/// <summary>
	/// GPU server lifecycle calls. ResumeRendering uses RestoreGpuServer, the destructor and
	/// ReleaseGPUContext use ReleaseGpuResources, and CreateGPUContext uses InitializeGpuServer.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool RestoreGpuServer(landezaGpuServer* pThis);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ReleaseGpuResources(landezaGpuServer* pThis);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool InitializeGpuServer(landezaGpuServer* pThis, ImageTools* pImgTools, void* pViewport);

	/// <summary>
	/// Native source of the server pointer. GetCachedGpuServer calls it only until it returns a
	/// non-null value.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern landezaGpuServer* GetGpuServer();

	/// <summary>
	/// Native server calls that take a priority or node index, float arrays and border settings,
	/// and report success as a one-byte bool.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool rc_cpu_server_restore(platformGpuServer* pThis, int priorityNode, float* wX, float* w, float k, uint flags);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool rc_cpu_server_set_viewport(platformGpuServer* pThis, int node, float* pX_rot, float* pViewport, float viewportWidth, uint borderThickness, uint borderColor, float borderPlace);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool rc_cpu_server_create_rectangle(platformGpuServer* pThis, float rect_left, float rect_right, float rect_top, float rect_bottom, float node, uint borderThickness, uint borderColor, float borderPlace);

	/// <summary>
	/// Native drawing and copy operations on a LandeZa.GPUContext.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void DrawRectInstance(LandeZa.GPUContext* pThis, LandeZa.GPUContext.DrawingFilter* rect);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern IDirect3DTexture9* GetD3DTexture(kg* pThis);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ShowUnprocessedImageInstance(LandeZa.GPUContext* pThis, LandeZa.Image* img);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern LandeZa.GPUContext* CreateCopy(LandeZa.GPUContext* source);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool IsTextureReady(kg* pThis);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void DebugRelease(landezaGpuTexture* pThis);

	/// <summary>
	/// Returns the identity of the current fiber as a pointer.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* _getFiberPtrId();

	/// <summary>
	/// C runtime exit processing that does not end the process. DomainExitCallback calls it only
	/// when nativeCexitPending is set.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint dwMilliseconds);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void abort();

	/// <summary>
	/// Initializes the buffer-overrun security cookie.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* __unnamed000);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();

	/// <summary>
	/// Destroys the exception_ptr in place through the runtime helper. It does not free the memory
	/// that holds it.
	/// </summary>
	internal unsafe static void CleanUpExceptionPtr(std.exception_ptr* _Ptr)
	{
		Module1.__ExceptionPtrDestroy((void*)_Ptr);
	}

	/// <summary>
	/// Implemented as a copy: __ExceptionPtrCopy writes the source into pThis and leaves the source
	/// as it was. Returns pThis.
	/// </summary>
	[SpecialName]
	internal unsafe static std.exception_ptr* MoveAssign(std.exception_ptr* pThis, std.exception_ptr* _Rhs)
	{
		Module1.__ExceptionPtrCopy((void*)pThis, (void*)_Rhs);
		return pThis;
	}

	/// <summary>
	/// A zero count returns the destination without calling memmove. Otherwise it returns memmove's
	/// result, which is the destination. For example, a count of 0 returns _First1 untouched, and a
	/// count of 4 moves four bytes even when the ranges overlap.
	/// </summary>
	internal unsafe static sbyte* MoveOverlapped(sbyte* _First1, sbyte* _First2, ulong _Count)
	{
		sbyte* result;
		if (_Count == 0UL)
		{
			result = _First1;
		}
		else
		{
			result = (sbyte*)Module1.memmove((void*)_First1, (void*)_First2, _Count);
		}
		return result;
	}

	/// <summary>
	/// Copies exactly one byte from _Right to _Left.
	/// </summary>
	internal unsafe static void AssignOverlapped(sbyte* _Left, sbyte* _Right)
	{
		*_Left = *_Right;
	}

	internal unsafe static void ContainerBase0Destruct(std._Container_base0* pThis)
	{
	}

	internal unsafe static void IteratorBase0Adopt(std._Iterator_base0* pThis, void* __formal)
	{
	}

	/// <summary>
	/// Clears the first pointer-sized field of pThis to null and ignores the source, so the
	/// assigned container starts with no link of its own. Returns pThis.
	/// </summary>
	[SpecialName]
	internal unsafe static std._Container_base12* Assign(std._Container_base12* pThis, std._Container_base12* __formal)
	{
		*(void**)pThis = null;
		return pThis;
	}

	/// <summary>
	/// Copies the parent's first pointer-sized field into the iterator. A null parent leaves the
	/// iterator's memory as it was.
	/// </summary>
	internal unsafe static void IteratorBase12Construct(std._Iterator_base12* pThis, std._Container_base12* _Parent)
	{
		if (_Parent != null)
		{
			*(void**)pThis = *(void**)_Parent;
		}
	}

	[SpecialName]
	internal unsafe static std.cc* Assign(std.cc* pThis, std.cc* __formal)
	{
		return pThis;
	}

	/// <summary>
	/// Returns 0 for any value of 0 or less and the value itself otherwise. For example, -3 gives
	/// 0, 0 gives 0 and 7 gives 7.
	/// </summary>
	internal static int ClampToNonNegative(int val)
	{
		int result;
		if (val <= 0)
		{
			result = 0;
		}
		else
		{
			result = val;
		}
		return result;
	}

	/// <summary>
	/// Always runs PatchDestruct, but frees the 24-byte block only when bit 0 of flags is set.
	/// Flags 0 destroys in place, as for an embedded object; flags 1 destroys and deletes. It
	/// returns pBlock either way, and after a delete that pointer must not be used.
	/// </summary>
	internal unsafe static void* PatchDeletingDestructor(LANDEZAPatch* pBlock, uint flags)
	{
		Module1.PatchDestruct(pBlock);
		if ((flags & 1U) != 0U)
		{
			Module1.delete((void*)pBlock, 24UL);
		}
		return (void*)pBlock;
	}

	/// <summary>
	/// Runs RectVectorTidy on the container this guard refers to.
	/// </summary>
	internal unsafe static void RectVectorTidyGuardDestruct(std.co* pThis)
	{
		Module1.RectVectorTidy(pThis);
	}

	/// <summary>
	/// Frees the string's storage through StringTidyDeallocate, passing true and a new size of 0.
	/// </summary>
	internal unsafe static void StringDestruct(std.cd* pThis)
	{
		Module1.StringTidyDeallocate(pThis, true, 0UL);
	}

	internal unsafe static std.dn* SelectAllocatorOnCopy(std.dn* pThis, std.dn* allocator, std._Nil __formal)
	{
		return allocator;
	}

	/// <summary>
	/// Reinterpret casts: these accessors return the object address as the first-field type. They
	/// depend on the element pointer or allocator sitting at offset 0 of the layout.
	/// </summary>
	internal unsafe static LANDEZAFxRect** GetRectVectorFirst(std.dq* pThis)
	{
		return (LANDEZAFxRect**)pThis;
	}

	internal unsafe static LANDEZAFxRect** GetRectVectorFirstConst(std.dq* pThis)
	{
		return (LANDEZAFxRect**)pThis;
	}

	internal unsafe static std.dn* GetRectVectorAllocator(std.dq* pThis)
	{
		return (std.dn*)pThis;
	}

	/// <summary>
	/// Copies the first element pointer out of the vector into the caller's iterator and returns
	/// that iterator.
	/// </summary>
	internal unsafe static std.ba* RectVectorBegin(std.co* pThis, std.ba* iterator)
	{
		*(LANDEZAFxRect**)iterator = *(LANDEZAFxRect**)pThis;
		return iterator;
	}

	internal unsafe static std.ds* SelectAllocatorOnCopy(std.ds* pThis, std.ds* allocator, std._Nil __formal)
	{
		return allocator;
	}

	internal unsafe static std.ds* GetStringAllocator(std.du* pThis)
	{
		return (std.ds*)pThis;
	}

	internal unsafe static std.ds* GetStringAllocatorConst(std.du* pThis)
	{
		return (std.ds*)pThis;
	}

	internal unsafe static std.dn* GetRectAllocatorFromPair(std.eb* pThis)
	{
		return (std.dn*)pThis;
	}

	/// <summary>
	/// Stores _Parg as the iterator's only state. The vector argument is ignored, so this iterator
	/// keeps no link back to its container.
	/// </summary>
	internal unsafe static std.ba* RectIteratorConstruct(std.ba* pThis, LANDEZAFxRect* _Parg, std._Container_base0* _Pvector)
	{
		*(LANDEZAFxRect**)pThis = _Parg;
		return pThis;
	}

	internal unsafe static std.dr* CopyAllocator(std.dr* pThis, std.dr* _Al)
	{
		return pThis;
	}

	/// <summary>
	/// Frees count elements of 16 bytes each. The count and element size must match the
	/// AllocateRects call that produced the pointer.
	/// </summary>
	internal unsafe static void DeallocateRects(std.dn* pThis, LANDEZAFxRect* _Ptr, ulong _Count)
	{
		Module1.DeallocateArray((void*)_Ptr, _Count, 16UL);
	}

	/// <summary>
	/// Allocates count elements of 16 bytes each through AllocateArray, passing true as the third
	/// argument.
	/// </summary>
	internal unsafe static LANDEZAFxRect* AllocateRects(std.dn* pThis, ulong _Count)
	{
		return (LANDEZAFxRect*)Module1.AllocateArray(_Count, 16UL, true);
	}

	internal unsafe static std.dn* ConstructAllocator(std.dn* pThis, std.dr* _Right)
	{
		return pThis;
	}

	internal unsafe static std.ed* GetRectVectorData(std.dq* pThis)
	{
		return (std.ed*)pThis;
	}

	internal unsafe static std.ed* GetRectVectorDataConst(std.dq* pThis)
	{
		return (std.ed*)pThis;
	}

	internal unsafe static std.dn* GetRectVectorAllocatorConst(std.dq* pThis)
	{
		return (std.dn*)pThis;
	}

	internal unsafe static void RectVectorOrphanAll(std.dq* pThis)
	{
	}

	internal unsafe static void RectVectorDestroy(std.co* pThis, LANDEZAFxRect* _First, LANDEZAFxRect* _Last)
	{
	}

	/// <summary>
	/// 1152921504606846975 is ulong.MaxValue divided by 16, rounded down. That is the most 16-byte
	/// rectangles whose total byte size still fits in a 64-bit count.
	/// </summary>
	internal unsafe static ulong MaxSize(std.co* pThis)
	{
		return 1152921504606846975UL;
	}

	internal unsafe static std.ds* GetStringAllocatorFromPair(std.ee* pThis)
	{
		return (std.ds*)pThis;
	}

	internal unsafe static std.ds* GetStringAllocatorFromPairConst(std.ee* pThis)
	{
		return (std.ds*)pThis;
	}

	internal unsafe static std.dv* CopyAllocator(std.dv* pThis, std.dv* _Al)
	{
		return pThis;
	}

	internal unsafe static void DeallocateChars(std.ds* pThis, sbyte* _Ptr, ulong _Count)
	{
		Module1.DeallocateArray((void*)_Ptr, _Count, 1UL);
	}

	internal unsafe static std.ds* ConstructAllocator(std.ds* pThis, std.dv* _Right)
	{
		return pThis;
	}

	internal unsafe static std.ef._Bxty* GetStringBuffer(std.du* pThis)
	{
		return (std.ef._Bxty*)pThis;
	}

	internal unsafe static std.ef* GetStringData(std.du* pThis)
	{
		return (std.ef*)pThis;
	}

	internal unsafe static std.ef* GetStringDataConst(std.du* pThis)
	{
		return (std.ef*)pThis;
	}

	internal unsafe static std.ed* GetRectVectorDataFromPair(std.eb* pThis)
	{
		return (std.ed*)pThis;
	}

	internal unsafe static std.ed* GetRectVectorDataFromPairConst(std.eb* pThis)
	{
		return (std.ed*)pThis;
	}

	internal unsafe static std.dn* GetRectAllocatorFromPairConst(std.eb* pThis)
	{
		return (std.dn*)pThis;
	}

	/// <summary>
	/// Same 16-byte element limit as the container MaxSize above.
	/// </summary>
	internal unsafe static ulong MaxSize(std.dn* pThis, std._Nil __formal)
	{
		return 1152921504606846975UL;
	}

	internal unsafe static LANDEZAFxRect* AllocateRects(std.dr* pThis, ulong _Count)
	{
		return (LANDEZAFxRect*)Module1.AllocateArray(_Count, 16UL, true);
	}

	internal unsafe static void DeallocateRects(std.dr* pThis, LANDEZAFxRect* _Ptr, ulong _Count)
	{
		Module1.DeallocateArray((void*)_Ptr, _Count, 16UL);
	}

	[SpecialName]
	internal unsafe static std.dr* Assign(std.dr* pThis, std.dr* __formal)
	{
		return pThis;
	}

	internal unsafe static std.ef* GetStringDataFromPair(std.ee* pThis)
	{
		return (std.ef*)pThis;
	}

	internal unsafe static std.ef* GetStringDataFromPairConst(std.ee* pThis)
	{
		return (std.ef*)pThis;
	}

	/// <summary>
	/// One less than ulong.MaxValue, so a length plus one still fits in 64 bits.
	/// </summary>
	internal unsafe static ulong MaxSize(std.cd* pThis)
	{
		return 18446744073709551614UL;
	}

	[SpecialName]
	internal unsafe static std.ea* Assign(std.ea* pThis, std.ea* __formal)
	{
		return pThis;
	}

	internal unsafe static void DeallocateChars(std.dv* pThis, sbyte* _Ptr, ulong _Count)
	{
		Module1.DeallocateArray((void*)_Ptr, _Count, 1UL);
	}

	[SpecialName]
	internal unsafe static std.dv* Assign(std.dv* pThis, std.dv* __formal)
	{
		return pThis;
	}

	internal unsafe static ulong AllocatorMaxSize(std.dr* _Al)
	{
		return 1152921504606846975UL;
	}

	/// <summary>
	/// The element size is 1 byte, so the limit is the whole 64-bit range.
	/// </summary>
	internal unsafe static ulong MaxSize(std.ds* pThis, std._Nil __formal)
	{
		return ulong.MaxValue;
	}

	/// <summary>
	/// Allocates count single-byte characters through AllocateArray. DeallocateChars frees them
	/// with the same element size of 1.
	/// </summary>
	internal unsafe static sbyte* AllocateChars(std.ds* pThis, ulong _Count)
	{
		return (sbyte*)Module1.AllocateArray(_Count, 1UL, true);
	}

	internal unsafe static ulong MaxSize(std.dr* pThis)
	{
		return 1152921504606846975UL;
	}

	internal unsafe static ulong AllocatorMaxSize(std.dv* _Al)
	{
		return ulong.MaxValue;
	}

	internal unsafe static sbyte* AllocateChars(std.dv* pThis, ulong _Count)
	{
		return (sbyte*)Module1.AllocateArray(_Count, 1UL, true);
	}

	internal unsafe static ulong MaxSize(std.dv* pThis)
	{
		return ulong.MaxValue;
	}

	internal unsafe static std.dr* Forward(std.dr* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.dv* Forward(std.dv* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void DestroyCharPointer(std.ds* pThis, sbyte** _Ptr)
	{
	}

	internal unsafe static sbyte* UnfancyChar(sbyte* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Writes *value into *_Ptr only when the destination is not null. A null destination is
	/// skipped without reading value.
	/// </summary>
	internal unsafe static void ConstructCharPointer(std.ds* pThis, sbyte** _Ptr, sbyte** value)
	{
		if (_Ptr != null)
		{
			*_Ptr = *value;
		}
	}

	internal unsafe static void DestroyRectRange(LANDEZAFxRect* _First, LANDEZAFxRect* _Last, std.dn* _Al)
	{
	}

	internal unsafe static std.dr* Move(std.dr* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.dv* Move(std.dv* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void DestroyCharPointer(std.dv* _Al, sbyte** _Ptr)
	{
	}

	internal unsafe static sbyte* UnfancyChar(sbyte* _Val, std.bf __unnamed001)
	{
		return _Val;
	}

	internal unsafe static sbyte** ForwardCharPointer(sbyte** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructCharPointer(std.dv* _Al, sbyte** _Ptr, sbyte** value)
	{
		if (_Ptr != null)
		{
			*_Ptr = *value;
		}
	}

	internal unsafe static std._Nonscalar_ptr_iterator_tag GetRectIteratorCategory(LANDEZAFxRect* first, LANDEZAFxRect* last)
	{
		return default(std._Nonscalar_ptr_iterator_tag);
	}

	internal unsafe static void DestroyRectRange(LANDEZAFxRect* _First, LANDEZAFxRect* _Last, std.dn* _Al, std._Nonscalar_ptr_iterator_tag __unnamed003)
	{
	}

	internal unsafe static LANDEZAFxRect* UnfancyRect(LANDEZAFxRect* _Src)
	{
		return _Src;
	}

	/// <summary>
	/// Supplies the default iterator-category tag and forwards to the five-argument overload, which
	/// does the actual move.
	/// </summary>
	internal unsafe static LANDEZAFxRect* UninitializedMoveRects(LANDEZAFxRect* _First, LANDEZAFxRect* _Last, LANDEZAFxRect* _Dest, std.dn* _Al)
	{
		std._Nonscalar_ptr_iterator_tag category = default(std._Nonscalar_ptr_iterator_tag);
		return Module1.UninitializedMoveRects(_First, _Last, _Dest, _Al, category);
	}

	/// <summary>
	/// Stores _Src into the slot at _Dest and returns _Dest.
	/// </summary>
	internal unsafe static LANDEZAFxRect** ConstructRectPointer(LANDEZAFxRect** _Dest, LANDEZAFxRect* _Src)
	{
		*_Dest = _Src;
		return _Dest;
	}

	internal unsafe static void DestroyCharPointerTraits(std.dv* pThis, sbyte** _Ptr)
	{
	}

	internal unsafe static void ConstructCharPointerTraits(std.dv* pThis, sbyte** _Ptr, sbyte** value)
	{
		if (_Ptr != null)
		{
			*_Ptr = *value;
		}
	}

	internal unsafe static void DestroyRect(std.dn* pThis, LANDEZAFxRect* _Ptr)
	{
	}

	internal unsafe static LANDEZAFxRect* UnfancyRectValue(LANDEZAFxRect* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Reads the element pointer stored at offset 0 of the iterator.
	/// </summary>
	internal unsafe static LANDEZAFxRect* DereferenceIterator(std.ba* pThis)
	{
		return *(LANDEZAFxRect**)pThis;
	}

	internal unsafe static std._Nonscalar_ptr_iterator_tag GetRectIteratorCategoryConst(LANDEZAFxRect* first, LANDEZAFxRect* last)
	{
		return default(std._Nonscalar_ptr_iterator_tag);
	}

	internal unsafe static LANDEZAFxRect* ForwardRect(LANDEZAFxRect* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void DestroyRect(std.dr* _Al, LANDEZAFxRect* _Ptr)
	{
	}

	internal unsafe static LANDEZAFxRect* UnfancyRect(LANDEZAFxRect* _Val, std.bf __unnamed001)
	{
		return _Val;
	}

	internal unsafe static void DestroyRectTraits(std.dr* pThis, LANDEZAFxRect* _Ptr)
	{
	}

	/// <summary>
	/// Placement form: it allocates nothing, ignores _Size and returns _Where, so the caller
	/// constructs into memory it already owns.
	/// </summary>
	internal unsafe static void* @new(ulong _Size, void* _Where)
	{
		return _Where;
	}

	[SpecialName]
	internal unsafe static std.hn* Assign(std.hn* pThis, std.hn* __formal)
	{
		return pThis;
	}

	/// <summary>
	/// Forwards to DestroyObjectCore for the stored object.
	/// </summary>
	internal unsafe static void DestroyObject(std.hx* pThis)
	{
		Module1.DestroyObjectCore(pThis);
	}

	/// <summary>
	/// The object storage begins at the holder's address, so the pointer is returned as is.
	/// </summary>
	internal unsafe static void* GetObjectStorage(std.hx* pThis)
	{
		return (void*)pThis;
	}

	internal unsafe static void* GetObjectStorageConst(std.hx* pThis)
	{
		return (void*)pThis;
	}

	[SpecialName]
	internal unsafe static std.ik* Assign(std.ik* pThis, std.ik* __formal)
	{
		return pThis;
	}

	[SpecialName]
	internal unsafe static std.ie* Assign(std.ie* pThis, std.ie* __formal)
	{
		return pThis;
	}

	[SpecialName]
	internal unsafe static std.ih* Assign(std.ih* pThis, std.ih* __formal)
	{
		return pThis;
	}

	internal unsafe static D3DXMATRIX* GetMatrix(D3DXMATRIX* pThis)
	{
		return pThis;
	}

	/// <summary>
	/// Copies the 16-bit value of a half-precision float and returns pThis.
	/// </summary>
	[SpecialName]
	internal unsafe static D3DXFLOAT16* Assign(D3DXFLOAT16* pThis, D3DXFLOAT16* other)
	{
		*(ushort*)pThis = *(ushort*)other;
		return pThis;
	}

	/// <summary>
	/// Always runs GpuContextDestruct, and frees the 24-byte block only when bit 0 of flags is set.
	/// Flags 0 destroys in place; flags 1 also deletes. Returns pThis either way.
	/// </summary>
	internal unsafe static void* GpuContextDeletingDestructor(PelveNex.GPU.CGpuContext* pThis, uint flags)
	{
		Module1.GpuContextDestruct(pThis);
		if ((flags & 1U) != 0U)
		{
			Module1.delete((void*)pThis, 24UL);
		}
		return (void*)pThis;
	}

	/// <summary>
	/// Reads the device pointer stored at offset 0 of the wrapper.
	/// </summary>
	internal unsafe static IDirect3DDevice9* GetDevice(ki* pThis)
	{
		return *(IDirect3DDevice9**)pThis;
	}

	/// <summary>
	/// Both overloads read the server pointer stored at offset 0 of the holder. They return null
	/// when nothing is held.
	/// </summary>
	internal unsafe static platformGpuServer* GetServerPointer(std.kj* pThis)
	{
		return *(platformGpuServer**)pThis;
	}

	internal unsafe static platformGpuServer* GetServerPointer(std.ko* pThis)
	{
		return *(platformGpuServer**)pThis;
	}

	internal static void NoOp()
	{
	}

	/// <summary>
	/// Widens both arguments to double and calls Math.Pow, so the result keeps double precision.
	/// For example, Power(2f, 3) returns 8.0.
	/// </summary>
	internal static double Power(float _Left, uint _Right)
	{
		return Math.Pow((double)_Left, (double)_Right);
	}

	/// <summary>
	/// Exchanges the two pointer slots through a temporary. No reference counts change.
	/// </summary>
	internal unsafe static void Swap(std._Ref_count_base** _Left, std._Ref_count_base** _Right)
	{
		std._Ref_count_base* temp = *_Left;
		*_Left = *_Right;
		*_Right = temp;
	}

	internal unsafe static void Swap(platformGpuServer** _Left, platformGpuServer** _Right)
	{
		platformGpuServer* temp = *_Left;
		*_Left = *_Right;
		*_Right = temp;
	}

	[SpecialName]
	internal unsafe static std.kn* Assign(std.kn* pThis, std.kn* __formal)
	{
		return pThis;
	}

	internal unsafe static std._Ref_count_base** Forward(std._Ref_count_base** _Arg)
	{
		return _Arg;
	}

	internal unsafe static platformGpuServer** Forward(platformGpuServer** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void CriticalSectionDestruct(ATL.CComCriticalSection* pThis)
	{
	}

	/// <summary>
	/// Deletes the underlying Windows critical section and always returns 0. It must not be locked
	/// again after this call.
	/// </summary>
	internal unsafe static int CriticalSectionTerm(ATL.CComCriticalSection* pThis)
	{
		Module1.DeleteCriticalSection((_RTL_CRITICAL_SECTION*)pThis);
		return 0;
	}

	/// <summary>
	/// Reads x as a signed int. Values of 0 or less, which include anything with the high bit set,
	/// are returned unchanged. Positive values keep their low 16 bits, ORed with 0x80070000. For
	/// example, 5 becomes 0x80070005, which is -2147024891; 0 stays 0; and an HRESULT that is
	/// already negative passes through.
	/// </summary>
	internal static int HRESULT_FROM_WIN32(uint x)
	{
		uint result;
		if ((int)x <= 0)
		{
			result = x;
		}
		else
		{
			result = ((x & 65535U) | 2147942400U);
		}
		return (int)result;
	}

	/// <summary>
	/// Tries once to take the lock. On success it returns 0. On failure it turns GetLastError into
	/// an HRESULT with the same rule as HRESULT_FROM_WIN32, so a nonzero result means the lock was
	/// not taken and must not be released.
	/// </summary>
	internal unsafe static int CriticalSectionLock(ATL.CComCriticalSection* pThis)
	{
		int result = 0;
		uint num;
		if (Module1.TryEnterCriticalSection((_RTL_CRITICAL_SECTION*)pThis, 0U, 0U) == 0)
		{
			num = Module1.GetLastError();
			uint num2;
			if ((int)num <= 0)
			{
				num2 = num;
			}
			else
			{
				num2 = ((num & 65535U) | 2147942400U);
			}
			result = (int)num2;
		}
		return result;
	}

	/// <summary>
	/// Returns hr unchanged and ignores the second argument.
	/// </summary>
	internal unsafe static int HRES(int hr, sbyte* __unnamed001)
	{
		return hr;
	}

	/// <summary>
	/// Raises only for negative HRESULTs. Zero and positive success codes such as S_FALSE pass
	/// through silently.
	/// </summary>
	internal static void CheckError(int hr)
	{
		if (hr < 0)
		{
			Module1._com_issue_error(hr);
		}
	}

	/// <summary>
	/// VariantInit runs first because VariantCopy clears its destination before copying. The
	/// destination must therefore hold a valid empty VARIANT. A failed copy raises through
	/// _com_issue_error; otherwise pThis is returned.
	/// </summary>
	[SpecialName]
	internal unsafe static _variant_t* VariantCopyConstruct(_variant_t* pThis, _variant_t* varSrc)
	{
		Module1.VariantInit((tagVARIANT*)pThis);
		int num = Module1.VariantCopy((tagVARIANT*)pThis, (tagVARIANT*)varSrc);
		if (num < 0)
		{
			Module1._com_issue_error(num);
		}
		return pThis;
	}

	/// <summary>
	/// Raises the exception with no arguments by passing a count of 0 and a null array.
	/// </summary>
	internal unsafe static void RaiseException(uint dwExceptionCode, uint dwExceptionFlags)
	{
		Module1.RaiseException(dwExceptionCode, dwExceptionFlags, 0U, null);
	}

	/// <summary>
	/// Stores hr in the first int of the exception object and returns it.
	/// </summary>
	internal unsafe static ATL.CAtlException* AtlExceptionConstruct(ATL.CAtlException* pThis, int hr)
	{
		*(int*)pThis = hr;
		return pThis;
	}

	/// <summary>
	/// A null BSTR stays null. Otherwise it allocates a new BSTR with the source's exact byte
	/// length, so an odd byte count or embedded nulls are copied as they are. The caller owns the
	/// returned string.
	/// </summary>
	internal unsafe static char* BstrCopy(ATL.CComBSTR* pThis)
	{
		char* str = *(char**)pThis;
		if (str == null)
		{
			return null;
		}
		return Module1.SysAllocStringByteLen((sbyte*)str, Module1.SysStringByteLen(str));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BstrIsNull(ATL.CComBSTR* pThis)
	{
		// True only when no BSTR is attached.
		return *(char**)pThis == null;
	}

	/// <summary>
	/// Frees the attached string and then sets the field to null, so a later empty or free does not
	/// release the same BSTR twice.
	/// </summary>
	internal unsafe static void BstrEmpty(ATL.CComBSTR* pThis)
	{
		Module1.SysFreeString(*(char**)pThis);
		*(char**)pThis = null;
	}

	/// <summary>
	/// Copies pSrc into the wrapped VARIANT and returns the VariantCopy HRESULT without raising on
	/// failure.
	/// </summary>
	internal unsafe static int ComVariantCopy(ATL.CComVariant* pThis, tagVARIANT* pSrc)
	{
		return Module1.VariantCopy((tagVARIANT*)pThis, pSrc);
	}

	/// <summary>
	/// Moves ownership: it reads the handle, clears the source, then stores the value in pThis.
	/// Afterward only the new object holds the handle.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CHandle* HandleMoveConstruct(ATL.CHandle* pThis, ATL.CHandle* h)
	{
		void* handle = *(void**)h;
		*(void**)h = null;
		*(void**)pThis = handle;
		return pThis;
	}

	/// <summary>
	/// Overwrites the stored handle without closing the previous one. Any handle already attached
	/// must be detached or closed first, or it is lost.
	/// </summary>
	internal unsafe static void HandleAttach(ATL.CHandle* pThis, void* h)
	{
		*(void**)pThis = h;
	}

	/// <summary>
	/// Returns the handle and clears the field, which hands ownership to the caller. Nothing is
	/// closed here.
	/// </summary>
	internal unsafe static void* HandleDetach(ATL.CHandle* pThis)
	{
		void* handle = *(void**)pThis;
		*(void**)pThis = null;
		return handle;
	}

	/// <summary>
	/// Frees the BSTR stored in the first field of the entry.
	/// </summary>
	internal unsafe static void StringDispIdDestruct(ATL.CComTypeInfoHolder.stringdispid* pThis)
	{
		Module1.SysFreeString(*(char**)pThis);
	}

	/// <summary>
	/// Each InitializeCategoryInfo overload returns pThis unchanged and ignores the category name,
	/// so none of them stores anything.
	/// </summary>
	internal unsafe static ATL.nw* InitializeCategoryInfo(ATL.nw* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.ny* InitializeCategoryInfo(ATL.ny* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.oa* InitializeCategoryInfo(ATL.oa* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.oc* InitializeCategoryInfo(ATL.oc* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.oe* InitializeCategoryInfo(ATL.oe* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.og* InitializeCategoryInfo(ATL.og* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.oi* InitializeCategoryInfo(ATL.oi* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.ok* InitializeCategoryInfo(ATL.ok* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.om* InitializeCategoryInfo(ATL.om* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.op* InitializeCategoryInfo(ATL.op* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.os* InitializeCategoryInfo(ATL.os* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.ou* InitializeCategoryInfo(ATL.ou* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.ow* InitializeCategoryInfo(ATL.ow* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.oy* InitializeCategoryInfo(ATL.oy* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.pa* InitializeCategoryInfo(ATL.pa* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.pc* InitializeCategoryInfo(ATL.pc* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.pe* InitializeCategoryInfo(ATL.pe* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.pg* InitializeCategoryInfo(ATL.pg* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.pi* InitializeCategoryInfo(ATL.pi* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.pk* InitializeCategoryInfo(ATL.pk* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.pm* InitializeCategoryInfo(ATL.pm* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.po* InitializeCategoryInfo(ATL.po* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	internal unsafe static ATL.pq* InitializeCategoryInfo(ATL.pq* pThis, char* pszCategoryName)
	{
		return pThis;
	}

	/// <summary>
	/// Delegates to TypeInfoHolderCleanup for the holder.
	/// </summary>
	internal unsafe static void TypeInfoHolderDestruct(ATL.no* pThis)
	{
		Module1.TypeInfoHolderCleanup(pThis);
	}

	/// <summary>
	/// Construction does no work. The GPU server is found later, on first use through
	/// GetCachedGpuServer.
	/// </summary>
	internal unsafe static PelveNex.GPU.CGpuContext* GpuContextConstruct(PelveNex.GPU.CGpuContext* pThis)
	{
		return pThis;
	}

	/// <summary>
	/// Releases GPU resources only when a server is available. Before the engine reports
	/// initialized, GetCachedGpuServer returns null and nothing is released.
	/// </summary>
	internal unsafe static void GpuContextDestruct(PelveNex.GPU.CGpuContext* pThis)
	{
		landezaGpuServer* gpuServer = Module1.GetCachedGpuServer();
		if (gpuServer != null)
		{
			Module1.ReleaseGpuResources(gpuServer);
		}
	}

	/// <summary>
	/// Returns null whenever the engine is not yet initialized, even if a pointer is already
	/// cached. The first call after initialization fetches and caches the pointer, and later calls
	/// reuse it. A null from GetGpuServer is not cached, so the next call asks again.
	/// </summary>
	internal unsafe static landezaGpuServer* GetCachedGpuServer()
	{
		if (!PelveNex.CorrectionEngine.Initialization.EngineInitializer.Instance.IsInitialized)
		{
			return null;
		}
		if (Module1.cachedGpuServer == null)
		{
			Module1.cachedGpuServer = Module1.GetGpuServer();
		}
		return Module1.cachedGpuServer;
	}

	/// <summary>
	/// Returns false when no server is available. Otherwise it reports InitializeGpuServer's
	/// result, passing null for both the image tools and the viewport.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CreateGPUContext(PelveNex.GPU.CGpuContext* pThis)
	{
		landezaGpuServer* gpuServer = Module1.GetCachedGpuServer();
		if (gpuServer == null)
		{
			return false;
		}
		return Module1.InitializeGpuServer(gpuServer, null, null);
	}

	/// <summary>
	/// Does the same work as GpuContextDestruct: it releases server resources when a server can be
	/// obtained and does nothing otherwise.
	/// </summary>
	internal unsafe static void ReleaseGPUContext(PelveNex.GPU.CGpuContext* pThis)
	{
		landezaGpuServer* gpuServer = Module1.GetCachedGpuServer();
		if (gpuServer != null)
		{
			Module1.ReleaseGpuResources(gpuServer);
		}
	}

	/// <summary>
	/// Returns 0 on success. Both "no server" and "restore failed" return the same negative
	/// HRESULT, so a caller cannot tell the two cases apart.
	/// </summary>
	internal unsafe static int ResumeRendering(PelveNex.GPU.CGpuContext* pThis)
	{
		landezaGpuServer* gpuServer = Module1.GetCachedGpuServer();
		if (gpuServer == null)
		{
			return -2147467259;
		}
		if (!Module1.RestoreGpuServer(gpuServer))
		{
			return -2147467259;
		}
		return 0;
	}

	/// <summary>
	/// Reports whether the interface pointer at offset 0 of the smart pointer is null.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ComPtrIsNull(ATL.ug* pThis)
	{
		return *(void**)pThis == null;
	}

	internal unsafe static ATL.uh* ComPtrGet(ATL.ug* pThis)
	{
		return *(ATL.uh**)pThis;
	}

	internal unsafe static IDirect3DSurface9* GetSurface(kh* pThis)
	{
		return *(IDirect3DSurface9**)pThis;
	}

	/// <summary>
	/// True when the server pointer at offset 0 is set and false when it is null.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasServer(std.kj* pThis)
	{
		int num;
		if (*(void**)pThis == null)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		return num != 0;
	}

	/// <summary>
	/// Begins the scissor region on construction, and ScissorDestruct ends it. Each construct must
	/// be matched by a destruct on every path, including early returns, or the scissor stays
	/// active.
	/// </summary>
	internal unsafe static PelveNex.GPU.CGpuScissor* ScissorConstruct(PelveNex.GPU.CGpuScissor* pThis, tagRECT* r)
	{
		Module1.ScissorBegin(pThis, r);
		return pThis;
	}

	internal unsafe static void ScissorDestruct(PelveNex.GPU.CGpuScissor* pThis)
	{
		Module1.ScissorEnd(pThis);
	}

	/// <summary>
	/// Sets the new matrix to identity through MatrixIdentity.
	/// </summary>
	internal unsafe static PelveNex.GPU.Matrix2D* MatrixConstruct(PelveNex.GPU.Matrix2D* pThis)
	{
		Module1.MatrixIdentity(pThis);
		return pThis;
	}

	/// <summary>
	/// These absolute-value helpers compute in double and narrow back to float. For any float input
	/// this gives the same value as a float absolute value.
	/// </summary>
	internal static float abs(float _Xx)
	{
		return (float)Math.Abs((double)_Xx);
	}

	internal static float fabs(float _Xx)
	{
		return (float)Math.Abs((double)_Xx);
	}

	/// <summary>
	/// Clips a segment at xmin by computing t = (xmin - x0) / (x1 - x0). With x0 = 0, x1 = 10, u0 =
	/// 2, u1 = 4 and xmin = 5: t = 0.5, *pX = 5, *pU = 3, and it returns true. If xmin is -1, t =
	/// -0.1 and it returns true without writing. If xmin is 12, t = 1.2 and it returns false. If x0
	/// equals x1, it returns false and writes nothing.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Interpolate(float* pX, float* pU, float xmin, float x0, float u0, float x1, float u1)
	{
		float num = x1 - x0;
		if (num == 0f)
		{
			return false;
		}
		float num2 = (xmin - x0) / num;
		if (num2 <= 0f)
		{
			return true;
		}
		if (num2 >= 1f)
		{
			return false;
		}
		*pX = xmin;
		*pU = (u1 - u0) * num2 + u0;
		return true;
	}

	internal static float fabsf(float _X)
	{
		return (float)Math.Abs((double)_X);
	}

	/// <summary>
	/// Converts IsTextureReady to 1 or 0 and compares it with other. For example, a ready texture
	/// with other = 1 gives false. Any value of other besides 0 and 1 always gives true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TextureReadyDiffers(kg* texture, int other)
	{
		int num;
		if ((Module1.IsTextureReady(texture) ? 1 : 0) == other)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		return num != 0;
	}

	/// <summary>
	/// Wraps both the original load failure and the failure raised during cleanup in one exception.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
	{
		throw new d.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	/// <summary>
	/// These overloads throw the module-load exception with the given message, with or without an
	/// inner exception.
	/// </summary>
	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new d.ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new d.ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// Registers the handler with the module uninitializer. RegisterUnloadHandler uses it for
	/// DomainUnload.
	/// </summary>
	internal static void AddUninitializerHandler(EventHandler handler)
	{
		d.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// True only when __scrt_native_dllmain_reason is above 1. Reason values 0 and 1 give false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		int result;
		if (Module1.__scrt_native_dllmain_reason > 1U)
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
	/// Always returns 0. The cookie is ignored.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static int KeepAliveCallback(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True when per-domain initializers exist but have not run, or when native initializers exist,
	/// have not run, and native startup is still in the uninitialized state.
	/// </summary>
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.I1)]
	internal static bool ShouldUninitializeNative()
	{
		int result;
		if ((Module1.HasPerAppDomainInitializers() && !Module1.perAppDomainInitialized) || (Module1.HasNativeInitializers() && !Module1.nativeInitialized && Module1.__scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsManagedTerminating()
	{
		return Module1.managedTerminating;
	}

	/// <summary>
	/// These reset helpers return the startup flags and progress markers to their starting values,
	/// 0, false or NotStarted, so startup can run again from the beginning.
	/// </summary>
	internal static void ResetUninitializeRegistered()
	{
		Module1.uninitializeRegistered = 0;
	}

	internal static void ResetUnloadHandled()
	{
		Module1.unloadHandled = 0;
	}

	internal static void ResetAppDomainEntered()
	{
		Module1.appDomainEntered = false;
	}

	internal static void ResetPerProcessProgress()
	{
		Module1.perProcessProgress = d.Progress.NotStarted;
	}

	internal static void ResetVtablesProgress()
	{
		Module1.vtablesProgress = d.Progress.NotStarted;
	}

	internal static void ResetPerAppDomainProgress()
	{
		Module1.perAppDomainProgress = d.Progress.NotStarted;
	}

	internal static void ResetNativeProgress()
	{
		Module1.nativeProgress = d.Progress.NotStarted;
	}

	/// <summary>
	/// Sets the failure message before the core step runs, so an error raised inside
	/// InitializeDefaultDomainCore reports this default-domain text.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static void InitializeDefaultDomain(d.LanguageSupport* pThis)
	{
		Module1.SetProxyString((vc*)pThis, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		Module1.InitializeDefaultDomainCore();
	}

	/// <summary>
	/// Stores the registration-specific failure message first, then hooks DomainUnload to the
	/// uninitializer's events.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void RegisterUnloadHandler(d.LanguageSupport* pThis)
	{
		Module1.SetProxyString((vc*)pThis, "The C++ module failed to load during registration for the unload events.\n");
		Module1.AddUninitializerHandler(new EventHandler(Module1.DomainUnload));
	}

	/// <summary>
	/// Runs the per-domain exit callbacks.
	/// </summary>
	[SecurityCritical]
	internal static void ExitCallbackAppDomain()
	{
		Module1._app_exit_callback();
	}

	/// <summary>
	/// The order matters: the exit callbacks run first, then per-domain state is marked
	/// uninitialized. Native exit processing runs only when a cexit is pending, after which startup
	/// is reset so it can run again. nativeInitialized is cleared in every case, and the method
	/// always returns 0.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int DomainExitCallback(void* cookie)
	{
		Module1._exit_callback();
		Module1.perAppDomainInitialized = false;
		if (Module1.nativeCexitPending)
		{
			Module1._cexit();
			Module1.__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
			Module1.nativeCexitPending = false;
		}
		Module1.nativeInitialized = false;
		return 0;
	}

	/// <summary>
	/// Acts only if unload was registered and this is the first event to swap unloadHandled to 1.
	/// It decrements the domain count before running exit callbacks, and uninitializes the domain
	/// only when the count reaches 0. For example, two loads leave a count of 2, and this first
	/// unload drops it to 1 without uninitializing.
	/// </summary>
	[SecurityCritical]
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void DomainUnload(object source, EventArgs e)
	{
		if (Module1.uninitializeRegistered != 0 && Interlocked.Exchange(ref Module1.unloadHandled, 1) == 0)
		{
			bool lastReference = Interlocked.Decrement(ref Module1.appDomainRefCount) == 0;
			Module1.ExitCallbackAppDomain();
			if (lastReference)
			{
				Module1.UninitializeAppDomain();
			}
		}
	}

	/// <summary>
	/// Undoes the count taken by Initialize and runs exit callbacks, uninitializing on the last
	/// reference. A failure during this cleanup is rethrown together with innerException. The
	/// untyped catch also covers thrown objects that are not Exception.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void Cleanup(d.LanguageSupport* pThis, Exception innerException)
	{
		try
		{
			bool lastReference = Interlocked.Decrement(ref Module1.appDomainRefCount) == 0;
			Module1.ExitCallbackAppDomain();
			if (lastReference)
			{
				Module1.UninitializeAppDomain();
			}
		}
		catch (Exception nestedException)
		{
			Module1.ThrowNestedModuleLoadException(innerException, nestedException);
		}
		catch
		{
			Module1.ThrowNestedModuleLoadException(innerException, null);
		}
	}

	/// <summary>
	/// Allocates the GCHandle that holds the failure-message string. LanguageSupportDestruct frees
	/// it again.
	/// </summary>
	[SecurityCritical]
	internal unsafe static d.LanguageSupport* LanguageSupportConstruct(d.LanguageSupport* pThis)
	{
		Module1.AllocProxy((vc*)pThis);
		return pThis;
	}

	[SecurityCritical]
	internal unsafe static void LanguageSupportDestruct(d.LanguageSupport* pThis)
	{
		Module1.FreeProxy((vc*)pThis);
	}

	/// <summary>
	/// The increment sits in the finally of an empty try inside a constrained region, so it and the
	/// incremented flag cannot be split by an asynchronous abort. Cleanup runs only when the count
	/// was really taken. The reported message is whatever SetProxyString stored last, so a stage
	/// that replaced the text reports its own wording.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void Initialize(d.LanguageSupport* pThis)
	{
		bool incremented = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			Module1.SetProxyString((vc*)pThis, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref Module1.appDomainRefCount);
				incremented = true;
			}
			Module1.InitializeCore(pThis);
		}
		catch (Exception ex)
		{
			if (incremented)
			{
				Module1.Cleanup(pThis, ex);
			}
			Module1.ThrowModuleLoadException(Module1.GetProxyString((vc*)pThis), ex);
		}
		catch
		{
			if (incremented)
			{
				Module1.Cleanup(pThis, null);
			}
			Module1.ThrowModuleLoadException(Module1.GetProxyString((vc*)pThis), (Exception)null);
		}
	}

	/// <summary>
	/// The first field holds a GCHandle as a raw pointer. The string is read back from the handle's
	/// target, which is null until SetProxyString runs.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static string GetProxyString(vc* pThis)
	{
		IntPtr pointer = new IntPtr(*(void**)pThis);
		GCHandle handle = GCHandle.FromIntPtr(pointer);
		return (string)handle.Target;
	}

	/// <summary>
	/// Replaces the handle's target with text and returns pThis. The handle itself stays the same.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static vc* SetProxyString(vc* pThis, string text)
	{
		IntPtr pointer = new IntPtr(*(void**)pThis);
		GCHandle handle = GCHandle.FromIntPtr(pointer);
		handle.Target = text;
		return pThis;
	}

	/// <summary>
	/// Frees the handle and nulls the field. It must run once for each AllocProxy, and the getter
	/// and setter must not be called after it.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeProxy(vc* pThis)
	{
		IntPtr pointer = new IntPtr(*(void**)pThis);
		GCHandle handle = GCHandle.FromIntPtr(pointer);
		handle.Free();
		*(void**)pThis = null;
	}

	/// <summary>
	/// Allocates a normal, unpinned GCHandle with a null target and stores its pointer in the first
	/// field.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static vc* AllocProxy(vc* pThis)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(void**)pThis = pointer.ToPointer();
		return pThis;
	}

	/// <summary>
	/// Widens count to ulong and forwards to the four-argument overload, which destroys each
	/// element with the given destructor.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal unsafe static void __ehvec_dtor(void* ptr, ulong size, int count, delegate*<void*, void> destructor)
	{
		Module1.__ehvec_dtor(ptr, size, (ulong)count, destructor);
	}

	/// <summary>
	/// Returns the guard's GCHandle boxed as a ValueType, or null when no handle is stored. The
	/// ValueType return lets null mean absent.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ValueType GetExceptionForwardingHandle()
	{
		if (Module1.exceptionForwardingHandle != null)
		{
			IntPtr pointer = new IntPtr(Module1.exceptionForwardingHandle);
			return GCHandle.FromIntPtr(pointer);
		}
		return null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void InitializeExceptionForwarding(object value)
	{
		Module1.exceptionForwardingHandle = null;
		Module1.SetExceptionForwardingHandle(value);
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ExceptionForwardingPossible()
	{
		int result;
		if (Module1.GetExceptionForwardingGuard() == null)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result != 0;
	}

	/// <summary>
	/// If no guard exists, the first acquire creates one and resets the count to 0, then every
	/// acquire adds one. For example, two acquires give a count of 2, and the second matching
	/// release clears forwarding.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void AcquireExceptionForwardingLock()
	{
		if (!Module1.ExceptionForwardingPossible())
		{
			Module1.InitializeExceptionForwarding(new object());
			Module1.exceptionForwardingLockCount = 0;
		}
		Module1.exceptionForwardingLockCount++;
	}

	/// <summary>
	/// Must balance an earlier acquire. When the count reaches 0, forwarding is cleared and the
	/// guard goes away.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseExceptionForwardingLock()
	{
		Module1.exceptionForwardingLockCount--;
		if (Module1.exceptionForwardingLockCount == 0)
		{
			Module1.ClearExceptionForwarding();
		}
	}

	/// <summary>
	/// Takes the monitor on the guard object. A guard must exist, and each enter must be paired
	/// with ExitForwardedException on the same thread.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void EnterForwardedException()
	{
		Monitor.Enter(Module1.GetExceptionForwardingGuard());
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ExitForwardedException()
	{
		Monitor.Exit(Module1.GetExceptionForwardingGuard());
	}

	/// <summary>
	/// Locks only when a guard exists and returns whether it did. Without a guard it returns false
	/// and nothing is held.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterCriticalExceptionForwardingSection()
	{
		bool result = false;
		if (Module1.ExceptionForwardingPossible())
		{
			Module1.EnterForwardedException();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Releases the monitor only when a guard exists. Call it only after a matching enter on the
	/// same thread, because Monitor.Exit throws if the lock is not held.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitCriticalExceptionForwardingSection()
	{
		bool result = false;
		if (Module1.ExceptionForwardingPossible())
		{
			Module1.ExitForwardedException();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Takes one counted reference on the lock and reports whether a guard now exists. Each call
	/// must later be matched by ReleaseProtectLastExceptionLock.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ProtectLastExceptionWithLock()
	{
		Module1.AcquireExceptionForwardingLock();
		return Module1.ExceptionForwardingPossible();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseProtectLastExceptionLock()
	{
		Module1.ReleaseExceptionForwardingLock();
	}

	/// <summary>
	/// When the guard is in place, it allocates a 256-byte block for 32 exit slots of 8 bytes each.
	/// It stores the begin pointer encoded, sets end equal to begin for an empty list, and returns
	/// 1. Otherwise it returns 0 and allocates nothing. Marshal.AllocHGlobal throws
	/// OutOfMemoryException if the block cannot be allocated.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static int _initatexit_m()
	{
		bool b = true;
		int result = 0;
		if (Module1.ProtectLastExceptionWithLock() == b)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			Module1.onExitBegin = (delegate*<void>*)Module1.EncodePointer(intPtr.ToPointer());
			Module1.onExitEnd = Module1.onExitBegin;
			Module1.onExitListSize = 32UL;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Sets up the per-domain exit list with the same 256-byte, 32-slot layout. Unlike
	/// _initatexit_m, it returns 1 even when no list was set up.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		bool b = true;
		if (Module1.ProtectLastExceptionWithLock() == b)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(256);
			Module1.__onexitbegin_app_domain = (delegate*<void>*)Module1.EncodePointer(intPtr.ToPointer());
			Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
			Module1.__exit_list_size_app_domain = 32UL;
		}
		return 1;
	}

	/// <summary>
	/// Returns the handle of the module that defines d.ThisModule. Method tokens are resolved
	/// against this module.
	/// </summary>
	[DebuggerStepThrough]
	internal static ModuleHandle GetModuleHandle()
	{
		return typeof(d.ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the pointer's value as a metadata token, resolves it to a method in this module, and
	/// returns that method's native entry point as a function pointer.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethodToken(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = Module1.GetModuleHandle();
		RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)(nint)(void*)methodToken);
		IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
