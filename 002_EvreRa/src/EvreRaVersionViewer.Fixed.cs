using System;

namespace EvreRa
{
	unsafe public partial class EvreRaVersionViewer
	{
		/// <summary>
		/// Points pFixedMemory at the VS_FIXEDFILEINFO value that follows the root header and
		/// steps over it; false if it does not fit or its signature is wrong.
		/// </summary>
		unsafe private Boolean ReadFixedFileInfo()
		{
			if(this.MyOffset + (UInt32)sizeof(tagVS_FIXEDFILEINFO) > this.MySize)
				return false;

			this.pFixedMemory = (tagVS_FIXEDFILEINFO*)(this.pMemory + this.MyOffset);
			if(this.pFixedMemory->dwSignature != FixedFileInfoSignature)
				return false;

			this.MyOffset += (UInt32)sizeof(tagVS_FIXEDFILEINFO);

			return true;
		}
	}
}
