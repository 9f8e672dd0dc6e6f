/*
 * Holds one extra audio info entry: a numeric and a text identifier, a 64-bit offset and size, two
 * flag bytes and a raw byte array. Each value is exposed through a plain get/set property with no
 * checks.
 */
using System;
using System.Drawing;

namespace ZendeLor
{
    public class TDAudioInfoExtra
    {
        #region 変数
        private uint id;
        private string idText;
        private UInt64 offset;
        private UInt64 size;
        private byte stateFlags;
        private byte encodeFlags;
        private byte[] byteArray;
        #endregion
        #region Get/Set
        public uint ID
        {
            get { return id; }
            set { id = value; }
        }
        public string IDText
        {
            get { return idText; }
            set { idText = value; }
        }
        public UInt64 Offset
        {
            get { return offset; }
            set { offset = value; }
        }
        public UInt64 Size
        {
            get { return size; }
            set { size = value; }
        }
        public byte StateFlags
        {
            get { return stateFlags; }
            set { stateFlags = value; }
        }
        public byte EncodeFlags
        {
            get { return encodeFlags; }
            set { encodeFlags = value; }
        }
        public byte[] ByteArray
        {
            get { return byteArray; }
            set { byteArray = value; }
        }
        #endregion
        #region コンストラクタ
        /// <summary>
        /// Sets only the text ID, offset, size and byte array. ID, StateFlags and EncodeFlags stay
        /// 0 until they are assigned through their properties.
        /// </summary>
        public TDAudioInfoExtra(string IDText, UInt64 Offset, UInt64 Size, byte[] ByteArray)
        {
            idText = IDText;
            offset = Offset;
            size = Size;
            // Keeps the caller's array reference, so later changes to that array show through
            // ByteArray. Size is not checked against the array's length.
            byteArray = ByteArray;
        }
        #endregion
    }
}
