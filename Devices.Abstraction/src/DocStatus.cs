/*
 * Native-interop struct holding per-document image and recognition results as a run of Int32
 * fields followed by a fixed text block, laid out in declaration order so it maps field-for-field
 * onto an unmanaged buffer. CreateInstance gives a ready-to-pass value with Reserved already
 * sized.
 */
using System;
using System.Runtime.InteropServices;


namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct DocStatus
	{
		public Int32 MaxEdgeCrop;
		public Int32 SpecklesRemoved;
		public Int32 StandardCkSize;
		public Int32 Skew;
		public Int32 BentLeftTopPix;
		public Int32 BentRightTopPix;
		public Int32 BentLeftBottomPix;
		public Int32 BentRightBottomPix;
		public Int32 FirstSolidLine;
		public Int32 MICRQualityStatus;
		public Int32 PctBlackBits;
		public Int32 CompressedImgSize;
		public Int32 CARPresent;
		public Int32 LARPresent;
		public Int32 PayeePresent;
		public Int32 DatePresent;
		public Int32 SignaturePresent;
		public Int32 MemoPresent;
		public Int32 BLOBPresent;
		public Int32 CarbonPresent;
		public Int32 StreakStatus;
		public Int32 GrayScaleContrast;
		public Int32 ImageFocus;
		public Int32 DocSizeInTenths;
		public Int32 DPI;
		public Int32 SkewIn10thsofdeg;
		public Int32 TopEdgeStatus;

		/// <summary>
		/// ByValTStr with SizeConst 20 marshals Reserved as 20 inline characters, whose byte width
		/// follows CharSet.Auto.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
		public string Reserved;

		public static DocStatus CreateInstance()
		{
			// Filling Reserved with exactly 20 NUL characters matches SizeConst, so the marshaled
			// block is fully populated.
			return new DocStatus { Reserved = new string('\0', 20) };
		}
	}
}
