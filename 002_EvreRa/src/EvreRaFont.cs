/*
 * Wraps a System.Drawing.Font together with native font and device-context handles and cached text
 * metrics, and keeps three shared, lazily built instances (default, menu and italic menu). Every
 * constructor ends by passing a System.Drawing.Font to SetFont, either one built from the
 * arguments or one from a fallback family. Release deletes the device context first and then the
 * font handle, clearing the fields so a second call does nothing. The handles are not serialized,
 * so after deserialization AfterDeserialized rebuilds the font handle from the serialized MyFont.
 * Dispose, in both of its paths, reduces to Release.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using EvreRa;
namespace EvreRa
{
    // Font 管理用クラス

    [Serializable]
    public unsafe partial class EvreRaFont : IDisposable
    {
        // デフォルトのフォント
        internal static EvreRaFont MyDefaultFont;
        /// <summary>
        /// Shared menu font: MenuFont builds it on first read and UpdateMenuFont replaces it with a
        /// rescaled one.
        /// </summary>
        internal static EvreRaFont MyMenuFont;
        /// <summary>
        /// Shared italic menu font: built on first read of MenuFontItalic; UpdateMenuFont does not
        /// touch it.
        /// </summary>
        internal static EvreRaFont MyMenuFontItalic;

        // フォントのハンドル
        [NonSerialized]
        internal EvreRa.HFONT__* MyFontHandle;
        /// <summary>
        /// Not serialized, so it is null after deserialization; both Release and ReleaseDC delete
        /// it and set it back to null.
        /// </summary>
        [NonSerialized]
        internal EvreRa.HDC__* MyDCHandle;
        /// <summary>
        /// The serialized part of the font; AfterDeserialized rebuilds the native handle from it,
        /// and Release sets it to null.
        /// </summary>
        internal global::System.Drawing.Font MyFont;

        // Info文字列 
        internal string MyInfoString;
        internal bool MyItalic;
        internal bool MyUnderline;
        internal bool MyStrikeout;
        /// <summary>
        /// Metrics are plain integers read back by the properties below; Release resets only
        /// Height, Ascent and Descent, so Width, MaxCharWidth, AveCharWidth, FirstChar and LastChar
        /// keep their old values after a release.
        /// </summary>
        internal int MyWidth;
        internal int MyHeight;
        internal int MyAscent;
        internal int MyDescent;
        internal int MyMaxCharWidth;
        internal int MyAveCharWidth;
        internal char MyFirstChar;
        internal char MyLastChar;

        // Italic 判定
        public bool Italic
        {


            get { return MyItalic; }

        }

        // Underline 判定
        public bool Underline
        {


            get { return MyUnderline; }

        }

        // StrikeOut 判定
        public bool Strikeout
        {


            get { return MyStrikeout; }

        }

        // フォントの存在判定
        public bool HasHandle
        {
            get
            {


                // Becomes false once Release has deleted the handle, and true again after
                // deserialization recreates it.
                return (IntPtr)MyFontHandle != IntPtr.Zero;

            }
        }

        public int Width
        {
            get { return MyWidth; }
        }

        public int Height
        {
            get { return MyHeight; }
        }

        // フォントサイズ  
        public float Size
        {
            // Unlike Name, Family, Style and Unit this reads MyFont with no null check, so it
            // needs a live font; after Release MyFont is null and this access throws.
            get { return this.MyFont.Size; }
        }

        public int Ascent
        {
            get { return MyAscent; }
        }

        public int Descent
        {
            get { return MyDescent; }
        }

        public int MaxCharWidth
        {
            get { return MyMaxCharWidth; }
        }

        public int AveCharWidth
        {
            get { return MyAveCharWidth; }
        }
        public int FirstChar
        {
            get { return MyFirstChar; }

        }

        public int LastChar
        {
            get { return MyLastChar; }

        }

        // フォント名
        public string Name
        {
            // Returns an empty string rather than throwing when MyFont is null, for example after
            // Release.
            get { if (this.MyFont == null) { return ""; } else { return this.MyFont.Name; } }
        }

        // フォントのハンドルを返す
        public IntPtr Handle
        {
            // The raw native pointer as an IntPtr; it is IntPtr.Zero when no handle exists or
            // after Release.
            get { return (IntPtr)MyFontHandle; }
        }

        // フォントを内部フォントで取得
        public global::System.Drawing.Font InternalFont
        {
            get { return MyFont; }
        }

        // フォントファミリを取得                                                     
        public global::System.Drawing.FontFamily Family
        {
            get
            {
                if ((MyFont != null))
                {
                    return MyFont.FontFamily;
                }
                else
                {
                    return null;
                }
            }
        }

        // スタイルを取得
        public System.Drawing.FontStyle Style
        {
            get
            {
                if ((MyFont != null))
                {
                    return MyFont.Style;
                }
                else
                {
                    // Falls back to Regular when there is no font, so callers cannot tell a
                    // released font from a regular one by Style alone.
                    return System.Drawing.FontStyle.Regular;
                }
            }
        }

        // フォントの単位を取得

        public global::System.Drawing.GraphicsUnit Unit
        {
            get
            {
                if ((MyFont != null))
                {
                    return MyFont.Unit;
                }
                else
                {
                    // Without a font the unit falls back to Point, the unit Font uses when none is
                    // given.
                    return System.Drawing.GraphicsUnit.Point;
                }
            }
        }

        /// <summary>
        /// Same value as InfoString; Release sets it to an empty string.
        /// </summary>
        public string EqualString
        {
            get { return MyInfoString; }
        }

        public string InfoString
        {
            get { return MyInfoString; }
        }

        public static EvreRaFont DefaultFont

        {


            get

            {
                // Built from SystemFonts.DefaultFont on first read, and afterwards replaced only
                // by UpdateDefaultFont.
                if ((MyDefaultFont == null))
                {
                    MyDefaultFont = new EvreRaFont(global::System.Drawing.SystemFonts.DefaultFont);
                }

                return MyDefaultFont;
            }

        }

        public static EvreRaFont MenuFont

        {


            get

            {
                if ((MyMenuFont == null))
                {
                    MyMenuFont = new EvreRaFont(global::System.Drawing.SystemFonts.MenuFont);
                }

                return MyMenuFont;
            }

        }

        public static EvreRaFont MenuFontItalic

        {


            get

            {
                if ((MyMenuFontItalic == null))
                {
                    // Takes the family and size of the system menu font and forces Italic,
                    // whatever style the menu font has.
                    MyMenuFontItalic = new EvreRaFont(new Font(global::System.Drawing.SystemFonts.MenuFont.FontFamily, global::System.Drawing.SystemFonts.MenuFont.Size, System.Drawing.FontStyle.Italic));
                }

                return MyMenuFontItalic;
            }

        }

        /// <summary>
        /// If the family lacks the requested style, the system default family is used with the same
        /// size, style and unit; the caller's family is dropped entirely, not just the style.
        /// </summary>
        public EvreRaFont(global::System.Drawing.FontFamily Family, float FontSize,
                           global::System.Drawing.FontStyle Style, global::System.Drawing.GraphicsUnit Unit)
        {
            if (Family.IsStyleAvailable(Style))
            {
                SetFont(new global::System.Drawing.Font(Family, FontSize, Style, Unit));
            }
            else
            {
                SetFont(new global::System.Drawing.Font(global::System.Drawing.SystemFonts.DefaultFont.FontFamily, FontSize, Style, Unit));
            }
        }

        /// <summary>
        /// Picks the first style the family supports in the order Regular, Bold, Italic; for
        /// example a family that has only Bold yields a Bold font, and a family with none of the
        /// three falls back to the default family in Regular.
        /// </summary>
        public EvreRaFont(global::System.Drawing.FontFamily Family, float FontSize, global::System.Drawing.GraphicsUnit Unit)
        {
            if (Family.IsStyleAvailable(System.Drawing.FontStyle.Regular))
            {
                SetFont(new global::System.Drawing.Font(Family, FontSize, System.Drawing.FontStyle.Regular, Unit));
            }
            else if (Family.IsStyleAvailable(System.Drawing.FontStyle.Bold))
            {
                SetFont(new global::System.Drawing.Font(Family, FontSize, System.Drawing.FontStyle.Bold, Unit));
            }
            else if (Family.IsStyleAvailable(System.Drawing.FontStyle.Italic))
            {
                SetFont(new global::System.Drawing.Font(Family, FontSize, System.Drawing.FontStyle.Italic, Unit));
            }
            else
            {
                SetFont(new global::System.Drawing.Font(global::System.Drawing.SystemFonts.DefaultFont.FontFamily, FontSize, System.Drawing.FontStyle.Regular, Unit));
            }

        }

        // コンストラクタ 1
        public EvreRaFont(global::System.Drawing.FontFamily Family, float FontSize, global::System.Drawing.FontStyle Style)
        {
            // Same fallback rule as the four-argument form, but the Font is built without a unit,
            // so it uses Font's default unit of points.
            if (Family.IsStyleAvailable(Style))
            {
                SetFont(new global::System.Drawing.Font(Family, FontSize, Style));
            }
            else
            {
                SetFont(new global::System.Drawing.Font(global::System.Drawing.SystemFonts.DefaultFont.FontFamily, FontSize, Style));
            }
        }

        // コンストラクタ 2      
        public EvreRaFont(global::System.Drawing.FontFamily Family, float FontSize)
        {
            // Same Regular, Bold, Italic search as the unit-taking form, with sizes in points.
            if (Family.IsStyleAvailable(System.Drawing.FontStyle.Regular))
            {
                SetFont(new global::System.Drawing.Font(Family, FontSize));
            }
            else if (Family.IsStyleAvailable(System.Drawing.FontStyle.Bold))
            {
                SetFont(new global::System.Drawing.Font(Family, FontSize, System.Drawing.FontStyle.Bold));
            }
            else if (Family.IsStyleAvailable(System.Drawing.FontStyle.Italic))
            {
                SetFont(new global::System.Drawing.Font(Family, FontSize, System.Drawing.FontStyle.Italic));
            }
            else
            {
                SetFont(new global::System.Drawing.Font(global::System.Drawing.SystemFonts.DefaultFont.FontFamily, FontSize));
            }
        }

        // コンストラクタ 3
        public EvreRaFont(string FamilyName, float FontSize,
                           global::System.Drawing.FontStyle Style, global::System.Drawing.GraphicsUnit Unit)
        {
            // Name-based constructors do no availability check; the name goes straight to the Font
            // constructor, which chooses the family.
            SetFont(new global::System.Drawing.Font(FamilyName, FontSize, Style, Unit));
        }

        // コンストラクタ 4
        public EvreRaFont(string FamilyName, float FontSize
                            , global::System.Drawing.FontStyle Style)
        {
            SetFont(new global::System.Drawing.Font(FamilyName, FontSize, Style));
        }

        // コンストラクタ 5
        public EvreRaFont(string FamilyName, float FontSize)
        {
            SetFont(new global::System.Drawing.Font(FamilyName, FontSize));
        }

        // コンストラクタ 6

        public EvreRaFont(global::System.Drawing.Font Font)
        {
            // The caller's Font instance is handed to SetFont as it is.
            SetFont(Font);
        }

        // デストラクタ
        private void Class_Terminate()
        {

            // オブジェクトのリリース
            Release();

        }
        private void Finalize()
        {

            // オブジェクトのリリース
            Release();
        }

        // リリースプロシージャ
        protected unsafe void Release()
        {
            // デバイスコンテキストの解放
            if ((IntPtr)MyDCHandle != IntPtr.Zero)
            {
                // The device context is deleted before the font handle, and each field is nulled
                // right after its delete, so calling Release twice deletes nothing twice.
                global::EvreRa.Module1.DeleteDC(MyDCHandle);
                MyDCHandle = null;
            }

            // メモリの解放
            if ((IntPtr)MyFontHandle != IntPtr.Zero)
            {
                // Font data is cleared only when a font handle existed; with no handle, MyFont and
                // the metrics are left as they were.
                global::EvreRa.Module1.DeleteObject(MyFontHandle);
                MyFontHandle = null;
                MyFont = null;
                MyHeight = 0;
                MyAscent = 0;
                MyDescent = 0;
                MyItalic = false;
                // Reset to an empty string so EqualString and InfoString do not report the
                // released font.
                MyInfoString = "";
            }

        }

        /// <summary>
        /// Runs after the serialized fields are restored, so MyFont is available while both handle
        /// fields come back null.
        /// </summary>
        [OnDeserialized]

        // デシリアライズ時処理
        internal unsafe void AfterDeserialized(StreamingContext context)
        {
            IntPtr p;
            // A new stand-in font handle, which Release deletes with DeleteObject.
            p = (IntPtr)global::EvreRa.Module1.CreateFontHandle(MyFont);
            // Only the font handle is rebuilt; MyDCHandle stays null until other code creates a
            // new one.
            MyFontHandle = (HFONT__*)p.ToPointer();
        }

        // フォント情報比較
        public bool IsEqual(string Name, float Size, System.Drawing.FontStyle Style)
        {

            // フォント名を比較
            if (Name != MyFont.Name)
            {
                return false;
            }

            // スタイル
            if ((Style != MyFont.Style))
            {
                return false;
            }

            // 文字サイズ
            if ((Size != MyFont.Size))
            {
                return false;
            }

            // Match needs an exact name (ordinal, case-sensitive string compare), identical style
            // flags and an exactly equal float size, so 9F and 9.0001F differ; it reads MyFont, so
            // this object must hold a font.
            return true;
        }

        // フォント情報比較
        public unsafe bool IsEqual(EvreRaFont Item)
        {
            // A null Item, or one whose native handle is gone, is never equal, even when its name,
            // style and size would match.
            if (Item != null && Item.MyFontHandle != null)
            {
                // フォント名を比較
                if (Item.MyFont.Name != MyFont.Name)
                {
                    return false;
                }

                // スタイル
                if ((Item.MyFont.Style != MyFont.Style))
                {
                    return false;
                }

                // 文字サイズ
                double fsize = Item.MyFont.Size;

                // Both sizes are floats widened to double, so this is still an exact float
                // comparison.
                if ((fsize != MyFont.Size))
                {
                    return false;
                }

                return true;
            }

            return false;

        }

        public unsafe void ReleaseDC()
        {
            // Frees only the device context; the font handle, MyFont and the metrics are kept.
            if ((IntPtr)MyDCHandle != IntPtr.Zero)
            {
                global::EvreRa.Module1.DeleteDC(MyDCHandle);
                MyDCHandle = null;
            }

        }

        /// <summary>
        /// Scales a base of 12 and truncates it to whole pixels: a Factor of 1.25 gives 15 px, and
        /// 1.3 gives 15.6, which becomes 15 px; the style is picked as Regular, then Bold, then
        /// Italic.
        /// </summary>
        public static void UpdateMenuFont(float Factor)
        {
            int iFactor;
            Factor = Factor * 12F;
            iFactor = (int)Factor;
            MyMenuFont = new EvreRaFont(global::System.Drawing.SystemFonts.MenuFont.FontFamily, iFactor, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Same scaling from a base of 11: a Factor of 1.5 gives 16.5, which becomes 16 px.
        /// </summary>
        public static void UpdateDefaultFont(float Factor)
        {
            int iFactor;
            Factor = Factor * 11F;
            iFactor = (int)Factor;
            MyDefaultFont = new EvreRaFont(global::System.Drawing.SystemFonts.DefaultFont.FontFamily, iFactor, GraphicsUnit.Pixel);

        }



        /// <summary>
        /// Both branches call Release, so disposing and finalization free the same native handles.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if ((disposing))
            {
                // オブジェクトのリリース
                Release();
            }
            else
            {
                Release();
            }
        }
        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを上の Dispose(ByVal Disposing As Boolean) に入力します。
            Dispose(true);
            // The native handles were already freed by Release, so a later finalizer run is not
            // needed.
            GC.SuppressFinalize(this);
        }
    }
}
