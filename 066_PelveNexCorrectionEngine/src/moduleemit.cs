/*
 * Connects the managed correction engine to native LandeZa structures through static helpers on
 * the partial Module class that read, copy and release raw native memory. Handle helpers store an
 * object pointer in an 8-byte slot. They pair ReleaseObject and ResetObject on that slot. The
 * Release* methods run their cleanup first and free the block itself only when bit 0 of flags is
 * set. Enum and pixel-format readers reinterpret native int fields as managed enums, and
 * ToBitmapSource converts an engine image into a WPF bitmap. The rest are pointer-level vector,
 * iterator and allocator helpers for device, frame, edge and texture records, whose allocate,
 * free, step and size-limit calls use record sizes of 8, 192, 216 or 80 bytes.
 */
using PelveNex.CorrectionEngine.Base;
using std;

internal partial class Module
{
	/// <summary>
	/// The handle is an 8-byte slot that holds an object pointer. A non-null object is released and
	/// the slot is then set to null, so a repeated call finds null and releases nothing. Bit 0 of
	/// flags then frees the 8-byte slot: flags 1 releases and frees it, while flags 0 only
	/// releases. The input address is returned in both cases, and after flags 1 it points at freed
	/// memory.
	/// </summary>
	internal static unsafe void* ReleaseNativeHandle(NativeHandle* handle, uint flags)
	{
		global::LandeZa.Object* num = *(global::LandeZa.Object**)handle;
		if (num != null)
		{
			ReleaseObject(num);
			*(global::LandeZa.Object**)handle = null;
		}
		if ((flags & 1u) != 0)
		{
			delete(handle, 8uL);
		}
		return handle;
	}

	/// <summary>
	/// Reads the handle's 8-byte slot as a NativeOverrideFilter pointer, with no change to the slot
	/// and no ResetObject or ReleaseObject call.
	/// </summary>
	internal static unsafe global::PelveNex.CorrectionEngine.Filter.NativeOverrideFilter* ReadNativeHandle(NativeHandle* handle)
	{
		return *(global::PelveNex.CorrectionEngine.Filter.NativeOverrideFilter**)handle;
	}

	/// <summary>
	/// Copies the object pointer from other into handle. ResetObject is called only when that
	/// pointer is non-null, so a null source yields a null handle and no call. The previous pointer
	/// in handle is overwritten without ReleaseObject, so the target should not hold a live object.
	/// </summary>
	internal static unsafe NativeHandle* CopyNativeHandle(NativeHandle* handle, NativeHandle* other)
	{
		global::LandeZa.Object* num = *(global::LandeZa.Object**)other;
		*(global::LandeZa.Object**)handle = num;
		if (num != null)
		{
			ResetObject(num);
		}
		return handle;
	}

	/// <summary>
	/// Reinterprets the int stored at value as a LandeZa.FileFormat. The cast keeps the number
	/// unchanged, so matching members of the two enums must share numeric values.
	/// </summary>
	internal static unsafe global::LandeZa.FileFormat ReadFileFormat(global::PelveNex.CorrectionEngine.Interfaces.Image.FileFormat* value)
	{
		return (global::LandeZa.FileFormat)(*(int*)value);
	}

	/// <summary>
	/// Same int-preserving cast as ReadFileFormat, from the native pixel type to the managed one.
	/// </summary>
	internal static unsafe global::PelveNex.CorrectionEngine.Interfaces.Image.PixelType ReadPixelType(global::LandeZa.PixelType* value)
	{
		return (global::PelveNex.CorrectionEngine.Interfaces.Image.PixelType)(*(int*)value);
	}

	internal static unsafe global::PelveNex.CorrectionEngine.Interfaces.Image.PixelSize ReadPixelSize(global::LandeZa.PixelSize* value)
	{
		return (global::PelveNex.CorrectionEngine.Interfaces.Image.PixelSize)(*(int*)value);
	}

	/// <summary>
	/// Builds a managed PixelFormat from the three parts read off the native value: size, type and
	/// layout. Type and size pass through integer enum casts and rely on matching values in both
	/// enum sets, while the layout is passed on as read.
	/// </summary>
	internal static unsafe global::PelveNex.CorrectionEngine.Image.PixelFormat ReadPixelFormat(global::LandeZa.PixelFormat* value)
	{
		global::LandeZa.PixelSize pixelSize = GetNativePixelSize(value);
		global::PelveNex.CorrectionEngine.Interfaces.Image.PixelType pixelType = (global::PelveNex.CorrectionEngine.Interfaces.Image.PixelType)GetNativePixelType(value);
		return new global::PelveNex.CorrectionEngine.Image.PixelFormat(pixelType, (global::PelveNex.CorrectionEngine.Interfaces.Image.PixelSize)pixelSize, GetNativePixelLayout(value));
	}

	/// <summary>
	/// Treats the holder as a PathString and tidies it with true and 0. This is the same call
	/// AssignPathString makes on a target before copying into it.
	/// </summary>
	internal static unsafe void ReleasePathHolder(global::LandeZa.PathHolder* holder)
	{
		TidyString((PathString*)holder, true, 0uL);
	}

	/// <summary>
	/// Chooses a WPF pixel format from the engine format and forwards to the three-argument
	/// overload with the same subRegion. The planar 8-bit RGB, RGBA, BGR and BGRA formats all map
	/// to Rgb24, and the planar RGB16sL format maps to Rgb48. Any other format throws
	/// NotSupportedException before any conversion work starts.
	/// </summary>
	internal static global::System.Windows.Media.Imaging.BitmapSource ToBitmapSource(global::PelveNex.CorrectionEngine.Image.Image image, global::System.Windows.Rect subRegion)
	{
		if (image.Format.Equals(global::PelveNex.CorrectionEngine.Image.PixelFormat.PixelFormatPlanarRGB8u) || image.Format.Equals(global::PelveNex.CorrectionEngine.Image.PixelFormat.PixelFormatPlanarRGBA8u) || image.Format.Equals(global::PelveNex.CorrectionEngine.Image.PixelFormat.PixelFormatPlanarBGR8u) || image.Format.Equals(global::PelveNex.CorrectionEngine.Image.PixelFormat.PixelFormatPlanarBGRA8u))
		{
			global::System.Windows.Media.PixelFormat format = global::System.Windows.Media.PixelFormats.Rgb24;
			return ToBitmapSource(image, subRegion, format);
		}
		if (image.Format.Equals(global::PelveNex.CorrectionEngine.Image.PixelFormat.PixelFormatPlanarRGB16sL))
		{
			global::System.Windows.Media.PixelFormat format2 = global::System.Windows.Media.PixelFormats.Rgb48;
			return ToBitmapSource(image, subRegion, format2);
		}
		throw new global::System.NotSupportedException("Only PixelFormatPlanarRGB8u and PixelFormatPlanarRGB16sL are supported");
	}

