// Stands in for Media Foundation: the media source (IMFMediaSource), the MFPlay player and item
// (IMFPMediaPlayer, IMFPMediaItem), the source reader (IMFSourceReader) and its sample
// (IMFSample). They decode and play nothing. A source answers only what the header of the
// caller's bytes states: a RIFF WAVE (fmt, data) or AVI (avih, strh, strf) header gives the
// streams, their format and the duration. A position moves only when it is set.
using System;

namespace ZendeLor
{
	internal unsafe struct IMFMediaSource
	{
		internal bool MyHasAudio;
		internal bool MyHasVideo;
		internal ushort MyAudioTag;		// wave format tag of the audio stream
		internal uint MyVideoType;		// biCompression of the video stream (0: uncompressed RGB)
		internal int MyVideoBitCount;
		internal int MyWidth;
		internal int MyHeight;
		internal int MyNumerator;
		internal int MyDenominator;
		internal long MyDuration;		// 100-ns units
		private uint MyStreamType;		// fccType of the last strh; the strf after it describes it
		private uint MyBytesPerSecond;

		// MF_E_UNSUPPORTED_BYTESTREAM_TYPE when the bytes hold no RIFF header with a stream.
		internal static int Create(byte* pMem, long ByteSize, out IMFMediaSource* Source)
		{
			Source = null;
			if (ByteSize < 12 || *(uint*)pMem != 0x46464952)
				return unchecked((int)0xC00D36C4);
			IMFMediaSource value = new IMFMediaSource();
			value.ReadChunks(pMem + 12, pMem + Math.Min(ByteSize, 8L + *(uint*)(pMem + 4)));
			if (!value.MyHasAudio && !value.MyHasVideo)
				return unchecked((int)0xC00D36C4);
			Source = (IMFMediaSource*)Module1.malloc((ulong)sizeof(IMFMediaSource));
			*Source = value;
			return 0;
		}

		private void ReadChunks(byte* pChunk, byte* pEnd)
		{
			while (pChunk + 8 <= pEnd)
			{
				uint id = *(uint*)pChunk;
				uint size = *(uint*)(pChunk + 4);
				byte* p = pChunk + 8;
				if (size > pEnd - p)
					return;
				switch (id)
				{
					case 0x5453494C:	// "LIST": its chunks follow its 4-byte type
						ReadChunks(p + 4, p + size);
						break;
					case 0x20746D66:	// "fmt "
						MyHasAudio = true;
						MyAudioTag = (*(ushort*)p == 0xFFFE && size >= 26) ? *(ushort*)(p + 24) : *(ushort*)p;	// EXTENSIBLE: the SubFormat's tag
						MyBytesPerSecond = *(uint*)(p + 8);
						break;
					case 0x61746164:	// "data"
						if (MyBytesPerSecond != 0)
							MyDuration = size * 10000000L / MyBytesPerSecond;
						break;
					case 0x68697661:	// "avih": microseconds a frame, frames, width, height
						MyDuration = (long)*(uint*)p * *(uint*)(p + 16) * 10L;
						MyWidth = *(int*)(p + 32);
						MyHeight = *(int*)(p + 36);
						break;
					case 0x68727473:	// "strh": stream type, scale and rate
						MyStreamType = *(uint*)p;
						if (MyStreamType == 0x73646976)
						{
							MyDenominator = *(int*)(p + 20);
							MyNumerator = *(int*)(p + 24);
						}
						break;
					case 0x66727473:	// "strf": BITMAPINFOHEADER or WAVEFORMATEX
						if (MyStreamType == 0x73646976)
						{
							MyHasVideo = true;
							MyVideoBitCount = *(ushort*)(p + 14);
							MyVideoType = *(uint*)(p + 16);
						}
						else if (MyStreamType == 0x73647561)
						{
							MyHasAudio = true;
							MyAudioTag = *(ushort*)p;
						}
						break;
				}
				pChunk = p + size + (size & 1);
			}
		}

		internal uint Release() { fixed (IMFMediaSource* p = &this) Module1.free(p); return 0; }
	}

	internal unsafe struct IMFPMediaItem
	{
		internal IMFMediaSource* pSource;

		internal int GetDuration(out long Duration)
		{
			Duration = pSource->MyDuration;
			return 0;
		}

		internal uint Release() { fixed (IMFPMediaItem* p = &this) Module1.free(p); return 0; }
	}

	internal unsafe struct IMFPMediaPlayer
	{
		private IMFPMediaItem* pItem;
		private long MyPosition;

		internal static int Create(out IMFPMediaPlayer* Player)
		{
			Player = (IMFPMediaPlayer*)Module1.malloc((ulong)sizeof(IMFPMediaPlayer));
			*Player = new IMFPMediaPlayer();
			return 0;
		}

		internal int CreateMediaItemFromObject(IMFMediaSource* Source, out IMFPMediaItem* Item)
		{
			Item = (IMFPMediaItem*)Module1.malloc((ulong)sizeof(IMFPMediaItem));
			Item->pSource = Source;
			return 0;
		}

		internal int SetMediaItem(IMFPMediaItem* Item)
		{
			pItem = Item;
			MyPosition = 0;
			return 0;
		}

		internal int GetPosition(out long Position)
		{
			Position = MyPosition;
			return 0;
		}

		// A position outside the item's duration is refused (E_INVALIDARG) and the old one kept.
		internal int SetPosition(long Position)
		{
			if (pItem == null || Position < 0 || Position > pItem->pSource->MyDuration)
				return unchecked((int)0x80070057);
			MyPosition = Position;
			return 0;
		}

		internal uint Release() { fixed (IMFPMediaPlayer* p = &this) Module1.free(p); return 0; }
	}

	internal unsafe struct IMFSourceReader
	{
		internal IMFMediaSource* pSource;
		internal long MyPosition;

		internal static int CreateFromMediaSource(IMFMediaSource* Source, out IMFSourceReader* Reader)
		{
			Reader = (IMFSourceReader*)Module1.malloc((ulong)sizeof(IMFSourceReader));
			Reader->pSource = Source;
			Reader->MyPosition = 0;
			return 0;
		}

		internal int SetCurrentPosition(long Position)
		{
			if (Position < 0 || Position > pSource->MyDuration)
				return unchecked((int)0x80070057);
			MyPosition = Position;
			return 0;
		}

		internal uint Release() { fixed (IMFSourceReader* p = &this) Module1.free(p); return 0; }
	}

	internal struct IMFSample
	{
	}
}
