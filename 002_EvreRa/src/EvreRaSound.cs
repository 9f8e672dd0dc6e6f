/*
 * Wraps PCM audio that lives in memory held elsewhere. The constructor copies the format fields
 * out of a WAV header pointer and keeps the PCM pointer, its byte size and a caller-supplied
 * object. Release, Dispose and the finalizer only clear the pointer, the object reference and the
 * size; none of them frees the PCM data. The data's owner must therefore keep it alive for as long
 * as Memory is in use.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;


namespace EvreRa
{
    public class EvreRaSound : IDisposable
    {
        public unsafe bool HasMemory
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var retval = (pData != null) ? 1 : 0;
                return retval != 0;
            }
        }
        
        public unsafe nint Memory
        {
            get
            {
                var retval = new IntPtr(pData);
                return retval;
            }
        }
        
        
        /// <summary>
        /// If either pointer is null or PCMDataSize is below 1, nothing is stored: HasMemory stays
        /// false, Memory reads zero and every format property reads 0.
        /// </summary>
        public unsafe EvreRaSound(object SoundObject, IntPtr WAVHeader, IntPtr PCMData, int PCMDataSize)
        {
            if (WAVHeader.ToPointer() != null && PCMData.ToPointer() != null && PCMDataSize >= 1)
            {
                MySoundObject = SoundObject;
                pData = (byte*)PCMData.ToPointer();
                MyByteSize = PCMDataSize;
                // The header is read as 16-bit words in the field order of a WAV fmt chunk body:
                // word 0 is the audio format, word 1 the channel count, bytes 4 to 7 the sample
                // rate, bytes 8 to 11 the byte rate, word 6 (byte 12) the block align and word 7
                // (byte 14) the bits per sample.
                var p = (ushort*)WAVHeader.ToPointer();
                MyAudioFormat = p[0];
                MyNumChannels = p[1];
                // p + 2 advances two ushorts, that is 4 bytes; the 32-bit value is cast to
                // unsigned before widening to long, so a rate above int.MaxValue stays positive.
                MySampleRate = (uint)*(int*)(p + 2);
                MyByteRate = (uint)*(int*)(p + 4);
                MyBlockAlign = p[6];
                // (3 << 1) + 1 is 7, the word at byte offset 14.
                MyBitsPerSample = p[(3 << 1) + 1];
            }
        }
        
        
        public EvreRaSound()
        {
        }
        
        
        ~EvreRaSound()
        {
            Dispose(false);
        }
        
        
        unsafe void DisposeManaged()
        {
            pData = null;
            MySoundObject = null;
            MyByteSize = 0;
        }
        
        
        unsafe void DisposeUnmanaged()
        {
            pData = null;
            MySoundObject = null;
            MyByteSize = 0;
        }
        
        
        /// <summary>
        /// Only drops the references and zeroes the size; the PCM memory itself is left untouched.
        /// </summary>
        public unsafe void Release()
        {
            pData = null;
            MySoundObject = null;
            MyByteSize = 0;
        }
        
        
        internal unsafe byte* pData;
        
        internal int MyByteSize;
        
        internal object MySoundObject;
        
        internal int MyAudioFormat;
        
        internal int MyNumChannels;
        
        internal long MySampleRate;
        
        internal long MyByteRate;
        
        internal int MyBlockAlign;
        
        internal int MyBitsPerSample;
        
        public object SoundObject
        {
            get
            {
                return MySoundObject;
            }
        }
        
        public int ByteSize
        {
            get
            {
                return MyByteSize;
            }
        }
        
        public int AudioFormat
        {
            get
            {
                return MyAudioFormat;
            }
        }
        
        public int NumChannels
        {
            get
            {
                return MyNumChannels;
            }
        }
        
        public long SampleRate
        {
            get
            {
                return MySampleRate;
            }
        }
        
        public long ByteRate
        {
            get
            {
                return MyByteRate;
            }
        }
        
        public int BlockAlign
        {
            get
            {
                return MyBlockAlign;
            }
        }
        
        public int BitsPerSample
        {
            get
            {
                return MyBitsPerSample;
            }
        }
        
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches clear the same three fields and free nothing.
            if (disposing)
            {
                pData = null;
                MySoundObject = null;
                MyByteSize = 0;
            }
            else
            {
                DisposeUnmanaged();
            }
        }
        
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
