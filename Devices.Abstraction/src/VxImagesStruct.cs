using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;


namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
	/// <summary>
	/// Mirror of the native compressed image entry; field order must match the native layout
	/// because it is read with Marshal.PtrToStructure.
	/// </summary>
	public struct CompressedImage
	{
		/// <summary>
		/// Memory pointer of image data buffer.
		/// </summary>
		public IntPtr pBuffer;

		/// <summary>
		/// Size of image data buffer, in bytes.
		/// </summary>
		public Int32 BufferLen;

		/// <summary>
		/// Reads a copy of the entry at the address; the pointed-to bytes are not copied and stay
		/// owned by the native side.
		/// </summary>
		public static implicit operator CompressedImage(IntPtr value)
		{
			// A zero pointer makes PtrToStructure fail, so callers must pass a valid entry
			// address.
			return (CompressedImage)Marshal.PtrToStructure(value, typeof(CompressedImage));
		}
	}

	/// <summary>
	/// Points to a memory structure of aggregated CompressedImage objects.
	/// </summary>
	public struct ImagesStruct
	{
		/// <summary>
		/// Document ID in the device track.
		/// </summary>
		public Int32 DocNumber;

		/// <summary>
		/// Pointer to a variable of type CompressedImage. Identical objects of this type follow in the memory after this variable. 
		/// The number of objects in total depends on the setting of this device and can be gotten by the subsequent field.
		/// </summary>
		public IntPtr Images;

		/// <summary>
		/// Indicate whether snippet images are acting as front image or back image.
		/// </summary>
		public bool SnippetFront;

		/// <summary>
		/// Copies the header only; the Images pointer still refers to native memory that becomes
		/// invalid once the track is closed or the buffer is freed.
		/// </summary>
		public static implicit operator ImagesStruct(IntPtr value)
		{
			return (ImagesStruct)Marshal.PtrToStructure(value, typeof(ImagesStruct));
		}

		/// <summary>
		/// Decode ImagesStruct from memory and save to buffers.
		/// </summary>
		/// <returns>Dictionary of images.</returns>
		public Dictionary<int, Image> ReadImages()
		{
			// Reads the first 4 entries of the image array as full images.
			return ReadCompressedImages(4);
		}

		/// <summary>
		/// Decode ImagesStruct from memroy and save to buffers.
		/// </summary>
		/// <returns>Dictionary of image bytes.</returns>
		public Dictionary<int, byte[]> ReadImageBytes()
		{
			// Same 4 entries as ReadImages, returned as raw bytes without decoding.
			return ReadCompressedImageBytes(4);
		}

        /// <summary>
        /// Read the snippet images from buffers.
        /// </summary>
        /// <returns>Dictionary of images.</returns>
        public Dictionary<int, Image> ReadSnippets()
        {
            // Reads 10 entries starting at Images, so snippets share the same array walk with a
            // larger count.
            return ReadCompressedImages(10);
        }

        /// <summary>
        /// Decode ImagesStruct from memroy and save to buffers.
        /// </summary>
        /// <returns>Dictionary of image bytes.</returns>
        public Dictionary<int, byte[]> ReadSnippetBytes()
        {
            // Same 10 entries as ReadSnippets, returned undecoded.
            return ReadCompressedImageBytes(10);
        }

        /// <summary>
        /// Dictionary of snippet pointers.
        /// </summary>
        public Dictionary<int, IntPtr> ReadSnippetPointers()
        {
            // Keys are 1-based slot numbers, and empty slots are skipped, so keys can have gaps,
            // for example 1 and 3 only.
            var images = new Dictionary<int, IntPtr>();
            var index = 0;
            var ptr = Images;
            while (index < 10)
            {
                index++;
                var item = (CompressedImage)ptr;
                if (item.BufferLen > 0)
                {
                    images.Add(index, item.pBuffer);
                }

                ptr = IntPtr.Add(ptr, Marshal.SizeOf(typeof(CompressedImage)));
            }

            return images;  
        }


        /// <summary>
        /// Walks max entries and decodes each non-empty buffer with Image.FromStream; a buffer that
        /// is not a recognised image format throws.
        /// </summary>
        private Dictionary<int, Image> ReadCompressedImages(int max)
        {
            var images = new Dictionary<int, Image>();
            var index = 0;
            var ptr = Images;
            while (index < max)
            {
                index++;
                var item = (CompressedImage)ptr;
                if (item.BufferLen > 0)
                {
                    var buffer = new byte[item.BufferLen];
                    Marshal.Copy(item.pBuffer, buffer, 0, buffer.Length);
                    // The stream is left open because an Image read from a stream needs that
                    // stream for its whole lifetime.
                    var memoryStream = new MemoryStream(buffer);
                    var image = Image.FromStream(memoryStream);
                    images.Add(index, image);
                }

                // Steps by the managed size of CompressedImage, one pointer plus one Int32, which
                // must equal the native entry stride.
                ptr = IntPtr.Add(ptr, Marshal.SizeOf(typeof(CompressedImage)));
            }

            return images;
        }

        /// <summary>
        /// Copies each non-empty buffer into managed memory, so the result stays valid after the
        /// native buffers are freed.
        /// </summary>
        private Dictionary<int, byte[]> ReadCompressedImageBytes(int max)
        {
            var images = new Dictionary<int, byte[]>();
            var index = 0;
            var ptr = Images;
            while (index < max)
            {
                index++;
                var item = (CompressedImage)ptr;
                if (item.BufferLen > 0)
                {
                    // BufferLen is the exact byte count; zero or negative lengths never reach this
                    // allocation.
                    var buffer = new byte[item.BufferLen];
                    Marshal.Copy(item.pBuffer, buffer, 0, buffer.Length);
                    images.Add(index, buffer);
                }

                ptr = IntPtr.Add(ptr, Marshal.SizeOf(typeof(CompressedImage)));
            }

            return images;
        }
	}
}