	internal static unsafe void ClearNativeVector(NativeVector* vector)
	{
		TidyNativeVector(vector);
	}

	/// <summary>
	/// Like every View* helper below, this returns the same address cast to another layout. Nothing
	/// is copied, so writes through the result change the original structure.
	/// </summary>
	internal static unsafe void*** ViewVectorPointers(VectorIterator* iterator)
	{
		return (void***)iterator;
	}

	internal static unsafe AllocatorTraits* ViewVectorAllocator(VectorIterator* iterator)
	{
		return (AllocatorTraits*)iterator;
	}

	internal static unsafe void ResetVectorRange(NativeVector* vector, void** first, void** last)
	{
	}

	internal static unsafe Allocator* AllocatorSelf(Allocator* allocator)
	{
		return allocator;
	}

	internal static unsafe AllocatorTraits* ViewVectorHandleAsBase(VectorHandle* handle)
	{
		return (AllocatorTraits*)handle;
	}

	/// <summary>
	/// Frees count 8-byte pointer slots. FreeRaw receives the count and the 8-byte size, so count
	/// must equal the one used when the block was allocated.
	/// </summary>
	internal static unsafe void FreeAllocatorBlock(AllocatorTraits* traits, void** ptr, ulong count)
	{
		FreeRaw(ptr, count, 8uL);
	}

	internal static unsafe void*** ViewIteratorPointers(VectorIterator* iterator)
	{
		return (void***)iterator;
	}

	internal static unsafe VectorEnd* ViewVectorEnd(VectorIterator* iterator)
	{
		return (VectorEnd*)iterator;
	}

	internal static unsafe void ResetVectorIterator(VectorIterator* iterator)
	{
	}

	internal static unsafe void ResetVectorBounds(NativeVector* vector, void** first, void** last)
	{
	}

	/// <summary>
	/// Fixed element limit for 8-byte entries. 2305843009213693951 times 8 is 18446744073709551608,
	/// just under ulong.MaxValue, and one more element would exceed it.
	/// </summary>
	internal static unsafe ulong VectorMaxSize(NativeVector* vector)
	{
		return 2305843009213693951uL;
	}

	internal static unsafe VectorEnd* ViewVectorEndHandle(VectorHandle* handle)
	{
		return (VectorEnd*)handle;
	}

	internal static unsafe ulong AllocatorMaxSize(AllocatorTraits* traits, NilTag nil)
	{
		return 2305843009213693951uL;
	}

	/// <summary>
	/// Allocates count 8-byte slots through AllocateRaw with true as its third argument.
	/// AllocatorMaxSize gives the largest count for which count times 8 still fits in a ulong.
	/// </summary>
	internal static unsafe void** AllocateBlock(AllocatorTraits* traits, ulong count)
	{
		return (void**)AllocateRaw(count, 8uL, true);
	}

	internal static unsafe VectorEnd* ViewVectorEndAlt(VectorIterator* iterator)
	{
		return (VectorEnd*)iterator;
	}

	internal static unsafe AllocatorTraits* ViewAllocatorAlt(VectorIterator* iterator)
	{
		return (AllocatorTraits*)iterator;
	}

	/// <summary>
	/// Makes the same FreeRaw call as FreeAllocatorBlock, reached from an Allocator instead of its
	/// traits. Blocks from either 8-byte allocate helper can be returned here with their original
	/// count.
	/// </summary>
	internal static unsafe void FreeAllocatorSpan(Allocator* allocator, void** ptr, ulong count)
	{
		FreeRaw(ptr, count, 8uL);
	}

	internal static unsafe VectorEnd* ViewHandleEnd(VectorHandle* handle)
	{
		return (VectorEnd*)handle;
	}

	internal static unsafe AllocatorTraits* ViewHandleAllocator(VectorHandle* handle)
	{
		return (AllocatorTraits*)handle;
	}

	internal static unsafe ulong AllocatorMaxCount(Allocator* _Al)
	{
		return 2305843009213693951uL;
	}

	/// <summary>
	/// Allocator-side twin of AllocateBlock, with the identical AllocateRaw call and the same
	/// 8-byte slot size.
	/// </summary>
	internal static unsafe void** AllocateAllocatorBlock(Allocator* allocator, ulong count)
	{
		return (void**)AllocateRaw(count, 8uL, true);
	}

	internal static unsafe ulong AllocatorMaxSizeAlt(Allocator* allocator)
	{
		return 2305843009213693951uL;
	}

	internal static unsafe void** PassThroughPointer(void** value)
	{
		return value;
	}

	/// <summary>
	/// Copies the 8-byte value at source into ptr only when ptr is non-null; a null destination is
	/// skipped without error. When ptr is set, source is read unconditionally, so source must be
	/// valid whenever ptr is non-null.
	/// </summary>
	internal static unsafe void CopyPointerValue(AllocatorTraits* traits, void** ptr, void** source)
	{
		if (ptr != null)
		{
			*(long*)ptr = *(long*)source;
		}
	}

	internal static unsafe void CopyPointerValueAlt(AllocatorTraits* traits, void** ptr, void** source)
	{
		if (ptr != null)
		{
			*(long*)ptr = *(long*)source;
		}
	}

	internal static unsafe void DestroyAllocatorRange(void** first, void** last, AllocatorTraits* traits)
	{
	}

