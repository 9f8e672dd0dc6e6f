using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace ZendeLor
{
    /// <summary>
    /// The resource walk of an executable: DOS header, PE headers, the section holding the
    /// resource directory, its first RT_GROUP_ICON, and the RT_ICON images the group lists.
    /// </summary>
    public partial class TDFileIcon
    {
        //Any id, for the first entry of a resource directory
        private const uint AnyResourceId = uint.MaxValue;

        //"MZ", and e_lfanew pointing at "PE\0\0" inside the block
        private unsafe bool IsExecute(byte* pMem, ulong ByteSize)
        {
            if (pMem[0] != 'M' || pMem[1] != 'Z')
                return false;
            ulong pe = *(uint*)(pMem + 0x3C);
            return pe + 24 <= ByteSize && *(uint*)(pMem + pe) == 0x00004550;
        }

        /// <summary>
        /// Walks from the DOS header to the icon group, keeps each of its images with
        /// SetIconResourceOffset and decodes into MyBitmap the one nearest to Width (the largest
        /// when Width is 0), the deeper colour winning a tie.
        /// </summary>
        private unsafe bool HasDosHeader(byte* pMem, ulong ByteSize)
        {
            byte* pFile = pMem + *(uint*)(pMem + 0x3C) + 4;
            byte* pOptional = pFile + 20;
            int sizeOptional = *(ushort*)(pFile + 16);
            //The resource entry of the data directories, which start at 96 (PE32) or 112 (PE32+)
            int directory = ((*(ushort*)pOptional == 0x20B) ? 112 : 96) + 2 * 8;
            if (directory + 8 > sizeOptional)
                return false;
            uint rva = *(uint*)(pOptional + directory);
            byte* pSection = pOptional + sizeOptional;
            if ((ulong)(pSection - pMem) + *(ushort*)(pFile + 2) * 40UL > ByteSize)
                return false;
            for (int i = 0; i < *(ushort*)(pFile + 2); ++i, pSection += 40)
            {
                uint address = *(uint*)(pSection + 12);
                uint size = Math.Max(*(uint*)(pSection + 8), *(uint*)(pSection + 16));
                if (rva < address || rva >= address + size)
                    continue;
                //File offset of an address in this section
                long delta = (long)*(uint*)(pSection + 20) - address;
                if (delta + address + size > (long)ByteSize)
                    return false;
                byte* pRoot = pMem + delta + rva;
                uint rootSize = address + size - rva;
                byte* pGroup = FindResource(pRoot, rootSize, 14, AnyResourceId);
                if (pGroup == null)
                    return false;
                byte* pDir = pMem + delta + *(uint*)pGroup;
                int best = -1;
                int bestKey = 0, bestBits = 0;
                for (int n = 0; n < *(ushort*)(pDir + 4); ++n)
                {
                    byte* pEntry = pDir + sizeof(ICONDIR) + n * sizeof(GRPICONDIRENTRY);
                    byte* pIcon = FindResource(pRoot, rootSize, 3, *(ushort*)(pEntry + 12));
                    if (pIcon == null || !SetIconResourceOffset(pMem, *(uint*)(pIcon + 4), (ulong)(delta + *(uint*)pIcon), ByteSize))
                        continue;
                    int width = (pEntry[0] == 0) ? 256 : pEntry[0];
                    int key = (MyWidth == 0) ? -width : Math.Abs(width - MyWidth);
                    int bits = *(ushort*)(pEntry + 6);
                    if (best < 0 || key < bestKey || (key == bestKey && bits > bestBits))
                    {
                        best = MyIconCount - 1;
                        bestKey = key;
                        bestBits = bits;
                    }
                }
                if (best >= 0)
                    MyBitmap = DecodeIconImage(pMem + MyIconOffsets[best], MyIconByteSizes[best]);
                return MyBitmap != null;
            }
            return false;
        }

        /// <summary>
        /// The data entry (address, size) of resource Type/Id in its first language, or null.
        /// </summary>
        private static unsafe byte* FindResource(byte* pRoot, uint RootSize, uint Type, uint Id)
        {
            uint dir = 0;
            foreach (uint id in new uint[] { Type, Id, AnyResourceId })
            {
                if (dir + 16 > RootSize)
                    return null;
                byte* p = pRoot + dir;
                int count = *(ushort*)(p + 12) + *(ushort*)(p + 14);
                if (dir + 16 + count * 8L > RootSize)
                    return null;
                int i = 0;
                while (i < count && id != AnyResourceId && *(uint*)(p + 16 + i * 8) != id)
                    ++i;
                if (i == count)
                    return null;
                dir = *(uint*)(p + 16 + i * 8 + 4) & 0x7FFFFFFF;
            }
            return (dir + 16 > RootSize) ? null : pRoot + dir;
        }

        /// <summary>
        /// Decodes one icon or cursor image: a PNG stream as it is, a DIB (with its AND mask) as
        /// the only entry of an .ico made around it. Null if it does not decode.
        /// </summary>
        internal static unsafe Bitmap DecodeIconImage(byte* pImage, uint ByteSize)
        {
            bool png = ByteSize >= 8 && *(ulong*)pImage == 0x0A1A0A0D474E5089UL;
            int head = png ? 0 : sizeof(ICONDIR) + sizeof(ICONDIRENTRY);
            byte[] file = new byte[head + ByteSize];
            Marshal.Copy((IntPtr)pImage, file, head, (int)ByteSize);
            try
            {
                using (MemoryStream stream = new MemoryStream(file))
                {
                    if (png)
                    {
                        using (Bitmap image = new Bitmap(stream))
                            return new Bitmap(image);
                    }
                    //ICONDIR (type 1, one entry), ICONDIRENTRY from the DIB header's size and bit count
                    file[2] = 1;
                    file[4] = 1;
                    file[6] = (byte)*(int*)(pImage + 4);
                    file[7] = (byte)(*(int*)(pImage + 8) / 2);
                    file[10] = 1;
                    file[12] = pImage[14];
                    BitConverter.GetBytes(ByteSize).CopyTo(file, 14);
                    BitConverter.GetBytes(head).CopyTo(file, 18);
                    using (Icon icon = new Icon(stream))
                        return icon.ToBitmap();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
