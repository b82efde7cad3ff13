/*
 * Static helpers over raw native memory that let the engine's managed code hold, copy, release and
 * reinterpret pointers to native objects, containers and ellipses. Many helpers treat their first
 * argument as an eight-byte slot holding a pointer. Assign and copy helpers write a pointer into a
 * slot and may pass it to ResetObject. Release and destroy helpers pass a non-zero slot value to
 * ReleaseObject and then zero the slot, and take helpers hand the pointer out while clearing the
 * slot. Buffer and node helpers compute element addresses and route allocation and freeing of
 * 8-byte and 64-byte elements through dlg and dlh, while a Dictionary crosses to native code as a
 * GCHandle stored in a long.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using Base = PelveNex.CorrectionEngine.Base;

internal partial class Module
{
	/// <summary>
	/// Stores value in the slot even when it is null, then passes it to ResetObject only when it is
	/// non-null and retain is true. With retain false the slot takes the pointer with no further
	/// call. The same assign pattern repeats below for color spaces, images, tile images and
	/// filters.
	/// </summary>
	internal static unsafe Base.lf* AssignExifRetained(Base.lf* _this, LandeZa.Exif* value, [MarshalAs(UnmanagedType.U1)] bool retain)
	{
		bool flag = true;
		*(long*)_this = (long)value;
		// Comparing retain with a local true is the same test as checking retain alone.
		if (value != null && retain == flag)
		{
			ResetObject((LandeZa.Object*)value);
		}
		return _this;
	}

	/// <summary>
	/// Copies the raw eight-byte pointer from other into _this, so both slots then refer to the
	/// same native object. A non-zero value is passed to ResetObject, as on the retained assign
	/// path. A zero value is copied with no call. Returns _this so calls can be chained.
	/// </summary>
	internal static unsafe Base.lf* CopyExifHandle(Base.lf* _this, Base.lf* other)
	{
		long num = *(long*)other;
		*(long*)_this = num;
		if (num != 0L)
		{
			ResetObject((LandeZa.Object*)num);
		}
		return _this;
	}

	/// <summary>
	/// The same as the Exif assign helper, but for a color-space pointer held in a Base.li slot.
	/// </summary>
	internal static unsafe Base.li* AssignColorSpaceRetained(Base.li* _this, LandeZa.ColorSpace* value, [MarshalAs(UnmanagedType.U1)] bool retain)
	{
		bool flag = true;
		*(long*)_this = (long)value;
		if (value != null && retain == flag)
		{
			ResetObject((LandeZa.Object*)value);
		}
		return _this;
	}

	/// <summary>
	/// The copy variant for Base.li slots; a zero source leaves _this zero and skips ResetObject.
	/// </summary>
	internal static unsafe Base.li* CopyColorSpaceHandle(Base.li* _this, Base.li* other)
	{
		long num = *(long*)other;
		*(long*)_this = num;
		if (num != 0L)
		{
			ResetObject((LandeZa.Object*)num);
		}
		return _this;
	}

	/// <summary>
	/// Reads the buffer base address from the first eight bytes of _this and adds _Pos times the
	/// 8-byte element size. For example, a base of 0x1000 and _Pos 3 give 0x1018. No bounds check
	/// is made, so _Pos must lie inside the buffer.
	/// </summary>
	internal static unsafe cl* ElementPointerAt(std.cn* _this, ulong _Pos)
	{
		return (cl*)((long)(_Pos * 8UL) + *(long*)_this);
	}

	/// <summary>
	/// A pure reinterpretation: returns the same address under another pointer type, reading and
	/// writing nothing; the As… helpers below work the same way.
	/// </summary>
	internal static unsafe cl** AsPointerPointer(std.dt* _this)
	{
		return (cl**)_this;
	}

	internal static unsafe std.es* AsIteratorBase(std.dt* _this)
	{
		return (std.es*)_this;
	}

	internal static unsafe std.es* AsIteratorBaseFromFl(std.fl* _this)
	{
		return (std.es*)_this;
	}

	/// <summary>
	/// Leaves releasing the buffer entirely to dyd.
	/// </summary>
	internal static unsafe void ReleaseBuffer(std.cn* _this)
	{
		dyd(_this);
	}

	/// <summary>
	/// Passes the pointer, the element count and an element size of 8 to dlh; _this is never read.
	/// </summary>
	internal static unsafe void DeallocateElements(std.mj* _this, cl* _Ptr, ulong _Count)
	{
		dlh((void*)_Ptr, _Count, 8UL);
	}

	internal static unsafe cl** AsElementPointerPointer(std.dt* _this)
	{
		return (cl**)_this;
	}

	internal static unsafe std.mj* AsAllocatorFromDt(std.dt* _this)
	{
		return (std.mj*)_this;
	}

	/// <summary>
	/// The body is empty, so calling it has no effect.
	/// </summary>
	internal static unsafe void NoOpDt(std.dt* _this)
	{
	}

	/// <summary>
	/// The body is empty; the range bounds are not read.
	/// </summary>
	internal static unsafe void NoOpRange(std.cn* _this, cl* _First, cl* _Last)
	{
	}

	internal static unsafe std.mj* AsAllocatorFromFl(std.fl* _this)
	{
		return (std.mj*)_this;
	}

	internal static unsafe std.es* AsIteratorBaseFromDt(std.dt* _this)
	{
		return (std.es*)_this;
	}

	/// <summary>
	/// Frees through dlh with the same 8-byte element size used by DeallocateElements.
	/// </summary>
	internal static unsafe void DeallocateBlock(std.ml* _this, cl* _Ptr, ulong _Count)
	{
		dlh((void*)_Ptr, _Count, 8UL);
	}

	internal static unsafe std.es* AsIteratorBaseFromFlHandle(std.fl* _this)
	{
		return (std.es*)_this;
	}

	/// <summary>
	/// The body is empty, so no element in the range is touched.
	/// </summary>
	internal static unsafe void DestroyRange(cl* _First, cl* _Last, std.mj* _Al)
	{
	}

	/// <summary>
	/// Returns a default tag whose type matches the last parameter of DestroyRangeNonscalar;
	/// neither pointer is read.
	/// </summary>
	internal static unsafe std._Nonscalar_ptr_iterator_tag ScalarIteratorTagFor(cl* param0, cl* param1)
	{
		return default(std._Nonscalar_ptr_iterator_tag);
	}

	internal static unsafe void DestroyRangeNonscalar(cl* _First, cl* _Last, std.mj* _Al, std._Nonscalar_ptr_iterator_tag param3)
	{
	}

	/// <summary>
	/// Returns its argument unchanged; the identity helpers below do the same and exist only to
	/// pass a pointer through.
	/// </summary>
	internal static unsafe cl* ValueOf(cl* _Val)
	{
		return _Val;
	}

	internal static unsafe void NoOpDestroy(std.mj* _this, cl* _Ptr)
	{
	}

	internal static unsafe cl* ValueOfTagged(cl* _Val, std.ConstructTag param1)
	{
		return _Val;
	}

	internal static unsafe void NoOpDeallocate(std.ml* _Al, cl* _Ptr)
	{
	}

	internal static unsafe void NoOpDeallocateBlock(std.ml* _this, cl* _Ptr)
	{
	}

	/// <summary>
	/// The body is empty, so calls that pass a size here do nothing in this helper.
	/// </summary>
	internal static unsafe void delete(void* param0, void* param1)
	{
	}

	internal static unsafe void NoOpContainerSwap(std._Container_base0* _this, std._Container_base0* param0)
	{
	}

	/// <summary>
	/// Leaves clearing the container to dzf.
	/// </summary>
	internal static unsafe void ClearDoubles(std.cm* _this)
	{
		dzf(_this);
	}

	internal static unsafe double** AsDoublePointerPointer(std.du* _this)
	{
		return (double**)_this;
	}

	internal static unsafe std.dv* AsDoubleAllocator(std.du* _this)
	{
		return (std.dv*)_this;
	}

	internal static unsafe void NoOpDoubleRange(std.cm* _this, double* param0, double* param1)
	{
	}

	/// <summary>
	/// Returns its argument unchanged, so the caller receives the same allocator pointer it passed
	/// in.
	/// </summary>
	internal static unsafe std.dz* IdentityDoubleAllocator(std.dz* value)
	{
		return value;
	}

	/// <summary>
	/// Ignores value and returns right.
	/// </summary>
	internal static unsafe std.nw* SecondNodeOf(std.nw* value, std.nw* right, std.NilTag param2)
	{
		return right;
	}

	internal static unsafe std.nw* AsNodeBase(std.nx* _this)
	{
		return (std.nw*)_this;
	}

	/// <summary>
	/// Reads the node pointer stored in the first eight bytes of _this and frees one 64-byte block
	/// through dlh. The slot itself is not cleared.
	/// </summary>
	internal static unsafe void FreeNodeBlock(std.nx* _this)
	{
		dlh((void*)*(long*)_this, 1UL, 64UL);
	}

	internal static unsafe std.dv* AsDoubleAllocatorFromEt(std.et* _this)
	{
		return (std.dv*)_this;
	}

	/// <summary>
	/// Frees _Count doubles through dlh with element size 8; the allocator is not read.
	/// </summary>
	internal static unsafe void DeallocateDoubles(std.dv* _this, double* _Ptr, ulong _Count)
	{
		dlh((void*)_Ptr, _Count, 8UL);
	}

	internal static unsafe double** AsDoublePointerPointerHandle(std.du* _this)
	{
		return (double**)_this;
	}

	internal static unsafe std.eu* AsDoubleListBase(std.du* _this)
	{
		return (std.eu*)_this;
	}

	internal static unsafe void NoOpDoubleAssign(std.du* _this, std.du* _Right)
	{
	}

	internal static unsafe void NoOpDoubleReset(std.du* _this)
	{
	}

	internal static unsafe void NoOpDoubleFill(std.cm* _this, double* _First, double* _Last)
	{
	}

	/// <summary>
	/// A fixed limit that does not depend on _this. Multiplied by the 8-byte double size it gives
	/// 18446744073709551608, which still fits in a ulong.
	/// </summary>
	internal static unsafe ulong MaxDoubleCount(std.cm* _this)
	{
		return 2305843009213693951UL;
	}

	internal static unsafe std.ob* AsNodeHeadPointer(std.oa* _this)
	{
		return (std.ob*)_this;
	}

	internal static unsafe std.nw* AsNodeBaseFromOb(std.ob* _this)
	{
		return (std.nw*)_this;
	}

	/// <summary>
	/// Returns param0 and ignores param1.
	/// </summary>
	internal static unsafe std.od* IdentityNodeAllocator(std.od* param0, std.od* param1)
	{
		return param0;
	}

	internal static unsafe std.nw* IdentityNode(std.nw* _this, std.od* param1)
	{
		return _this;
	}

	internal static unsafe std.oe** AsNodePointerPointer(std.nx* _this)
	{
		return (std.oe**)_this;
	}

	/// <summary>
	/// Frees param0 as one 64-byte block; _this is not used.
	/// </summary>
	internal static unsafe void FreeNode(std.nx* _this, std.oe* param0)
	{
		dlh((void*)param0, 1UL, 64UL);
	}

	internal static unsafe std.of* IdentityIterator(std.nt* _this, std.of* value)
	{
		return value;
	}

	/// <summary>
	/// Copies the eight-byte node pointer from value into param1 and returns param1.
	/// </summary>
	internal static unsafe std.ns* CopyIteratorState(std.nt* value, std.ns* param1)
	{
		*(long*)param1 = *(long*)value;
		return param1;
	}

	internal static unsafe std.eu* AsListBaseFromEt(std.et* _this)
	{
		return (std.eu*)_this;
	}

	internal static unsafe ulong MaxDoubleCountTagged(std.dv* param0, std.NilTag param1)
	{
		return 2305843009213693951UL;
	}

	/// <summary>
	/// Asks dlg for _Count elements of 8 bytes, passing true as the third argument, and
	/// reinterprets the result as doubles.
	/// </summary>
	internal static unsafe double* AllocateDoubles(std.dv* _this, ulong _Count)
	{
		return (double*)dlg(_Count, 8UL, true);
	}

	internal static unsafe std.eu* AsListBaseHandle(std.du* _this)
	{
		return (std.eu*)_this;
	}

	internal static unsafe std.dv* AsDoubleAllocatorHandle(std.du* _this)
	{
		return (std.dv*)_this;
	}

	internal static unsafe void DeallocateDoubleBlock(std.dz* _this, double* _Ptr, ulong _Count)
	{
		dlh((void*)_Ptr, _Count, 8UL);
	}

	/// <summary>
	/// Two iterators differ exactly when their first eight bytes, the node pointer written by
	/// InitIteratorAt, differ; nothing past those eight bytes is compared.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IteratorNotEqual(std.ns* _this, std.ns* _Right)
	{
		return *(long*)_this != *(long*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IteratorEqual(std.ns* _this, std.ns* _Right)
	{
		return *(long*)_this == *(long*)_Right;
	}

	/// <summary>
	/// Stores only the node pointer; _Plist is ignored, so the iterator keeps no link to its list.
	/// </summary>
	internal static unsafe std.ns* InitIteratorAt(std.ns* _this, std.oe* _Pnode, std.oi* _Plist)
	{
		*(long*)_this = (long)_Pnode;
		return _this;
	}

	/// <summary>
	/// Frees _Count nodes of 64 bytes each through dlh.
	/// </summary>
	internal static unsafe void FreeNodes(std.nw* _this, std.oe* _Ptr, ulong _Count)
	{
		dlh((void*)_Ptr, _Count, 64UL);
	}

	internal static unsafe std.od* AssignAllocator(std.od* _this, std.od* dummy)
	{
		return _this;
	}

	internal static unsafe std.oi* AsHeadPointer(std.nx* _this)
	{
		return (std.oi*)_this;
	}

	internal static unsafe std.nw* AsNodeHandle(std.nx* _this)
	{
		return (std.nw*)_this;
	}

	internal static unsafe std.of* AsIteratorHead(std.nx* _this)
	{
		return (std.of*)_this;
	}

	/// <summary>
	/// Replaces the slot's contents with whatever ebp returns for this same object.
	/// </summary>
	internal static unsafe void ResetHead(std.nx* _this)
	{
		*(long*)_this = (long)ebp(_this);
	}

	internal static unsafe std.oe** AsNodePointerPointerFromNode(std.oe* _Pnode)
	{
		return (std.oe**)_Pnode;
	}

	/// <summary>
	/// Reads the node address held by the iterator and returns it typed as a pointer to the node's
	/// first slot. NextSlotOf and SecondSlotOf below add 8 and 16 bytes to that same address.
	/// </summary>
	internal static unsafe std.oe** NodeAtIterator(std.nt* _this)
	{
		return (std.oe**)*(long*)_this;
	}

	/// <summary>
	/// Returns the node pointer stored in the first eight bytes of the list object.
	/// </summary>
	internal static unsafe std.oe* NodeOfList(std.ol* _this)
	{
		return (std.oe*)*(long*)_this;
	}

	/// <summary>
	/// Like InitIteratorAt: only _Pnode is stored and _Plist is dropped.
	/// </summary>
	internal static unsafe std.ol* InitListAt(std.ol* _this, std.oe* _Pnode, std.oi* _Plist)
	{
		*(long*)_this = (long)_Pnode;
		return _this;
	}

	internal static unsafe std.eu* AsListBaseHandleFromEt(std.et* _this)
	{
		return (std.eu*)_this;
	}

	internal static unsafe std.dv* AsDoubleAllocatorFromEtHandle(std.et* _this)
	{
		return (std.dv*)_this;
	}

	internal static unsafe ulong MaxDoubleCountOf(std.dz* param0)
	{
		return 2305843009213693951UL;
	}

	internal static unsafe double* AllocateDoubleBlock(std.dz* _this, ulong _Count)
	{
		return (double*)dlg(_Count, 8UL, true);
	}

	internal static unsafe std.ob* AsNodeHeadHandle(std.oa* _this)
	{
		return (std.ob*)_this;
	}

	internal static unsafe std.of* AsIteratorFromOa(std.oa* _this)
	{
		return (std.of*)_this;
	}

	internal static unsafe std.oi* AsIteratorFromOb(std.ob* _this)
	{
		return (std.oi*)_this;
	}

	internal static unsafe std.nw* AsNodeBaseHandle(std.ob* _this)
	{
		return (std.nw*)_this;
	}

	/// <summary>
	/// Runs eca on the same address reinterpreted as std.ol, then returns _this.
	/// </summary>
	internal static unsafe std.ns* ClearIterator(std.ns* _this)
	{
		eca((std.ol*)_this);
		return _this;
	}

	internal static unsafe std.oe** AsNodePointerPointerAlt(std.oe* _Pnode)
	{
		return (std.oe**)_Pnode;
	}

	internal static unsafe void DeallocateNodes(std.od* _this, std.oe* _Ptr, ulong _Count)
	{
		dlh((void*)_Ptr, _Count, 64UL);
	}

	internal static unsafe std.oe** AsNodePointerHandle(std.nx* _this)
	{
		return (std.oe**)_this;
	}

	/// <summary>
	/// The address of the eight-byte field right after the node's first slot, for example node
	/// 0x2000 gives 0x2008.
	/// </summary>
	internal static unsafe std.oe** NextSlotOf(std.nt* _this)
	{
		return (std.oe**)(*(long*)_this + 8L);
	}

	/// <summary>
	/// Offset 0x10 from the node address, for example node 0x2000 gives 0x2010.
	/// </summary>
	internal static unsafe std.oe** SecondSlotOf(std.nt* _this)
	{
		return (std.oe**)(*(long*)_this + 0x10L);
	}

	internal static unsafe ulong MaxNodeCount(std.dz* param0)
	{
		return 2305843009213693951UL;
	}

	/// <summary>
	/// Allocates _Count blocks of 64 bytes through dlg; the matching frees pass the same 64-byte
	/// size to dlh.
	/// </summary>
	internal static unsafe std.oe* AllocateNodes(std.nw* _this, ulong _Count)
	{
		return (std.oe*)dlg(_Count, 64UL, true);
	}

	internal static unsafe std.oi* AsIteratorHandle(std.nx* _this)
	{
		return (std.oi*)_this;
	}

	internal static unsafe std.oi* AsIteratorHandleFromOb(std.ob* _this)
	{
		return (std.oi*)_this;
	}

	internal static unsafe std.oe* AllocateNodeBlock(std.od* _this, ulong _Count)
	{
		return (std.oe*)dlg(_Count, 64UL, true);
	}

	internal static unsafe double* IdentityDoublePointer(double* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Copies the double at _Val into _Ptr. When _Ptr is null nothing is written and _Val is not
	/// read, so a null _Val is only allowed together with a null _Ptr. The copies below follow the
	/// same rule.
	/// </summary>
	internal static unsafe void AssignDoubleIfNotNull(std.dv* _this, double* _Ptr, double* _Val)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Val;
		}
	}

	internal static unsafe void AssignDoubleIfNotNullAlt(std.dv* _this, double* _Ptr, double* _Val)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Val;
		}
	}

	internal static unsafe std.dv* IdentityDoubleAllocatorArg(std.dv* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.cm* IdentityDoubleContainer(std.cm* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.iy* IdentityIteratorAllocator(std.iy* value, std.od* param1)
	{
		return value;
	}

	internal static unsafe std.dz* IdentityDoubleAllocatorDz(std.dz* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void DestroyDoubleRange(double* _First, double* _Last, std.dv* _Al)
	{
	}

	internal static unsafe std.oe** IdentityNodePointer(std.oe** _Val)
	{
		return _Val;
	}

	internal static unsafe void NoOpNodeDeallocate(std.nw* _this, std.oe** _Ptr)
	{
	}

	/// <summary>
	/// Exchanges two bytes through a temporary, so 5 and -2 become -2 and 5. Passing the same
	/// pointer twice leaves the byte unchanged.
	/// </summary>
	internal static unsafe void SwapBytes(sbyte* _Left, sbyte* right)
	{
		sbyte num = *_Left;
		*_Left = *right;
		*right = num;
	}

	/// <summary>
	/// Hands the stored value to dna with true and 0; the node argument is not used.
	/// </summary>
	internal static unsafe void DestroyNodeValue(std.nw* _this, std.PathString* _Ptr)
	{
		dna(_Ptr, true, 0UL);
	}

	/// <summary>
	/// Copies the eight-byte node pointer from right into _Ptr only when _Ptr is non-null.
	/// </summary>
	internal static unsafe void AssignNodePointerIfNotNull(std.nw* _this, std.oe** _Ptr, std.oe** right)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)right;
		}
	}

	internal static unsafe std.dv* IdentityDoubleAllocatorAssign(std.dv* _this, std.dz* param1)
	{
		return _this;
	}

	internal static unsafe std.nz* IdentityNzAssign(std.nz* _this, std.nz* param0)
	{
		return _this;
	}

	internal static unsafe double* IdentityDoublePointerTagged(double* _Val, std.ConstructTag param1)
	{
		return _Val;
	}

	internal static unsafe double* IdentityDoublePointerArg(double* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void AssignDoubleAlloc(std.dz* _Al, double* _Ptr, double* _Val)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Val;
		}
	}

	internal static unsafe double* IdentityDoublePointerAlt(double* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void AssignDoubleAllocAlt(std.dz* _Al, double* _Ptr, double* _Val)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Val;
		}
	}

	internal static unsafe std.dz* IdentityDoubleAllocatorAlt(std.dz* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.dz* IdentityDoubleAllocatorAlt2(std.dz* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Returns a default tag whose type selects DestroyDoubleRangeScalar; the pointers are not
	/// read.
	/// </summary>
	internal static unsafe std._Scalar_ptr_iterator_tag ScalarDoubleIteratorTag(double* param0, double* param1)
	{
		return default(std._Scalar_ptr_iterator_tag);
	}

	internal static unsafe void DestroyDoubleRangeScalar(double* _First, double* _Last, std.dv* _Al, std._Scalar_ptr_iterator_tag param3)
	{
	}

	internal static unsafe std.oe** IdentityNodePointerTagged(std.oe** _Val, std.ConstructTag param1)
	{
		return _Val;
	}

	internal static unsafe void NoOpNodePointerDeallocate(std.od* _Al, std.oe** _Ptr)
	{
	}

	internal static unsafe std.of* IdentityIteratorArg(std.of* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std._One_then_variadic_args_t* IdentityVariadicTag(std._One_then_variadic_args_t* _Arg)
	{
		return _Arg;
	}

	internal static unsafe sbyte* IdentitySbytePointer(sbyte* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same call as DestroyNodeValue: dna with true and 0, ignoring the allocator.
	/// </summary>
	internal static unsafe void DestroyValue(std.od* param0, std.PathString* _Ptr)
	{
		dna(_Ptr, true, 0UL);
	}

	internal static unsafe std.oe** IdentityNodePointerArg(std.oe** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void AssignNodePointerAlloc(std.od* param0, std.oe** _Ptr, std.oe** right)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)right;
		}
	}

	internal static unsafe void AssignDoubleAllocSimple(std.dz* _this, double* _Ptr, double* _Val)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Val;
		}
	}

	internal static unsafe void AssignDoubleAllocSimpleAlt(std.dz* _this, double* _Ptr, double* _Val)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_Val;
		}
	}

	/// <summary>
	/// Forwards to eek with _this reinterpreted as std.nx; the two tag parameters only pick this
	/// overload and are not read.
	/// </summary>
	internal static unsafe std.oe* CopyNodeIterator(std.nt* _this, std.PathString* param1, std.nt._Copy_tag param2, std.AllocatorTag param3)
	{
		return eek((std.nx*)_this, param1);
	}

	internal static unsafe double* IdentityDoubleSource(double* _Src)
	{
		return _Src;
	}

	/// <summary>
	/// Writes _Src into the location _Dest points to and returns _Dest.
	/// </summary>
	internal static unsafe double** AssignDoublePointer(double** _Dest, double* _Src)
	{
		*_Dest = _Src;
		return _Dest;
	}

	internal static unsafe void NoOpNodeAllocator(std.od* param0, std.oe** _Ptr)
	{
	}

	internal static unsafe std.nw* IdentityNodeFromIterator(std.nw* value, std.iy* right)
	{
		return value;
	}

	internal static unsafe void DestroyAllocatedValue(std.od* param0, std.PathString* _Ptr)
	{
		dna(_Ptr, true, 0UL);
	}

	internal static unsafe void AssignNodeAllocIfNotNull(std.od* param0, std.oe** _Ptr, std.oe** right)
	{
		if (_Ptr != null)
		{
			*(long*)_Ptr = *(long*)right;
		}
	}

	internal static unsafe std.od* IdentityAllocatorFromIterator(std.od* value, std.iy* right)
	{
		return value;
	}

	/// <summary>
	/// Returns null for any argument.
	/// </summary>
	internal static unsafe double* NullDoublePointer(double* param0)
	{
		return null;
	}

	/// <summary>
	/// Frees one 64-byte node block; _this is not used.
	/// </summary>
	internal static unsafe void FreeSingleNode(std.nx* _this, std.oe* _Pnode)
	{
		dlh((void*)_Pnode, 1UL, 64UL);
	}

	internal static unsafe std.PathString* IdentityValuePointer(std.PathString* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Forwards construction to ees, reinterpreting _this as the allocator.
	/// </summary>
	internal static unsafe void ConstructNodeValue(std.nw* _this, std.PathString* _Ptr, std.PathString* value)
	{
		ees((std.od*)_this, _Ptr, value);
	}

	internal static unsafe void ConstructAllocatedValue(std.od* _Al, std.PathString* _Ptr, std.PathString* value)
	{
		ees(_Al, _Ptr, value);
	}

	/// <summary>
	/// Moves the pointer out: reads the slot, zeroes it, and returns the old value, so the caller
	/// now holds the only copy. A second call returns null because the slot is already zero.
	/// </summary>
	internal static unsafe LandeZa.AbsoluteEllipse* TakeAbsoluteEllipse(std.pe* _this)
	{
		long num = *(long*)_this;
		*(long*)_this = 0L;
		return (LandeZa.AbsoluteEllipse*)num;
	}

	internal static unsafe LandeZa.AbsoluteEllipse** AsAbsoluteEllipsePointerPointer(std.pf* _this)
	{
		return (LandeZa.AbsoluteEllipse**)_this;
	}

	internal static unsafe std.pg* AsEllipseBaseFromPf(std.pf* _this)
	{
		return (std.pg*)_this;
	}

	/// <summary>
	/// Reads the pointer without clearing the slot, so unlike TakeAbsoluteEllipse the slot still
	/// holds it.
	/// </summary>
	internal static unsafe LandeZa.AbsoluteEllipse* PeekAbsoluteEllipse(std.pe* _this)
	{
		return (LandeZa.AbsoluteEllipse*)*(long*)_this;
	}

	internal static unsafe LandeZa.AbsoluteEllipse** AsAbsoluteEllipsePointerPointerPh(std.ph* _this)
	{
		return (LandeZa.AbsoluteEllipse**)_this;
	}

	internal static unsafe std.pg* AsEllipseBaseFromPh(std.ph* _this)
	{
		return (std.pg*)_this;
	}

	internal static unsafe LandeZa.AbsoluteEllipse** AsAbsoluteEllipsePointerPointerHandle(std.pf* _this)
	{
		return (LandeZa.AbsoluteEllipse**)_this;
	}

	internal static unsafe LandeZa.AbsoluteEllipse** AsAbsoluteEllipsePointerPointerHandlePh(std.ph* _this)
	{
		return (LandeZa.AbsoluteEllipse**)_this;
	}

	/// <summary>
	/// The same move-out pattern as TakeAbsoluteEllipse, for normalized ellipses.
	/// </summary>
	internal static unsafe LandeZa.NormalizedEllipse* TakeNormalizedEllipse(std.pp* _this)
	{
		long num = *(long*)_this;
		*(long*)_this = 0L;
		return (LandeZa.NormalizedEllipse*)num;
	}

	internal static unsafe LandeZa.NormalizedEllipse** AsNormalizedEllipsePointerPointer(std.pq* _this)
	{
		return (LandeZa.NormalizedEllipse**)_this;
	}

	internal static unsafe std.pr* AsEllipseBaseFromPq(std.pq* _this)
	{
		return (std.pr*)_this;
	}

	/// <summary>
	/// A read-only counterpart of TakeNormalizedEllipse: the slot keeps its value.
	/// </summary>
	internal static unsafe LandeZa.NormalizedEllipse* PeekNormalizedEllipse(std.pp* _this)
	{
		return (LandeZa.NormalizedEllipse*)*(long*)_this;
	}

	internal static unsafe LandeZa.NormalizedEllipse** AsNormalizedEllipsePointerPointerPs(std.ps* _this)
	{
		return (LandeZa.NormalizedEllipse**)_this;
	}

	internal static unsafe std.pr* AsEllipseBaseFromPs(std.ps* _this)
	{
		return (std.pr*)_this;
	}

	internal static unsafe LandeZa.NormalizedEllipse** AsNormalizedEllipsePointerPointerHandle(std.pq* _this)
	{
		return (LandeZa.NormalizedEllipse**)_this;
	}

	internal static unsafe LandeZa.NormalizedEllipse** AsNormalizedEllipsePointerPointerHandlePs(std.ps* _this)
	{
		return (LandeZa.NormalizedEllipse**)_this;
	}

	/// <summary>
	/// Wraps the eight-byte value at from in a new managed Region through its long-taking
	/// constructor.
	/// </summary>
	internal static unsafe PelveNex.CorrectionEngine.Engine.Region RegionFromHandle(LandeZa.Region** from)
	{
		PelveNex.CorrectionEngine.Engine.Region result = new PelveNex.CorrectionEngine.Engine.Region(*(long*)from);
		return result;
	}

	internal static unsafe LandeZa.Region* RegionToNative(PelveNex.CorrectionEngine.Engine.Region* from)
	{
		// Reads the managed Region reference stored at from and turns it into a native pointer
		// through Region's explicit conversion.
		return (LandeZa.Region*)(PelveNex.CorrectionEngine.Engine.Region)(*(object*)from);
	}

	/// <summary>
	/// Reinterprets the object as a PathString and passes it to dna with true and 0.
	/// </summary>
	internal static unsafe void DestroyQb(LandeZa.qb* _this)
	{
		dna((std.PathString*)_this, true, 0UL);
	}

	/// <summary>
	/// Rebuilds the GCHandle from the long in the slot and returns its Target as a Dictionary. The
	/// slot must hold a handle made by AllocateDictionaryHandle that FreeDictionaryHandle has not
	/// yet freed.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe PelveNex.CorrectionEngine.Collection.Dictionary DictionaryFromHandle(msclr.NativeHandle* _this)
	{
		long num = *(long*)_this;
		IntPtr ptr = new IntPtr(num);
		GCHandle gCHandle = (GCHandle)ptr;
		return (PelveNex.CorrectionEngine.Collection.Dictionary)gCHandle.Target;
	}

	/// <summary>
	/// Frees the GCHandle, which ends the hold the handle kept on the dictionary, then zeroes the
	/// slot.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeDictionaryHandle(msclr.NativeHandle* _this)
	{
		long num = *(long*)_this;
		IntPtr ptr = new IntPtr(num);
		GCHandle gCHandle = (GCHandle)ptr;
		gCHandle.Free();
		*(long*)_this = 0L;
	}

	/// <summary>
	/// GCHandle.Alloc makes a normal handle that keeps t reachable until FreeDictionaryHandle runs.
	/// The handle's address is stored as a long so native code can carry it.
	/// </summary>
	internal static unsafe msclr.NativeHandle* AllocateDictionaryHandle(msclr.NativeHandle* _this, PelveNex.CorrectionEngine.Collection.Dictionary t)
	{
		IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
		*(long*)_this = (long)ptr.ToPointer();
		return _this;
	}

	/// <summary>
	/// The same retained-assign pattern as the Exif helper, for images in a Base.kt slot.
	/// </summary>
	internal static unsafe Base.kt* AssignImageRetained(Base.kt* _this, LandeZa.Image* value, [MarshalAs(UnmanagedType.U1)] bool retain)
	{
		bool flag = true;
		*(long*)_this = (long)value;
		if (value != null && retain == flag)
		{
			ResetObject((LandeZa.Object*)value);
		}
		return _this;
	}

	/// <summary>
	/// Stores a tile image in the same Base.kt slot type as AssignImageRetained.
	/// </summary>
	internal static unsafe Base.kt* AssignTileImageRetained(Base.kt* _this, LandeZa.TileImage* value, [MarshalAs(UnmanagedType.U1)] bool retain)
	{
		bool flag = true;
		*(long*)_this = (long)value;
		if (value != null && retain == flag)
		{
			ResetObject((LandeZa.Object*)value);
		}
		return _this;
	}

	/// <summary>
	/// Always runs fhp on the object. When bit 0 of flags is set it also passes the object and 104
	/// to delete. Returns _this either way.
	/// </summary>
	internal static unsafe void* DestroyThreadGraph(LandeZa.ThreadGraph* _this, uint flags)
	{
		fhp(_this);
		if ((flags & 1U) != 0)
		{
			delete((void*)_this, 104UL);
		}
		return (void*)_this;
	}

	/// <summary>
	/// Always runs fhw first. Bit 0 of flags decides whether storage is handled at all, and bit 2
	/// (value 4) chooses the route: flags 1 go to fhx, flags 5 go to delete with 48, and flags 0 or
	/// 4 do neither.
	/// </summary>
	internal static unsafe void* DestroyPixelData(LandeZa.PixelData* _this, uint flags)
	{
		fhw(_this);
		if ((flags & 1U) != 0)
		{
			if ((flags & 4U) == 0)
			{
				fhx((void*)_this);
			}
			else
			{
				delete((void*)_this, 48UL);
			}
		}
		return (void*)_this;
	}

	internal static unsafe Rectangle RectangleFromNativeRect(LandeZa.Rect* from)
	{
		// System.Drawing.Rectangle takes x, y, width and height in that order, so fih, fii, fij
		// and fik must supply those values in that order.
		Rectangle result = new Rectangle(fih(from), fii(from), fij(from), fik(from));
		return result;
	}

	internal static unsafe void ReleaseTargetChangedDelegate(PelveNex.CorrectionEngine.Engine.TargetChangedDelegate* _this)
	{
		// Passes the delegate, reinterpreted as a LandeZa.Delegate, to fjh.
		fjh((LandeZa.Delegate*)_this);
	}

	/// <summary>
	/// Calls ReleaseObject only for a non-zero slot and then zeroes it, so a second call finds zero
	/// and does nothing. Every Release…Handle helper below follows this rule.
	/// </summary>
	internal static unsafe void ReleaseStHandle(Base.st* _this)
	{
		ulong num = (ulong)(*(long*)_this);
		if (num != 0UL)
		{
			ReleaseObject((LandeZa.Object*)num);
			*(long*)_this = 0L;
		}
	}

	/// <summary>
	/// Copies a Base.st slot the same way as CopyExifHandle.
	/// </summary>
	internal static unsafe Base.st* CopyStHandle(Base.st* _this, Base.st* other)
	{
		long num = *(long*)other;
		*(long*)_this = num;
		if (num != 0L)
		{
			ResetObject((LandeZa.Object*)num);
		}
		return _this;
	}

	internal static unsafe void ReleasePartialHandle(Base.sp* _this)
	{
		ulong num = (ulong)(*(long*)_this);
		if (num != 0UL)
		{
			ReleaseObject((LandeZa.Object*)num);
			*(long*)_this = 0L;
		}
	}

	internal static unsafe Base.sp* CopyPartialHandle(Base.sp* _this, Base.sp* other)
	{
		long num = *(long*)other;
		*(long*)_this = num;
		if (num != 0L)
		{
			ResetObject((LandeZa.Object*)num);
		}
		return _this;
	}

	/// <summary>
	/// Releases the slot as ReleaseTbHandle does, then passes the holder and 8 to delete only when
	/// bit 0 of flags is set. With flags 0 the pointer is released but the holder's storage is left
	/// alone. The Destroy…Handle helpers below repeat this.
	/// </summary>
	internal static unsafe void* DestroyTbHandle(Base.tb* _this, uint flags)
	{
		ulong num = (ulong)(*(long*)_this);
		if (num != 0UL)
		{
			ReleaseObject((LandeZa.Object*)num);
			*(long*)_this = 0L;
		}
		if ((flags & 1U) != 0)
		{
			delete((void*)_this, 8UL);
		}
		return (void*)_this;
	}

	internal static unsafe void* DestroySxHandle(Base.sx* _this, uint flags)
	{
		ulong num = (ulong)(*(long*)_this);
		if (num != 0UL)
		{
			ReleaseObject((LandeZa.Object*)num);
			*(long*)_this = 0L;
		}
		if ((flags & 1U) != 0)
		{
			delete((void*)_this, 8UL);
		}
		return (void*)_this;
	}

	internal static unsafe void* DestroyStHandle(Base.st* _this, uint flags)
	{
		ulong num = (ulong)(*(long*)_this);
		if (num != 0UL)
		{
			ReleaseObject((LandeZa.Object*)num);
			*(long*)_this = 0L;
		}
		if ((flags & 1U) != 0)
		{
			delete((void*)_this, 8UL);
		}
		return (void*)_this;
	}

	internal static unsafe void* DestroySpHandle(Base.sp* _this, uint flags)
	{
		ulong num = (ulong)(*(long*)_this);
		if (num != 0UL)
		{
			ReleaseObject((LandeZa.Object*)num);
			*(long*)_this = 0L;
		}
		if ((flags & 1U) != 0)
		{
			delete((void*)_this, 8UL);
		}
		return (void*)_this;
	}

	internal static unsafe void* DestroySlHandle(Base.sl* _this, uint flags)
	{
		ulong num = (ulong)(*(long*)_this);
		if (num != 0UL)
		{
			ReleaseObject((LandeZa.Object*)num);
			*(long*)_this = 0L;
		}
		if ((flags & 1U) != 0)
		{
			delete((void*)_this, 8UL);
		}
		return (void*)_this;
	}

	internal static unsafe void* DestroyShHandle(Base.sh* _this, uint flags)
	{
		ulong num = (ulong)(*(long*)_this);
		if (num != 0UL)
		{
			ReleaseObject((LandeZa.Object*)num);
			*(long*)_this = 0L;
		}
		if ((flags & 1U) != 0)
		{
			delete((void*)_this, 8UL);
		}
		return (void*)_this;
	}

	/// <summary>
	/// Returns the stored pointer without touching the slot; the Alt version is identical.
	/// </summary>
	internal static unsafe LandeZa.SimpleFilter* TbFilter(Base.tb* _this)
	{
		return (LandeZa.SimpleFilter*)*(long*)_this;
	}

	internal static unsafe LandeZa.SimpleFilter* TbFilterAlt(Base.tb* _this)
	{
		return (LandeZa.SimpleFilter*)*(long*)_this;
	}

	internal static unsafe void ReleaseTbHandle(Base.tb* _this)
	{
		ulong num = (ulong)(*(long*)_this);
		if (num != 0UL)
		{
			ReleaseObject((LandeZa.Object*)num);
			*(long*)_this = 0L;
		}
	}

	/// <summary>
	/// Reads the slot as a CorrectionFilter pointer; ownership stays with the slot.
	/// </summary>
	internal static unsafe LandeZa.CorrectionFilter* SxCorrectionFilter(Base.sx* _this)
	{
		return (LandeZa.CorrectionFilter*)*(long*)_this;
	}

	internal static unsafe LandeZa.CorrectionFilter* SxCorrectionFilterAlt(Base.sx* _this)
	{
		return (LandeZa.CorrectionFilter*)*(long*)_this;
	}

	internal static unsafe void ReleaseSxHandle(Base.sx* _this)
	{
		ulong num = (ulong)(*(long*)_this);
		if (num != 0UL)
		{
			ReleaseObject((LandeZa.Object*)num);
			*(long*)_this = 0L;
		}
	}

	/// <summary>
	/// Reads the Base.st slot as a SimpleCorrectionFilter pointer without changing it.
	/// </summary>
	internal static unsafe LandeZa.SimpleCorrectionFilter* StSimpleCorrectionFilter(Base.st* _this)
	{
		return (LandeZa.SimpleCorrectionFilter*)*(long*)_this;
	}

	internal static unsafe LandeZa.SimpleCorrectionFilter* StSimpleCorrectionFilterAlt(Base.st* _this)
	{
		return (LandeZa.SimpleCorrectionFilter*)*(long*)_this;
	}

	/// <summary>
	/// Reads the Base.sp slot as a PartialCorrectionFilter pointer without changing it.
	/// </summary>
	internal static unsafe LandeZa.PartialCorrectionFilter* SpPartialCorrectionFilter(Base.sp* _this)
	{
		return (LandeZa.PartialCorrectionFilter*)*(long*)_this;
	}

	internal static unsafe LandeZa.PartialCorrectionFilter* SpPartialCorrectionFilterAlt(Base.sp* _this)
	{
		return (LandeZa.PartialCorrectionFilter*)*(long*)_this;
	}

	/// <summary>
	/// Reads the Base.sl slot as an AsShotFilter pointer without changing it.
	/// </summary>
	internal static unsafe LandeZa.AsShotFilter* SlAsShotFilter(Base.sl* _this)
	{
		return (LandeZa.AsShotFilter*)*(long*)_this;
	}

	internal static unsafe LandeZa.AsShotFilter* SlAsShotFilterAlt(Base.sl* _this)
	{
		return (LandeZa.AsShotFilter*)*(long*)_this;
	}

	internal static unsafe void ReleaseSlHandle(Base.sl* _this)
	{
		ulong num = (ulong)(*(long*)_this);
		if (num != 0UL)
		{
			ReleaseObject((LandeZa.Object*)num);
			*(long*)_this = 0L;
		}
	}

	/// <summary>
	/// Reads the Base.sh slot as a generic Filter pointer without changing it.
	/// </summary>
	internal static unsafe LandeZa.Filter* ShFilter(Base.sh* _this)
	{
		return (LandeZa.Filter*)*(long*)_this;
	}

	internal static unsafe LandeZa.Filter* ShFilterAlt(Base.sh* _this)
	{
		return (LandeZa.Filter*)*(long*)_this;
	}

	internal static unsafe void ReleaseShHandle(Base.sh* _this)
	{
		ulong num = (ulong)(*(long*)_this);
		if (num != 0UL)
		{
			ReleaseObject((LandeZa.Object*)num);
			*(long*)_this = 0L;
		}
	}

	/// <summary>
	/// The retained-assign pattern for partial correction filters; a null value is stored and no
	/// call is made.
	/// </summary>
	internal static unsafe Base.sp* AssignPartialFilterRetained(Base.sp* _this, LandeZa.PartialCorrectionFilter* value, [MarshalAs(UnmanagedType.U1)] bool retain)
	{
		bool flag = true;
		*(long*)_this = (long)value;
		if (value != null && retain == flag)
		{
			ResetObject((LandeZa.Object*)value);
		}
		return _this;
	}

	internal static unsafe Base.sp* CopyPartialFilterHandle(Base.sp* _this, Base.sp* other)
	{
		long num = *(long*)other;
		*(long*)_this = num;
		if (num != 0L)
		{
			ResetObject((LandeZa.Object*)num);
		}
		return _this;
	}

	/// <summary>
	/// The retained-assign pattern for simple correction filters in Base.st slots.
	/// </summary>
	internal static unsafe Base.st* AssignSimpleFilterRetained(Base.st* _this, LandeZa.SimpleCorrectionFilter* value, [MarshalAs(UnmanagedType.U1)] bool retain)
	{
		bool flag = true;
		*(long*)_this = (long)value;
		if (value != null && retain == flag)
		{
			ResetObject((LandeZa.Object*)value);
		}
		return _this;
	}

	internal static unsafe Base.st* CopySimpleFilterHandle(Base.st* _this, Base.st* other)
	{
		long num = *(long*)other;
		*(long*)_this = num;
		if (num != 0L)
		{
			ResetObject((LandeZa.Object*)num);
		}
		return _this;
	}

	/// <summary>
	/// Copy helpers for the tb, sx, sl and sh slots all follow CopyExifHandle: they copy the raw
	/// value and pass a non-zero one to ResetObject.
	/// </summary>
	internal static unsafe Base.tb* CopyTbHandle(Base.tb* _this, Base.tb* other)
	{
		long num = *(long*)other;
		*(long*)_this = num;
		if (num != 0L)
		{
			ResetObject((LandeZa.Object*)num);
		}
		return _this;
	}

	internal static unsafe Base.sx* CopySxHandle(Base.sx* _this, Base.sx* other)
	{
		long num = *(long*)other;
		*(long*)_this = num;
		if (num != 0L)
		{
			ResetObject((LandeZa.Object*)num);
		}
		return _this;
	}

	internal static unsafe Base.sl* CopySlHandle(Base.sl* _this, Base.sl* other)
	{
		long num = *(long*)other;
		*(long*)_this = num;
		if (num != 0L)
		{
			ResetObject((LandeZa.Object*)num);
		}
		return _this;
	}

	internal static unsafe Base.sh* CopyShHandle(Base.sh* _this, Base.sh* other)
	{
		long num = *(long*)other;
		*(long*)_this = num;
		if (num != 0L)
		{
			ResetObject((LandeZa.Object*)num);
		}
		return _this;
	}

	/// <summary>
	/// Returns false for every filter and correction; neither parameter is read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NeverOverrides(PelveNex.CorrectionEngine.Filter.NativeOverrideFilter* param0, LandeZa.Correction* param1)
	{
		return false;
	}

	/// <summary>
	/// Reads the first eight bytes of the handle as a NativeOverrideFilter pointer without changing
	/// the slot.
	/// </summary>
	internal static unsafe PelveNex.CorrectionEngine.Filter.NativeOverrideFilter* UaNativeOverrideFilter(Base.NativeHandle* _this)
	{
		return (PelveNex.CorrectionEngine.Filter.NativeOverrideFilter*)*(long*)_this;
	}

	/// <summary>
	/// Releases a non-zero handle through ReleaseObject and zeroes the slot, so repeated calls are
	/// harmless.
	/// </summary>
	internal static unsafe void ReleaseUaHandle(Base.NativeHandle* _this)
	{
		ulong num = (ulong)(*(long*)_this);
		if (num != 0UL)
		{
			ReleaseObject((LandeZa.Object*)num);
			*(long*)_this = 0L;
		}
	}
}