	internal static unsafe AllocatorTraits* AssignAllocator(AllocatorTraits* traits, Allocator* right)
	{
		return traits;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal static unsafe ValueRange* AssignValueRange(ValueRange* range, ValueRange* other)
	{
		return range;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal static unsafe ValueCursor* AssignValueCursor(ValueCursor* cursor, ValueCursor* other)
	{
		return cursor;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal static unsafe Allocator* AssignAllocatorFrom(Allocator* allocator, Allocator* other)
	{
		return allocator;
	}

	internal static unsafe void** PassConstructTag(void** value, ConstructTag tag)
	{
		return value;
	}

	internal static unsafe void** PassArgPointer(void** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same null-guarded 8-byte copy as CopyPointerValue, taking an Allocator as its first
	/// argument.
	/// </summary>
	internal static unsafe void CopyAllocatorPointer(Allocator* allocator, void** ptr, void** source)
	{
		if (ptr != null)
		{
			*(long*)ptr = *(long*)source;
		}
	}

	internal static unsafe void** PassArgPointerAlt(void** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void CopyAllocatorPointerAlt(Allocator* allocator, void** ptr, void** source)
	{
		if (ptr != null)
		{
			*(long*)ptr = *(long*)source;
		}
	}

	internal static unsafe Allocator* PassAllocatorArg(Allocator* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Returns a default _Scalar_ptr_iterator_tag whatever range is passed. The value is handed to
	/// tag-taking overloads such as DestroyAllocatorRangeTagged.
	/// </summary>
	internal static unsafe _Scalar_ptr_iterator_tag MakeScalarIteratorTag(void** first, void** last)
	{
		_Scalar_ptr_iterator_tag result = default(_Scalar_ptr_iterator_tag);
		return result;
	}

	internal static unsafe void DestroyAllocatorRangeTagged(void** first, void** last, AllocatorTraits* traits, _Scalar_ptr_iterator_tag tag)
	{
	}

	internal static unsafe void CopyAllocatorTarget(Allocator* allocator, void** ptr, void** source)
	{
		if (ptr != null)
		{
			*(long*)ptr = *(long*)source;
		}
	}

	internal static unsafe void CopyAllocatorTargetAlt(Allocator* allocator, void** ptr, void** source)
	{
		if (ptr != null)
		{
			*(long*)ptr = *(long*)source;
		}
	}

	internal static unsafe void** PassSourcePointer(void** source)
	{
		return source;
	}

	/// <summary>
	/// Stores source into *dest and returns dest, so the caller gets back the slot it just updated.
	/// </summary>
	internal static unsafe void*** AssignPointerDest(void*** dest, void** source)
	{
		*dest = source;
		return dest;
	}

	/// <summary>
	/// Returns null whatever value holds.
	/// </summary>
	internal static unsafe void** NullPointer(void** value)
	{
		return null;
	}

	/// <summary>
	/// Wraps the four-argument LoadImage overload with a new Progress. The finally block disposes
	/// that Progress whether loading returns or throws. The caller never receives it, so no
	/// progress outlives the call.
	/// </summary>
	internal static unsafe global::PelveNex.CorrectionEngine.Interfaces.Image.IImage LoadImage(PathString* path, global::PelveNex.CorrectionEngine.Interfaces.Image.FileFormat format, global::PelveNex.CorrectionEngine.Image.LoadImageOptions options)
	{
		global::PelveNex.CorrectionEngine.Engine.Progress progress = new global::PelveNex.CorrectionEngine.Engine.Progress();
		try
		{
			return LoadImage(path, format, options, progress);
		}
		finally
		{
			if (progress != null)
			{
				((global::System.IDisposable)progress).Dispose();
			}
		}
	}

	/// <summary>
	/// Same Progress lifetime as LoadImage, forwarding to the four-argument LoadImageWithFormat
	/// overload.
	/// </summary>
	internal static unsafe global::PelveNex.CorrectionEngine.Interfaces.Image.IImage LoadImageWithFormat(PathString* path, global::PelveNex.CorrectionEngine.Interfaces.Image.FileFormat format, global::PelveNex.CorrectionEngine.Image.LoadImageOptions options)
	{
		global::PelveNex.CorrectionEngine.Engine.Progress progress = new global::PelveNex.CorrectionEngine.Engine.Progress();
		try
		{
			return LoadImageWithFormat(path, format, options, progress);
		}
		finally
		{
			if (progress != null)
			{
				((global::System.IDisposable)progress).Dispose();
			}
		}
	}

	/// <summary>
	/// Same Progress lifetime again, forwarding to the four-argument LoadImageWithProgress
	/// overload.
	/// </summary>
	internal static unsafe global::PelveNex.CorrectionEngine.Interfaces.Image.IImage LoadImageWithProgress(PathString* path, global::PelveNex.CorrectionEngine.Interfaces.Image.FileFormat format, global::PelveNex.CorrectionEngine.Image.LoadImageOptions options)
	{
		global::PelveNex.CorrectionEngine.Engine.Progress progress = new global::PelveNex.CorrectionEngine.Engine.Progress();
		try
		{
			return LoadImageWithProgress(path, format, options, progress);
		}
		finally
		{
			if (progress != null)
			{
				((global::System.IDisposable)progress).Dispose();
			}
		}
	}

	/// <summary>
	/// Reads the first int of the native point as X, which relies on X being stored at offset 0.
	/// </summary>
	internal static unsafe int ReadPointX(global::LandeZa.Point* point)
	{
		return *(int*)point;
	}

	/// <summary>
	/// Resets the patch contents first, then frees its 32-byte block only if bit 0 of flags is set.
	/// The input address is returned either way.
	/// </summary>
	internal static unsafe void* ReleaseImagePatch(global::LandeZa.ImagePatch* patch, uint flags)
	{
		ResetImagePatch(patch);
		if ((flags & 1u) != 0)
		{
			delete(patch, 32uL);
		}
		return patch;
	}

	/// <summary>
	/// Passes the object stored in the handle's slot to ReleaseObject. The slot itself keeps the
	/// old pointer after the call.
	/// </summary>
	internal static unsafe void ReleaseObjectHandle(global::LandeZa.ObjectHandle* handle)
	{
		ReleaseObject(*(global::LandeZa.Object**)handle);
	}

	/// <summary>
	/// Copies the object pointer from other into handle, calls ResetObject on that same pointer,
	/// and returns handle. Any earlier pointer in handle is overwritten without a ReleaseObject
	/// call.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	internal static unsafe global::LandeZa.ObjectHandle* AssignObjectHandle(global::LandeZa.ObjectHandle* handle, global::LandeZa.ObjectHandle* other)
	{
		global::LandeZa.Object* num = *(global::LandeZa.Object**)other;
		*(global::LandeZa.Object**)handle = num;
		ResetObject(num);
		return handle;
	}

	/// <summary>
	/// Same release pattern as ReleaseImagePatch: ResetGrid always runs, and the 40-byte grid block
	/// is freed only when bit 0 of flags is set.
	/// </summary>
	internal static unsafe void* ReleaseImagePatchGrid(global::LandeZa.ImagePatchGrid* grid, uint flags)
	{
		ResetGrid(grid);
		if ((flags & 1u) != 0)
		{
			delete(grid, 40uL);
		}
		return grid;
	}

	/// <summary>
	/// Stores an image pointer in the handle slot and calls ResetObject on it viewed as a
	/// LandeZa.Object. An Image therefore goes through the same object calls as any other handle
	/// content.
	/// </summary>
	internal static unsafe global::LandeZa.ObjectHandle* AssignObjectFromImage(global::LandeZa.ObjectHandle* handle, global::LandeZa.Image* image)
	{
		*(global::LandeZa.Image**)handle = image;
		ResetObject((global::LandeZa.Object*)image);
		return handle;
	}

	/// <summary>
	/// Reverse of ReadPixelType: keeps the int value while converting the managed pixel type to the
	/// native enum.
	/// </summary>
	internal static unsafe global::LandeZa.PixelType ReadPixelTypeOut(global::PelveNex.CorrectionEngine.Interfaces.Image.PixelType* value)
	{
		return (global::LandeZa.PixelType)(*(int*)value);
	}

	internal static unsafe global::LandeZa.PixelSize ReadPixelSizeOut(global::PelveNex.CorrectionEngine.Interfaces.Image.PixelSize* value)
	{
		return (global::LandeZa.PixelSize)(*(int*)value);
	}

	/// <summary>
	/// DestroyConfiguration always runs. The 344-byte configuration block is freed only when bit 0
	/// of flags is set, and the input address is returned.
	/// </summary>
	internal static unsafe void* ReleaseConfiguration(global::LandeZa.Engine.Configuration* configuration, uint flags)
	{
		DestroyConfiguration(configuration);
		if ((flags & 1u) != 0)
		{
			delete(configuration, 344uL);
		}
		return configuration;
	}

	/// <summary>
	/// Two device list positions are equal when the 8-byte addresses they hold match.
	/// DeviceListNotEquals gives the exact negation of this result.
	/// </summary>
	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool DeviceListEquals(DeviceListHandle* left, DeviceListHandle* right)
	{
		if (*(long*)left == *(long*)right)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Steps to the next OpenCLDeviceInitDetails by adding 192 bytes, the record size
	/// FreeDeviceVector passes to FreeRaw; an iterator at address 4096 moves to 4288. No bound is
	/// checked, so the caller must compare against an end position before reading.
	/// </summary>
	internal static unsafe DeviceListIterator* AdvanceDeviceIterator(DeviceListIterator* iterator)
	{
		*(long*)iterator += 192;
		return iterator;
	}

	/// <summary>
	/// Returns the record address the iterator holds; the record itself is not read.
	/// </summary>
	internal static unsafe global::LandeZa.Engine.OpenCLDeviceInitDetails* ReadDeviceIteratorTarget(DeviceListIterator* iterator)
	{
		return *(global::LandeZa.Engine.OpenCLDeviceInitDetails**)iterator;
	}

	/// <summary>
	/// Starts the iterator at the address held in the first 8 bytes of core.
	/// </summary>
	internal static unsafe DeviceListIterator* CopyDeviceListBegin(DeviceListCore* core, DeviceListIterator* iterator)
	{
		*(long*)iterator = *(long*)core;
		return iterator;
	}

	internal static unsafe void ReleaseDeviceListCore(DeviceListCore* core)
	{
		TidyDeviceList(core);
	}

	/// <summary>
	/// Assigns a copy of source, but only when target and source differ. If they were the same
	/// object, tidying target first would tidy the source before AssignStringCopy reads it.
	/// Self-assignment therefore leaves the string untouched and returns it.
	/// </summary>
	internal static unsafe PathString* AssignPathString(PathString* target, PathString* source)
	{
		if (target != source)
		{
			TidyString(target, true, 0uL);
			AssignStringCopy(target, source);
		}
		return target;
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool DeviceListNotEquals(DeviceListHandle* left, DeviceListHandle* right)
	{
		return *(long*)left != *(long*)right;
	}

	/// <summary>
	/// Same 192-byte step as AdvanceDeviceIterator, applied in place to a DeviceListHandle.
	/// </summary>
	internal static unsafe DeviceListHandle* AdvanceDeviceList(DeviceListHandle* handle)
	{
		*(long*)handle += 192;
		return handle;
	}

	internal static unsafe global::LandeZa.Engine.OpenCLDeviceInitDetails* ReadDeviceListTarget(DeviceListHandle* handle)
	{
		return *(global::LandeZa.Engine.OpenCLDeviceInitDetails**)handle;
	}

	/// <summary>
	/// Positions the iterator at details by storing that pointer in its first 8 bytes.
	/// </summary>
	internal static unsafe DeviceListIterator* ConstructDeviceIterator(DeviceListIterator* iterator, global::LandeZa.Engine.OpenCLDeviceInitDetails* details, _Container_base0* container)
	{
		*(global::LandeZa.Engine.OpenCLDeviceInitDetails**)iterator = details;
		return iterator;
	}

	internal static unsafe global::LandeZa.Engine.OpenCLDeviceInitDetails** ViewDeviceInfoPointers(DeviceInfoVector* vector)
	{
		return (global::LandeZa.Engine.OpenCLDeviceInitDetails**)vector;
	}

	internal static unsafe DeviceInfoIterator* ViewDeviceInfoIterator(DeviceInfoVector* vector)
	{
		return (DeviceInfoIterator*)vector;
	}

	internal static unsafe FrameInfoVectorCore* AssignFrameInfoRange(FrameInfoVectorCore* target, FrameInfoVectorCore* source, NilTag nil)
	{
		return source;
	}

	internal static unsafe global::LandeZa.FramePack.FrameInfo** ViewFrameInfoPointers(FrameInfoVector* vector)
	{
		return (global::LandeZa.FramePack.FrameInfo**)vector;
	}

	internal static unsafe FrameInfoVectorCore* ViewFrameInfoCore(FrameInfoVector* vector)
	{
		return (FrameInfoVectorCore*)vector;
	}

	/// <summary>
	/// Copies the first 8 bytes of traits into holder and returns holder.
	/// </summary>
	internal static unsafe FrameInfoHolder* CopyFrameInfoHolder(FrameInfoAllocatorTraits* traits, FrameInfoHolder* holder)
	{
		*(long*)holder = *(long*)traits;
		return holder;
	}

	internal static unsafe EdgeInfoVectorCore* AssignEdgeInfoRange(EdgeInfoVectorCore* target, EdgeInfoVectorCore* source, NilTag nil)
	{
		return source;
	}

	internal static unsafe global::LandeZa.EdgeTexturePack.EdgeTextureInfo** ViewEdgeInfoPointers(EdgeInfoVector* vector)
	{
		return (global::LandeZa.EdgeTexturePack.EdgeTextureInfo**)vector;
	}

	internal static unsafe EdgeInfoVectorCore* ViewEdgeInfoCore(EdgeInfoVector* vector)
	{
		return (EdgeInfoVectorCore*)vector;
	}

	internal static unsafe EdgeInfoHolder* CopyEdgeInfoHolder(EdgeInfoAllocatorTraits* traits, EdgeInfoHolder* holder)
	{
		*(long*)holder = *(long*)traits;
		return holder;
	}

	internal static unsafe TextureInfoVectorCore* AssignTextureInfoRange(TextureInfoVectorCore* target, TextureInfoVectorCore* source, NilTag nil)
	{
		return source;
	}

	internal static unsafe global::LandeZa.TexturePack.TextureInfo** ViewTextureInfoPointers(TextureInfoVector* vector)
	{
		return (global::LandeZa.TexturePack.TextureInfo**)vector;
	}

	internal static unsafe TextureInfoVectorCore* ViewTextureInfoCore(TextureInfoVector* vector)
	{
		return (TextureInfoVectorCore*)vector;
	}

	internal static unsafe TextureInfoHolder* CopyTextureInfoHolder(TextureInfoAllocatorTraits* traits, TextureInfoHolder* holder)
	{
		*(long*)holder = *(long*)traits;
		return holder;
	}

	internal static unsafe void IgnoreLockGuard(LockGuard* guard, ComparisonTag* tag)
	{
	}

	internal static unsafe DeviceInfoIterator* ViewDeviceInfoProxy(DeviceInfoVectorProxy* proxy)
	{
		return (DeviceInfoIterator*)proxy;
	}

	internal static unsafe void ResetDeviceListRange(DeviceListHandle* handle, DeviceListHandle* other)
	{
	}

	/// <summary>
	/// Sets the list handle's position to details, just as ConstructDeviceIterator does for
	/// iterators.
	/// </summary>
	internal static unsafe DeviceListHandle* ConstructDeviceList(DeviceListHandle* handle, global::LandeZa.Engine.OpenCLDeviceInitDetails* details, _Container_base0* container)
	{
		*(global::LandeZa.Engine.OpenCLDeviceInitDetails**)handle = details;
		return handle;
	}

	/// <summary>
	/// Frees count device records of 192 bytes each. count must match the allocation it is freeing.
	/// </summary>
	internal static unsafe void FreeDeviceVector(DeviceVectorCore* core, global::LandeZa.Engine.OpenCLDeviceInitDetails* ptr, ulong count)
	{
		FreeRaw(ptr, count, 192uL);
	}

	internal static unsafe DeviceVectorCore* ViewDeviceVectorCore(DeviceInfoVector* vector)
	{
		return (DeviceVectorCore*)vector;
	}

	internal static unsafe void ResetDeviceInfoVector(DeviceInfoVector* vector)
	{
	}

	internal static unsafe FrameInfoVectorCore* ViewFrameInfoVectorCore(FrameInfoVectorProxy* proxy)
	{
		return (FrameInfoVectorCore*)proxy;
	}

	/// <summary>
	/// Sets the holder's position to info by writing the pointer into its first 8 bytes.
	/// </summary>
	internal static unsafe FrameInfoHolder* ConstructFrameInfoHolder(FrameInfoHolder* holder, global::LandeZa.FramePack.FrameInfo* info, _Container_base0* container)
	{
		*(global::LandeZa.FramePack.FrameInfo**)holder = info;
		return holder;
	}

	internal static unsafe FrameInfoAllocator* AssignFrameAllocator(FrameInfoAllocator* allocator, FrameInfoAllocator* _Al)
	{
		return allocator;
	}

	/// <summary>
	/// Frame records are 216 bytes each, so freeing 3 records covers 648 bytes. count must match
	/// the count used in AllocateFrameInfoVector.
	/// </summary>
	internal static unsafe void FreeFrameInfoVector(FrameInfoVectorCore* core, global::LandeZa.FramePack.FrameInfo* ptr, ulong count)
	{
		FreeRaw(ptr, count, 216uL);
	}

	/// <summary>
	/// Allocates count 216-byte FrameInfo records, with count bounded by FrameInfoMaxSize.
	/// </summary>
	internal static unsafe global::LandeZa.FramePack.FrameInfo* AllocateFrameInfoVector(FrameInfoVectorCore* core, ulong count)
	{
		return (global::LandeZa.FramePack.FrameInfo*)AllocateRaw(count, 216uL, true);
	}

	internal static unsafe FrameInfoVectorCore* AssignFrameInfoCore(FrameInfoVectorCore* core, FrameInfoAllocator* right)
	{
		return core;
	}

	internal static unsafe global::LandeZa.FramePack.FrameInfo** ViewFrameInfoPointersAlt(FrameInfoVector* vector)
	{
		return (global::LandeZa.FramePack.FrameInfo**)vector;
	}

	internal static unsafe FrameInfoIterator* ViewFrameInfoIterator(FrameInfoVector* vector)
	{
		return (FrameInfoIterator*)vector;
	}

	internal static unsafe FrameInfoIterator* ViewFrameInfoIteratorAlt(FrameInfoVector* vector)
	{
		return (FrameInfoIterator*)vector;
	}

	internal static unsafe FrameInfoVectorCore* ViewFrameInfoCoreAlt(FrameInfoVector* vector)
	{
		return (FrameInfoVectorCore*)vector;
	}

	internal static unsafe void ResetFrameInfoVector(FrameInfoVector* vector)
	{
	}

	/// <summary>
	/// 85401592933840516 times 216 is 18446744073709551456, just under ulong.MaxValue, and one more
	/// record would exceed it. This is therefore the largest frame count whose byte size fits in a
	/// ulong.
	/// </summary>
	internal static unsafe ulong FrameInfoMaxSize(FrameInfoAllocatorTraits* traits)
	{
		return 85401592933840516uL;
	}

	internal static unsafe EdgeInfoVectorCore* ViewEdgeInfoVectorCore(EdgeInfoVectorProxy* proxy)
	{
		return (EdgeInfoVectorCore*)proxy;
	}

	internal static unsafe EdgeInfoHolder* ConstructEdgeInfoHolder(EdgeInfoHolder* holder, global::LandeZa.EdgeTexturePack.EdgeTextureInfo* info, _Container_base0* container)
	{
		*(global::LandeZa.EdgeTexturePack.EdgeTextureInfo**)holder = info;
		return holder;
	}

	internal static unsafe EdgeInfoAllocator* AssignEdgeAllocator(EdgeInfoAllocator* allocator, EdgeInfoAllocator* _Al)
	{
		return allocator;
	}

	/// <summary>
	/// Edge records are 80 bytes each. This free pairs with AllocateEdgeInfoVector and must use the
	/// same count.
	/// </summary>
	internal static unsafe void FreeEdgeInfoVector(EdgeInfoVectorCore* core, global::LandeZa.EdgeTexturePack.EdgeTextureInfo* ptr, ulong count)
	{
		FreeRaw(ptr, count, 80uL);
	}

	/// <summary>
	/// Allocates count 80-byte edge records, with count bounded by EdgeInfoMaxSize.
	/// </summary>
	internal static unsafe global::LandeZa.EdgeTexturePack.EdgeTextureInfo* AllocateEdgeInfoVector(EdgeInfoVectorCore* core, ulong count)
	{
		return (global::LandeZa.EdgeTexturePack.EdgeTextureInfo*)AllocateRaw(count, 80uL, true);
	}

	internal static unsafe EdgeInfoVectorCore* AssignEdgeInfoCore(EdgeInfoVectorCore* core, EdgeInfoAllocator* right)
	{
		return core;
	}

	internal static unsafe global::LandeZa.EdgeTexturePack.EdgeTextureInfo** ViewEdgeInfoPointersAlt(EdgeInfoVector* vector)
	{
		return (global::LandeZa.EdgeTexturePack.EdgeTextureInfo**)vector;
	}

	internal static unsafe EdgeInfoIterator* ViewEdgeIteratorType(EdgeInfoVector* vector)
	{
		return (EdgeInfoIterator*)vector;
	}

	internal static unsafe EdgeInfoIterator* ViewEdgeIteratorAlt(EdgeInfoVector* vector)
	{
		return (EdgeInfoIterator*)vector;
	}

	internal static unsafe EdgeInfoVectorCore* ViewEdgeInfoCoreAlt(EdgeInfoVector* vector)
	{
		return (EdgeInfoVectorCore*)vector;
	}

	internal static unsafe void ResetEdgeInfoVector(EdgeInfoVector* vector)
	{
	}

	/// <summary>
	/// 230584300921369395 times 80 is 18446744073709551600, just under ulong.MaxValue. The texture
	/// helpers return the same limit because texture records also take 80 bytes.
	/// </summary>
	internal static unsafe ulong EdgeInfoMaxSize(EdgeInfoAllocatorTraits* traits)
	{
		return 230584300921369395uL;
	}

	internal static unsafe TextureInfoVectorCore* ViewTextureInfoVectorCore(TextureInfoVectorProxy* proxy)
	{
		return (TextureInfoVectorCore*)proxy;
	}

	internal static unsafe TextureInfoHolder* ConstructTextureInfoHolder(TextureInfoHolder* holder, global::LandeZa.TexturePack.TextureInfo* info, _Container_base0* container)
	{
		*(global::LandeZa.TexturePack.TextureInfo**)holder = info;
		return holder;
	}

	internal static unsafe TextureInfoAllocator* AssignTextureAllocator(TextureInfoAllocator* allocator, TextureInfoAllocator* _Al)
	{
		return allocator;
	}

	/// <summary>
	/// Texture records use the same 80-byte size as edge records, and count must match the
	/// allocation.
	/// </summary>
	internal static unsafe void FreeTextureInfoVector(TextureInfoVectorCore* core, global::LandeZa.TexturePack.TextureInfo* ptr, ulong count)
	{
		FreeRaw(ptr, count, 80uL);
	}

	/// <summary>
	/// Allocates count 80-byte texture records, with count bounded by TextureInfoMaxSize.
	/// </summary>
	internal static unsafe global::LandeZa.TexturePack.TextureInfo* AllocateTextureInfoVector(TextureInfoVectorCore* core, ulong count)
	{
		return (global::LandeZa.TexturePack.TextureInfo*)AllocateRaw(count, 80uL, true);
	}

	internal static unsafe TextureInfoVectorCore* AssignTextureInfoCore(TextureInfoVectorCore* core, TextureInfoAllocator* right)
	{
		return core;
	}

	internal static unsafe global::LandeZa.TexturePack.TextureInfo** ViewTextureInfoPointersAlt(TextureInfoVector* vector)
	{
		return (global::LandeZa.TexturePack.TextureInfo**)vector;
	}

	internal static unsafe TextureInfoIterator* ViewTextureIteratorType(TextureInfoVector* vector)
	{
		return (TextureInfoIterator*)vector;
	}

	internal static unsafe TextureInfoIterator* ViewTextureIteratorAlt(TextureInfoVector* vector)
	{
		return (TextureInfoIterator*)vector;
	}

	internal static unsafe TextureInfoVectorCore* ViewTextureInfoCoreAlt(TextureInfoVector* vector)
	{
		return (TextureInfoVectorCore*)vector;
	}

	internal static unsafe void ResetTextureInfoVector(TextureInfoVector* vector)
	{
	}

	internal static unsafe ulong TextureInfoMaxSize(TextureInfoAllocatorTraits* traits)
	{
		return 230584300921369395uL;
	}

	/// <summary>
	/// Points the iterator at chars by storing that pointer in its first 8 bytes.
	/// </summary>
	internal static unsafe CStringIterator* ConstructCStringIterator(CStringIterator* iterator, sbyte* chars, _Container_base0* container)
	{
		*(sbyte**)iterator = chars;
		return iterator;
	}

	internal static unsafe DeviceVectorCore* ViewDeviceVectorProxy(DeviceInfoVectorProxy* proxy)
	{
		return (DeviceVectorCore*)proxy;
	}

	internal static unsafe FrameInfoIterator* ViewFrameInfoIteratorProxy(FrameInfoVectorProxy* proxy)
	{
		return (FrameInfoIterator*)proxy;
	}

	internal static unsafe FrameInfoIterator* ViewFrameInfoIteratorProxyAlt(FrameInfoVectorProxy* proxy)
	{
		return (FrameInfoIterator*)proxy;
	}

	internal static unsafe FrameInfoVectorCore* ViewFrameInfoCoreProxy(FrameInfoVectorProxy* proxy)
	{
		return (FrameInfoVectorCore*)proxy;
	}

	/// <summary>
	/// Same 216-byte frame limit as FrameInfoMaxSize, reached from the vector core.
	/// </summary>
	internal static unsafe ulong FrameInfoMaxSizeTagged(FrameInfoVectorCore* core, NilTag nil)
	{
		return 85401592933840516uL;
	}

	/// <summary>
	/// Allocator-side frame allocation, using the same 216-byte size as AllocateFrameInfoVector, so
	/// either free helper accepts its blocks.
	/// </summary>
	internal static unsafe global::LandeZa.FramePack.FrameInfo* AllocateFrameInfoAllocator(FrameInfoAllocator* allocator, ulong count)
	{
		return (global::LandeZa.FramePack.FrameInfo*)AllocateRaw(count, 216uL, true);
	}

	internal static unsafe void FreeFrameInfoAllocator(FrameInfoAllocator* allocator, global::LandeZa.FramePack.FrameInfo* ptr, ulong count)
	{
		FreeRaw(ptr, count, 216uL);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal static unsafe FrameInfoAllocator* AssignFrameAllocatorFrom(FrameInfoAllocator* allocator, FrameInfoAllocator* other)
	{
		return allocator;
	}

	internal static unsafe EdgeInfoIterator* ViewEdgeInfoIteratorProxy(EdgeInfoVectorProxy* proxy)
	{
		return (EdgeInfoIterator*)proxy;
	}

	internal static unsafe EdgeInfoIterator* ViewEdgeInfoIteratorProxyAlt(EdgeInfoVectorProxy* proxy)
	{
		return (EdgeInfoIterator*)proxy;
	}

	internal static unsafe EdgeInfoVectorCore* ViewEdgeInfoCoreProxy(EdgeInfoVectorProxy* proxy)
	{
		return (EdgeInfoVectorCore*)proxy;
	}

	/// <summary>
	/// Same 80-byte edge limit as EdgeInfoMaxSize.
	/// </summary>
	internal static unsafe ulong EdgeInfoMaxSizeTagged(EdgeInfoVectorCore* core, NilTag nil)
	{
		return 230584300921369395uL;
	}

	/// <summary>
	/// Allocator-side edge allocation with the 80-byte record size; free its blocks with
	/// FreeEdgeInfoAllocator or FreeEdgeInfoVector and the same count.
	/// </summary>
	internal static unsafe global::LandeZa.EdgeTexturePack.EdgeTextureInfo* AllocateEdgeInfoAllocator(EdgeInfoAllocator* allocator, ulong count)
	{
		return (global::LandeZa.EdgeTexturePack.EdgeTextureInfo*)AllocateRaw(count, 80uL, true);
	}

	internal static unsafe void FreeEdgeInfoAllocator(EdgeInfoAllocator* allocator, global::LandeZa.EdgeTexturePack.EdgeTextureInfo* ptr, ulong count)
	{
		FreeRaw(ptr, count, 80uL);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal static unsafe EdgeInfoAllocator* AssignEdgeAllocatorFrom(EdgeInfoAllocator* allocator, EdgeInfoAllocator* other)
	{
		return allocator;
	}

	internal static unsafe TextureInfoIterator* ViewTextureIteratorProxy(TextureInfoVectorProxy* proxy)
	{
		return (TextureInfoIterator*)proxy;
	}

	internal static unsafe TextureInfoIterator* ViewTextureIteratorProxyAlt(TextureInfoVectorProxy* proxy)
	{
		return (TextureInfoIterator*)proxy;
	}

	internal static unsafe TextureInfoVectorCore* ViewTextureInfoCoreProxy(TextureInfoVectorProxy* proxy)
	{
		return (TextureInfoVectorCore*)proxy;
	}

	/// <summary>
	/// Same 80-byte texture limit as TextureInfoMaxSize.
	/// </summary>
	internal static unsafe ulong TextureInfoMaxSizeTagged(TextureInfoVectorCore* core, NilTag nil)
	{
		return 230584300921369395uL;
	}

	/// <summary>
	/// Allocator-side texture allocation with the 80-byte record size. Its blocks pair with
	/// FreeTextureAllocator or FreeTextureInfoVector.
	/// </summary>
	internal static unsafe global::LandeZa.TexturePack.TextureInfo* AllocateTextureAllocator(TextureInfoAllocator* allocator, ulong count)
	{
		return (global::LandeZa.TexturePack.TextureInfo*)AllocateRaw(count, 80uL, true);
	}

	internal static unsafe void FreeTextureAllocator(TextureInfoAllocator* allocator, global::LandeZa.TexturePack.TextureInfo* ptr, ulong count)
	{
		FreeRaw(ptr, count, 80uL);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal static unsafe TextureInfoAllocator* AssignTextureAllocatorFrom(TextureInfoAllocator* allocator, TextureInfoAllocator* other)
	{
		return allocator;
	}

	/// <summary>
	/// Frees device records from the allocator side with the same 192-byte size as
	/// FreeDeviceVector.
	/// </summary>
	internal static unsafe void FreeDeviceAllocator(DeviceAllocator* allocator, global::LandeZa.Engine.OpenCLDeviceInitDetails* ptr, ulong count)
	{
		FreeRaw(ptr, count, 192uL);
	}

	/// <summary>
	/// Points the view at chars by storing that pointer in its first 8 bytes.
	/// </summary>
	internal static unsafe CStringView* ConstructCStringView(CStringView* view, sbyte* chars, _Container_base0* container)
	{
		*(sbyte**)view = chars;
		return view;
	}

	/// <summary>
	/// This and the next five limits repeat the per-record limits: 216-byte frames, and 80-byte
	/// edge and texture records.
	/// </summary>
	internal static unsafe ulong FrameAllocatorMaxCount(FrameInfoAllocator* _Al)
	{
		return 85401592933840516uL;
	}

	internal static unsafe ulong EdgeAllocatorMaxCount(EdgeInfoAllocator* _Al)
	{
		return 230584300921369395uL;
	}

	internal static unsafe ulong TextureAllocatorMaxCount(TextureInfoAllocator* _Al)
	{
		return 230584300921369395uL;
	}

	internal static unsafe ulong FrameAllocatorMaxCountAlt(FrameInfoAllocator* allocator)
	{
		return 85401592933840516uL;
	}

	internal static unsafe ulong EdgeAllocatorMaxCountAlt(EdgeInfoAllocator* allocator)
	{
		return 230584300921369395uL;
	}

	internal static unsafe ulong TextureAllocatorMaxCountAlt(TextureInfoAllocator* allocator)
	{
		return 230584300921369395uL;
	}

	/// <summary>
	/// Both arguments are ignored. Less always returns false and ComparisonTagEqual always returns
	/// true, so any two tags compare equal and neither orders before the other.
	/// </summary>
	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ComparisonTagLess(ComparisonTag* left, ComparisonTag* right)
	{
		return false;
	}

	internal static unsafe FrameInfoAllocator* PassFrameAllocator(FrameInfoAllocator* _Arg)
	{
		return _Arg;
	}

	internal static unsafe EdgeInfoAllocator* PassEdgeAllocator(EdgeInfoAllocator* _Arg)
	{
		return _Arg;
	}

	internal static unsafe TextureInfoAllocator* PassTextureAllocator(TextureInfoAllocator* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void ResetComparisonTag(ComparisonTag* left, ComparisonTag* right)
	{
	}

	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ComparisonTagEqual(ComparisonTag* left, ComparisonTag* right)
	{
		return true;
	}

	/// <summary>
	/// Views compare by the character address they hold, not by text. Two views over equal strings
	/// stored at different addresses are therefore unequal.
	/// </summary>
	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool CStringViewEquals(CStringView* left, CStringView* right)
	{
		return *(long*)left == *(long*)right;
	}

	/// <summary>
	/// Gives the difference of the two held addresses in bytes, which equals characters because
	/// sbyte is one byte. A view at 1010 minus one at 1000 gives 10, and swapping the arguments
	/// gives -10.
	/// </summary>
	internal static unsafe long CStringViewDistance(CStringView* left, CStringView* right)
	{
		return *(long*)left - *(long*)right;
	}

	/// <summary>
	/// Same byte difference as CStringViewDistance, with an iterator on the left and a view on the
	/// right.
	/// </summary>
	internal static unsafe long CStringIteratorDistance(CStringIterator* left, CStringView* right)
	{
		return *(long*)left - *(long*)right;
	}

	/// <summary>
	/// Returns the character pointer the iterator holds, without reading any character.
	/// </summary>
	internal static unsafe sbyte* ReadCStringIterator(CStringIterator* iterator)
	{
		return *(sbyte**)iterator;
	}

	internal static unsafe void AssignCStringView(CStringView* view, CStringView* other)
	{
	}

	internal static unsafe sbyte* ReadCStringView(CStringView* view)
	{
		return *(sbyte**)view;
	}

	/// <summary>
	/// Ignores its arguments and always reports equality, just as ComparisonTagEqual does.
	/// </summary>
	[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool ComparableTagEqual(ComparableTag* left, ComparableTag* right)
	{
		return true;
	}

	internal static unsafe FrameInfoAllocator* PassFrameAllocatorAlt(FrameInfoAllocator* _Arg)
	{
		return _Arg;
	}

	internal static unsafe EdgeInfoAllocator* PassEdgeAllocatorAlt(EdgeInfoAllocator* _Arg)
	{
		return _Arg;
	}

	internal static unsafe TextureInfoAllocator* PassTextureAllocatorAlt(TextureInfoAllocator* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void ResetComparisonTagWithAllocator(ComparisonTag* left, ComparisonTag* right, AllocatorTag tag)
	{
	}

	/// <summary>
	/// Returns a default nonscalar tag for any frame range; the three helpers that follow do the
	/// same for edge, texture and device ranges.
	/// </summary>
	internal static unsafe _Nonscalar_ptr_iterator_tag MakeNonScalarFrameTag(global::LandeZa.FramePack.FrameInfo* first, global::LandeZa.FramePack.FrameInfo* last)
	{
		_Nonscalar_ptr_iterator_tag result = default(_Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal static unsafe _Nonscalar_ptr_iterator_tag MakeNonScalarEdgeTag(global::LandeZa.EdgeTexturePack.EdgeTextureInfo* first, global::LandeZa.EdgeTexturePack.EdgeTextureInfo* last)
	{
		_Nonscalar_ptr_iterator_tag result = default(_Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal static unsafe _Nonscalar_ptr_iterator_tag MakeNonScalarTextureTag(global::LandeZa.TexturePack.TextureInfo* first, global::LandeZa.TexturePack.TextureInfo* last)
	{
		_Nonscalar_ptr_iterator_tag result = default(_Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal static unsafe _Nonscalar_ptr_iterator_tag MakeNonScalarDeviceTag(global::LandeZa.Engine.OpenCLDeviceInitDetails* first, global::LandeZa.Engine.OpenCLDeviceInitDetails* last)
	{
		_Nonscalar_ptr_iterator_tag result = default(_Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal static unsafe ComparisonTag* AssignComparisonTag(ComparisonTag* tag, ComparisonTag* right)
	{
		return tag;
	}

	internal static unsafe global::LandeZa.FramePack.FrameInfo* PassFrameInfoSource(global::LandeZa.FramePack.FrameInfo* source)
	{
		return source;
	}

	/// <summary>
	/// Forwards the range copy to CopyFrameInfoRangeTagged with a default nonscalar tag. It returns
	/// whatever position that overload returns.
	/// </summary>
	internal static unsafe global::LandeZa.FramePack.FrameInfo* CopyFrameInfoRange(global::LandeZa.FramePack.FrameInfo* first, global::LandeZa.FramePack.FrameInfo* last, global::LandeZa.FramePack.FrameInfo* dest, FrameInfoVectorCore* core)
	{
		_Nonscalar_ptr_iterator_tag result = default(_Nonscalar_ptr_iterator_tag);
		return CopyFrameInfoRangeTagged(first, last, dest, core, result);
	}

	/// <summary>
	/// Writes source into *dest and returns dest.
	/// </summary>
	internal static unsafe global::LandeZa.FramePack.FrameInfo** AssignFrameInfoDest(global::LandeZa.FramePack.FrameInfo** dest, global::LandeZa.FramePack.FrameInfo* source)
	{
		*dest = source;
		return dest;
	}

	internal static unsafe global::LandeZa.EdgeTexturePack.EdgeTextureInfo* PassEdgeInfoSource(global::LandeZa.EdgeTexturePack.EdgeTextureInfo* source)
	{
		return source;
	}

	/// <summary>
	/// Edge-record counterpart of CopyFrameInfoRange, forwarding to CopyEdgeInfoRangeTagged with a
	/// default nonscalar tag.
	/// </summary>
	internal static unsafe global::LandeZa.EdgeTexturePack.EdgeTextureInfo* CopyEdgeInfoRange(global::LandeZa.EdgeTexturePack.EdgeTextureInfo* first, global::LandeZa.EdgeTexturePack.EdgeTextureInfo* last, global::LandeZa.EdgeTexturePack.EdgeTextureInfo* dest, EdgeInfoVectorCore* core)
	{
		_Nonscalar_ptr_iterator_tag result = default(_Nonscalar_ptr_iterator_tag);
		return CopyEdgeInfoRangeTagged(first, last, dest, core, result);
	}

	internal static unsafe global::LandeZa.EdgeTexturePack.EdgeTextureInfo** AssignEdgeInfoDest(global::LandeZa.EdgeTexturePack.EdgeTextureInfo** dest, global::LandeZa.EdgeTexturePack.EdgeTextureInfo* source)
	{
		*dest = source;
		return dest;
	}

	internal static unsafe global::LandeZa.TexturePack.TextureInfo* PassTextureInfoSource(global::LandeZa.TexturePack.TextureInfo* source)
	{
		return source;
	}

	/// <summary>
	/// Texture-record counterpart of CopyFrameInfoRange, forwarding to CopyTextureInfoRangeTagged
	/// with a default nonscalar tag.
	/// </summary>
	internal static unsafe global::LandeZa.TexturePack.TextureInfo* CopyTextureInfoRange(global::LandeZa.TexturePack.TextureInfo* first, global::LandeZa.TexturePack.TextureInfo* last, global::LandeZa.TexturePack.TextureInfo* dest, TextureInfoVectorCore* core)
	{
		_Nonscalar_ptr_iterator_tag result = default(_Nonscalar_ptr_iterator_tag);
		return CopyTextureInfoRangeTagged(first, last, dest, core, result);
	}

	internal static unsafe global::LandeZa.TexturePack.TextureInfo** AssignTextureInfoDest(global::LandeZa.TexturePack.TextureInfo** dest, global::LandeZa.TexturePack.TextureInfo* source)
	{
		*dest = source;
		return dest;
	}

	internal static unsafe global::LandeZa.FramePack.FrameInfo* PassFrameInfoValue(global::LandeZa.FramePack.FrameInfo* value)
	{
		return value;
	}

	/// <summary>
	/// Destroys the single FrameInfo at ptr through DisposeFrameInfo; the edge and texture versions
	/// below follow the same shape.
	/// </summary>
	internal static unsafe void DestroyFrameInfo(FrameInfoVectorCore* core, global::LandeZa.FramePack.FrameInfo* ptr)
	{
		DisposeFrameInfo(ptr);
	}

	internal static unsafe global::LandeZa.EdgeTexturePack.EdgeTextureInfo* PassEdgeInfoValue(global::LandeZa.EdgeTexturePack.EdgeTextureInfo* value)
	{
		return value;
	}

	internal static unsafe void DestroyEdgeInfo(EdgeInfoVectorCore* core, global::LandeZa.EdgeTexturePack.EdgeTextureInfo* ptr)
	{
		DisposeEdgeInfo(ptr);
	}

	internal static unsafe global::LandeZa.TexturePack.TextureInfo* PassTextureInfoValue(global::LandeZa.TexturePack.TextureInfo* value)
	{
		return value;
	}

	internal static unsafe void DestroyTextureInfo(TextureInfoVectorCore* core, global::LandeZa.TexturePack.TextureInfo* ptr)
	{
		DisposeTextureInfo(ptr);
	}
}
